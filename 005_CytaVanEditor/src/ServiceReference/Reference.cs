namespace CytaVan.Editor.ServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicensingRequest", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    [System.SerializableAttribute()]
    internal class LicensingRequest : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] HDSerialNumbersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MailAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] NIPhysicalAddressesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] SoundDeviceIdsField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicensingRequest2", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LicensingContext))]
    internal class LicensingRequest2 : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] HDSerialNumbersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HostProductKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MailAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] NIPhysicalAddressesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid PackageCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] SoundDeviceIdsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid[] SubProductCodesField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string HostProductKey {
            get {
                return this.HostProductKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.HostProductKeyField, value) != true)) {
                    this.HostProductKeyField = value;
                    this.RaisePropertyChanged("HostProductKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid PackageCode {
            get {
                return this.PackageCodeField;
            }
            set {
                if ((this.PackageCodeField.Equals(value) != true)) {
                    this.PackageCodeField = value;
                    this.RaisePropertyChanged("PackageCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid[] SubProductCodes {
            get {
                return this.SubProductCodesField;
            }
            set {
                if ((object.ReferenceEquals(this.SubProductCodesField, value) != true)) {
                    this.SubProductCodesField = value;
                    this.RaisePropertyChanged("SubProductCodes");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LicensingContext", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    [System.SerializableAttribute()]
    internal class LicensingContext : LicensingRequest2 {
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] CPUDescriptionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientCultureNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EvaluationDateUTCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] LicenseKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OSDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] PhysicalNINamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Feature ReleasedFeatureField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RequestCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ServiceResult ResultField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] SoundDeviceNamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime TimeToBecomeReconfigurableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TotalPhysicalMemorySizeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] VideoControlDeviceNamesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime EvaluationDateUTC {
            get {
                return this.EvaluationDateUTCField;
            }
            set {
                if ((this.EvaluationDateUTCField.Equals(value) != true)) {
                    this.EvaluationDateUTCField = value;
                    this.RaisePropertyChanged("EvaluationDateUTC");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] LicenseKey {
            get {
                return this.LicenseKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.LicenseKeyField, value) != true)) {
                    this.LicenseKeyField = value;
                    this.RaisePropertyChanged("LicenseKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal Feature ReleasedFeature {
            get {
                return this.ReleasedFeatureField;
            }
            set {
                if ((this.ReleasedFeatureField.Equals(value) != true)) {
                    this.ReleasedFeatureField = value;
                    this.RaisePropertyChanged("ReleasedFeature");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal ServiceResult Result {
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime TimeToBecomeReconfigurable {
            get {
                return this.TimeToBecomeReconfigurableField;
            }
            set {
                if ((this.TimeToBecomeReconfigurableField.Equals(value) != true)) {
                    this.TimeToBecomeReconfigurableField = value;
                    this.RaisePropertyChanged("TimeToBecomeReconfigurable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegisterOptionalLicenseContext", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense", IsReference=true)]
    [System.SerializableAttribute()]
    internal class RegisterOptionalLicenseContext : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] CPUDescriptionsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientCultureNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EvaluationDateUTCField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] HDSerialNumbersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] LicenseKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] NIPhysicalAddressesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OSDescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] PhysicalNINamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ServiceResult ResultField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] SoundDeviceIdsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] SoundDeviceNamesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TotalPhysicalMemorySizeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime EvaluationDateUTC {
            get {
                return this.EvaluationDateUTCField;
            }
            set {
                if ((this.EvaluationDateUTCField.Equals(value) != true)) {
                    this.EvaluationDateUTCField = value;
                    this.RaisePropertyChanged("EvaluationDateUTC");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] LicenseKey {
            get {
                return this.LicenseKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.LicenseKeyField, value) != true)) {
                    this.LicenseKeyField = value;
                    this.RaisePropertyChanged("LicenseKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal ServiceResult Result {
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AttestationRequest", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    [System.SerializableAttribute()]
    internal class AttestationRequest : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] LicenseKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] SequenceField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] LicenseKey {
            get {
                return this.LicenseKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.LicenseKeyField, value) != true)) {
                    this.LicenseKeyField = value;
                    this.RaisePropertyChanged("LicenseKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] Sequence {
            get {
                return this.SequenceField;
            }
            set {
                if ((object.ReferenceEquals(this.SequenceField, value) != true)) {
                    this.SequenceField = value;
                    this.RaisePropertyChanged("Sequence");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RemoteAttestationRequest", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    [System.SerializableAttribute()]
    internal class RemoteAttestationRequest : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] HDSerialNumbersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] LicenseKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] NIPhysicalAddressesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProductKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] SoundDeviceIdsField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] LicenseKey {
            get {
                return this.LicenseKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.LicenseKeyField, value) != true)) {
                    this.LicenseKeyField = value;
                    this.RaisePropertyChanged("LicenseKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
