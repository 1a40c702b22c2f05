/*
 * Declares three serializable data contracts that DataContractSerializer reads and writes under
 * one shared contract namespace: two context objects with parallel sets of string and string-array
 * members named after client machine details, and PackageAttestation records that one of them
 * carries in its Packages array. None of the classes calls into another; the only link is that
 * RemoteAttestationContext holds an array of PackageAttestation. Every data member setter follows
 * the same pattern: compare with the current value, store, then raise PropertyChanged through the
 * class's own RaisePropertyChanged. Unknown elements received on the wire are kept in
 * ExtensionData so they survive being sent back.
 */
namespace CytaVan.Editor.ServiceReference {
    /// <summary>
    /// RemoteAttestationContext に関する情報
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="RemoteAttestationContext", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense", IsReference=true)]
    internal class RemoteAttestationContext : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Marked NonSerialized so the [Serializable] field-based path skips it;
        /// DataContractSerializer reaches it only through the IExtensibleDataObject.ExtensionData
        /// property instead.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// OptionalField lets field-based deserialization of older data leave this field null
        /// instead of failing when it is missing; the wire contract itself is controlled by the
        /// DataMember on the matching property.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdvertisementSettingField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] CPUDescriptionsField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientCultureNameField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientVersionField;
        
        /// <summary>
        /// When the element is absent from incoming data this stays at default(DateTime), because
        /// DataContractSerializer does not run a constructor or field initializers.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EvaluationDateUTCField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] HDSerialNumbersField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] NIPhysicalAddressesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OSDescriptionField;
        
        /// <summary>
        /// Holds PackageAttestation objects; with IsReference=true on both contracts, one instance
        /// placed twice in this array is written once and then referred to by id.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private CytaVan.Editor.ServiceReference.PackageAttestation[] PackagesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] PhysicalNINamesField;
        
        /// <summary>
        /// ServiceResult is declared elsewhere; if incoming data omits Result, this field keeps its
        /// default.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private CytaVan.Editor.ServiceReference.ServiceResult ResultField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] SoundDeviceIdsField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] SoundDeviceNamesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TotalPhysicalMemorySizeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] VideoControlDeviceNamesField;
        
        /// <summary>
        /// Stores elements the local contract does not declare, such as members the service adds
        /// later, so that the object sent back to the service still contains them. Clearing or
        /// replacing it drops that data on the next send. Unlike the data member setters, its
        /// setter raises no PropertyChanged.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// DataMember works on this internal property because DataContractSerializer can serialize
        /// non-public members. With no Name or Order set, the element name is the property name and
        /// members are written in ordinal order, so CPUDescriptions comes before ClientCultureName
        /// ('P' is 0x50, 'l' is 0x6C). Renaming any property changes both the element name and
        /// possibly the order the service sees.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string AdvertisementSetting {
            get {
                return this.AdvertisementSettingField;
            }
            set {
                // ReferenceEquals means assigning a different string instance with the same text
                // still raises PropertyChanged, while assigning the very same instance, or null
                // over null, raises nothing.
                if ((object.ReferenceEquals(this.AdvertisementSettingField, value) != true)) {
                    this.AdvertisementSettingField = value;
                    this.RaisePropertyChanged("AdvertisementSetting");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] CPUDescriptions {
            get {
                return this.CPUDescriptionsField;
            }
            set {
                // Only a new array reference raises the event; writing into an element of the
                // current array, such as CPUDescriptions[0] = x, changes the data silently.
                if ((object.ReferenceEquals(this.CPUDescriptionsField, value) != true)) {
                    this.CPUDescriptionsField = value;
                    this.RaisePropertyChanged("CPUDescriptions");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string ClientCultureName {
            get {
                return this.ClientCultureNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ClientCultureNameField, value) != true)) {
                    this.ClientCultureNameField = value;
                    this.RaisePropertyChanged("ClientCultureName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string ClientVersion {
            get {
                return this.ClientVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.ClientVersionField, value) != true)) {
                    this.ClientVersionField = value;
                    this.RaisePropertyChanged("ClientVersion");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime EvaluationDateUTC {
            get {
                return this.EvaluationDateUTCField;
            }
            set {
                // DateTime.Equals compares ticks only and ignores Kind, so assigning the same
                // instant with Kind Utc over a stored Unspecified value is treated as no change:
                // the field keeps the old Kind and no event fires. The setter does no UTC
                // conversion, and the serializer writes whatever Kind is stored.
                if ((this.EvaluationDateUTCField.Equals(value) != true)) {
                    this.EvaluationDateUTCField = value;
                    this.RaisePropertyChanged("EvaluationDateUTC");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] HDSerialNumbers {
            get {
                return this.HDSerialNumbersField;
            }
            set {
                if ((object.ReferenceEquals(this.HDSerialNumbersField, value) != true)) {
                    this.HDSerialNumbersField = value;
                    this.RaisePropertyChanged("HDSerialNumbers");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] NIPhysicalAddresses {
            get {
                return this.NIPhysicalAddressesField;
            }
            set {
                if ((object.ReferenceEquals(this.NIPhysicalAddressesField, value) != true)) {
                    this.NIPhysicalAddressesField = value;
                    this.RaisePropertyChanged("NIPhysicalAddresses");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string OSDescription {
            get {
                return this.OSDescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.OSDescriptionField, value) != true)) {
                    this.OSDescriptionField = value;
                    this.RaisePropertyChanged("OSDescription");
                }
            }
        }
        
        /// <summary>
        /// Replacing the array raises the event for Packages only; changes inside a contained
        /// PackageAttestation raise that object's own PropertyChanged, not this one's.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal CytaVan.Editor.ServiceReference.PackageAttestation[] Packages {
            get {
                return this.PackagesField;
            }
            set {
                if ((object.ReferenceEquals(this.PackagesField, value) != true)) {
                    this.PackagesField = value;
                    this.RaisePropertyChanged("Packages");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] PhysicalNINames {
            get {
                return this.PhysicalNINamesField;
            }
            set {
                if ((object.ReferenceEquals(this.PhysicalNINamesField, value) != true)) {
                    this.PhysicalNINamesField = value;
                    this.RaisePropertyChanged("PhysicalNINames");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal CytaVan.Editor.ServiceReference.ServiceResult Result {
            get {
                return this.ResultField;
            }
            set {
                // Unlike the string and array setters, this one compares with Equals, so assigning
                // a value equal to the current one raises no event.
                if ((this.ResultField.Equals(value) != true)) {
                    this.ResultField = value;
                    this.RaisePropertyChanged("Result");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] SoundDeviceIds {
            get {
                return this.SoundDeviceIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.SoundDeviceIdsField, value) != true)) {
                    this.SoundDeviceIdsField = value;
                    this.RaisePropertyChanged("SoundDeviceIds");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] SoundDeviceNames {
            get {
                return this.SoundDeviceNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.SoundDeviceNamesField, value) != true)) {
                    this.SoundDeviceNamesField = value;
                    this.RaisePropertyChanged("SoundDeviceNames");
                }
            }
        }
        
        /// <summary>
        /// Held as text, not a number; any unit or format comes from whoever fills it, and this
        /// class does no parsing.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string TotalPhysicalMemorySize {
            get {
                return this.TotalPhysicalMemorySizeField;
            }
            set {
                if ((object.ReferenceEquals(this.TotalPhysicalMemorySizeField, value) != true)) {
                    this.TotalPhysicalMemorySizeField = value;
                    this.RaisePropertyChanged("TotalPhysicalMemorySize");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] VideoControlDeviceNames {
            get {
                return this.VideoControlDeviceNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.VideoControlDeviceNamesField, value) != true)) {
                    this.VideoControlDeviceNamesField = value;
                    this.RaisePropertyChanged("VideoControlDeviceNames");
                }
            }
        }
        
        /// <summary>
        /// Raised from every data member setter, including during deserialization, since
        /// DataContractSerializer assigns members through these setters; a freshly deserialized
        /// object has no handlers attached at that point.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Each of the three classes has its own copy of this method; changing how events are
        /// raised here affects only RemoteAttestationContext.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot turn the invocation into a null dereference.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// PackageAttestation に関する情報
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="PackageAttestation", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense", IsReference=true)]
    internal class PackageAttestation : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// PackageAttestation follows the same extension-data and change-notification pattern as
        /// the two context classes; its fields mix value types (bool, Guid, DateTime) compared with
        /// Equals and reference types compared by reference.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Bool members missing from incoming data stay false, so a missing element and an explicit
        /// false cannot be told apart after deserialization.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ContainsKeyProductField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsLicensedField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsNotReconfigurableField;
        
        /// <summary>
        /// DataContractSerializer writes a byte[] as a single base64 text element, not one element
        /// per byte.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] LicenseKeyField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MessageField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        /// <summary>
        /// An absent PackageCode element leaves Guid.Empty here.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid PackageCodeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductKeyField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private CytaVan.Editor.ServiceReference.Feature ReleasedFeatureField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RequestCodeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private CytaVan.Editor.ServiceReference.ServiceResult ResultField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid[] SubProductCodesField;
        
        /// <summary>
        /// Absent from incoming data, this stays DateTime.MinValue.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime TimeToBecomeReconfigurableField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal bool ContainsKeyProduct {
            get {
                return this.ContainsKeyProductField;
            }
            set {
                // Equals on bool means assigning true over false raises the event once; assigning
                // true again does nothing.
                if ((this.ContainsKeyProductField.Equals(value) != true)) {
                    this.ContainsKeyProductField = value;
                    this.RaisePropertyChanged("ContainsKeyProduct");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal bool IsLicensed {
            get {
                return this.IsLicensedField;
            }
            set {
                if ((this.IsLicensedField.Equals(value) != true)) {
                    this.IsLicensedField = value;
                    this.RaisePropertyChanged("IsLicensed");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal bool IsNotReconfigurable {
            get {
                return this.IsNotReconfigurableField;
            }
            set {
                if ((this.IsNotReconfigurableField.Equals(value) != true)) {
                    this.IsNotReconfigurableField = value;
                    this.RaisePropertyChanged("IsNotReconfigurable");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] LicenseKey {
            get {
                return this.LicenseKeyField;
            }
            set {
                // As with the string arrays, rewriting bytes inside the current array raises
                // nothing; only a new array reference counts as a change.
                if ((object.ReferenceEquals(this.LicenseKeyField, value) != true)) {
                    this.LicenseKeyField = value;
                    this.RaisePropertyChanged("LicenseKey");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string Message {
            get {
                return this.MessageField;
            }
            set {
                if ((object.ReferenceEquals(this.MessageField, value) != true)) {
                    this.MessageField = value;
                    this.RaisePropertyChanged("Message");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid PackageCode {
            get {
                return this.PackageCodeField;
            }
            set {
                // Guid.Equals compares the value, so a separately parsed Guid with the same digits
                // is treated as no change.
                if ((this.PackageCodeField.Equals(value) != true)) {
                    this.PackageCodeField = value;
                    this.RaisePropertyChanged("PackageCode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string ProductKey {
            get {
                return this.ProductKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductKeyField, value) != true)) {
                    this.ProductKeyField = value;
                    this.RaisePropertyChanged("ProductKey");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal CytaVan.Editor.ServiceReference.Feature ReleasedFeature {
            get {
                return this.ReleasedFeatureField;
            }
            set {
                // Feature is declared elsewhere; this setter relies on its Equals, so whether a
                // new assignment raises the event depends on how that type defines equality.
                if ((this.ReleasedFeatureField.Equals(value) != true)) {
                    this.ReleasedFeatureField = value;
                    this.RaisePropertyChanged("ReleasedFeature");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string RequestCode {
            get {
                return this.RequestCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.RequestCodeField, value) != true)) {
                    this.RequestCodeField = value;
                    this.RaisePropertyChanged("RequestCode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal CytaVan.Editor.ServiceReference.ServiceResult Result {
            get {
                return this.ResultField;
            }
            set {
                if ((this.ResultField.Equals(value) != true)) {
                    this.ResultField = value;
                    this.RaisePropertyChanged("Result");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid[] SubProductCodes {
            get {
                return this.SubProductCodesField;
            }
            set {
                // Compared by reference, like the other arrays; an array holding the same Guids in
                // a new instance still raises the event.
                if ((object.ReferenceEquals(this.SubProductCodesField, value) != true)) {
                    this.SubProductCodesField = value;
                    this.RaisePropertyChanged("SubProductCodes");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime TimeToBecomeReconfigurable {
            get {
                return this.TimeToBecomeReconfigurableField;
            }
            set {
                // Same Kind-ignoring comparison as EvaluationDateUTC: a value differing only in
                // Kind is not stored.
                if ((this.TimeToBecomeReconfigurableField.Equals(value) != true)) {
                    this.TimeToBecomeReconfigurableField = value;
                    this.RaisePropertyChanged("TimeToBecomeReconfigurable");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Separate from the identical methods in the other two classes; subscribers here see
        /// events only for PackageAttestation members.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// ReconfigurationContext に関する情報
    /// </summary>
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ReconfigurationContext", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense", IsReference=true)]
    internal class ReconfigurationContext : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// ReconfigurationContext shares most of its members with RemoteAttestationContext but has
        /// no AdvertisementSetting or Packages, and adds LicenseKey and MailAddress. The two are
        /// distinct contract names, so the service cannot accept one in place of the other, and a
        /// member added to one class is not added to the other.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] CPUDescriptionsField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientCultureNameField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientVersionField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EvaluationDateUTCField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] HDSerialNumbersField;
        
        /// <summary>
        /// Sent as base64 like PackageAttestation.LicenseKey; the two fields are separate and
        /// nothing here copies one into the other.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] LicenseKeyField;
        
        /// <summary>
        /// Plain string with no format check in this class; any text, empty or null, is stored and
        /// sent as is.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MailAddressField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] NIPhysicalAddressesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OSDescriptionField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] PhysicalNINamesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private CytaVan.Editor.ServiceReference.ServiceResult ResultField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] SoundDeviceIdsField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] SoundDeviceNamesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TotalPhysicalMemorySizeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] VideoControlDeviceNamesField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// In ordinal order LicenseKey and MailAddress fall between HDSerialNumbers and
        /// NIPhysicalAddresses, so this contract's element sequence differs from
        /// RemoteAttestationContext's even where member names match.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] CPUDescriptions {
            get {
                return this.CPUDescriptionsField;
            }
            set {
                if ((object.ReferenceEquals(this.CPUDescriptionsField, value) != true)) {
                    this.CPUDescriptionsField = value;
                    this.RaisePropertyChanged("CPUDescriptions");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string ClientCultureName {
            get {
                return this.ClientCultureNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ClientCultureNameField, value) != true)) {
                    this.ClientCultureNameField = value;
                    this.RaisePropertyChanged("ClientCultureName");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string ClientVersion {
            get {
                return this.ClientVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.ClientVersionField, value) != true)) {
                    this.ClientVersionField = value;
                    this.RaisePropertyChanged("ClientVersion");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime EvaluationDateUTC {
            get {
                return this.EvaluationDateUTCField;
            }
            set {
                // Uses the same Equals comparison as the other contexts, so a value that differs
                // only in Kind is not stored and raises no event.
                if ((this.EvaluationDateUTCField.Equals(value) != true)) {
                    this.EvaluationDateUTCField = value;
                    this.RaisePropertyChanged("EvaluationDateUTC");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] HDSerialNumbers {
            get {
                return this.HDSerialNumbersField;
            }
            set {
                if ((object.ReferenceEquals(this.HDSerialNumbersField, value) != true)) {
                    this.HDSerialNumbersField = value;
                    this.RaisePropertyChanged("HDSerialNumbers");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] LicenseKey {
            get {
                return this.LicenseKeyField;
            }
            set {
                // Reference comparison: passing the array already held raises nothing, even if its
                // bytes were edited since.
                if ((object.ReferenceEquals(this.LicenseKeyField, value) != true)) {
                    this.LicenseKeyField = value;
                    this.RaisePropertyChanged("LicenseKey");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string MailAddress {
            get {
                return this.MailAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.MailAddressField, value) != true)) {
                    this.MailAddressField = value;
                    this.RaisePropertyChanged("MailAddress");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] NIPhysicalAddresses {
            get {
                return this.NIPhysicalAddressesField;
            }
            set {
                if ((object.ReferenceEquals(this.NIPhysicalAddressesField, value) != true)) {
                    this.NIPhysicalAddressesField = value;
                    this.RaisePropertyChanged("NIPhysicalAddresses");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string OSDescription {
            get {
                return this.OSDescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.OSDescriptionField, value) != true)) {
                    this.OSDescriptionField = value;
                    this.RaisePropertyChanged("OSDescription");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] PhysicalNINames {
            get {
                return this.PhysicalNINamesField;
            }
            set {
                if ((object.ReferenceEquals(this.PhysicalNINamesField, value) != true)) {
                    this.PhysicalNINamesField = value;
                    this.RaisePropertyChanged("PhysicalNINames");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal CytaVan.Editor.ServiceReference.ServiceResult Result {
            get {
                return this.ResultField;
            }
            set {
                // Equals-based like the other Result setters; if ServiceResult is a reference
                // type, a null ResultField would throw here rather than compare.
                if ((this.ResultField.Equals(value) != true)) {
                    this.ResultField = value;
                    this.RaisePropertyChanged("Result");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] SoundDeviceIds {
            get {
                return this.SoundDeviceIdsField;
            }
            set {
                if ((object.ReferenceEquals(this.SoundDeviceIdsField, value) != true)) {
                    this.SoundDeviceIdsField = value;
                    this.RaisePropertyChanged("SoundDeviceIds");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] SoundDeviceNames {
            get {
                return this.SoundDeviceNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.SoundDeviceNamesField, value) != true)) {
                    this.SoundDeviceNamesField = value;
                    this.RaisePropertyChanged("SoundDeviceNames");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string TotalPhysicalMemorySize {
            get {
                return this.TotalPhysicalMemorySizeField;
            }
            set {
                if ((object.ReferenceEquals(this.TotalPhysicalMemorySizeField, value) != true)) {
                    this.TotalPhysicalMemorySizeField = value;
                    this.RaisePropertyChanged("TotalPhysicalMemorySize");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] VideoControlDeviceNames {
            get {
                return this.VideoControlDeviceNamesField;
            }
            set {
                if ((object.ReferenceEquals(this.VideoControlDeviceNamesField, value) != true)) {
                    this.VideoControlDeviceNamesField = value;
                    this.RaisePropertyChanged("VideoControlDeviceNames");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Same delegate-copy pattern as in the other classes; this copy serves only
        /// ReconfigurationContext.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
