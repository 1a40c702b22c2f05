namespace CytaVan.Editor.ServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TrialLicensingContext", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense", IsReference=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class TrialLicensingContext : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdvertisementSettingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AdvertisementUrlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ClientVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool DoNotRegisterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EvaluationDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ExpirationDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] HDSerialNumbersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] LicenseKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MailAddressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] NIPhysicalAddressesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NewsSettingAsProductField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] ProductLicenseKeyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime RegistrationDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] SoundDeviceIdsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TrialState StateField;
        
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
        internal string AdvertisementSetting {
            get {
                return this.AdvertisementSettingField;
            }
            set {
                if ((object.ReferenceEquals(this.AdvertisementSettingField, value) != true)) {
                    this.AdvertisementSettingField = value;
                    this.RaisePropertyChanged("AdvertisementSetting");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string AdvertisementUrl {
            get {
                return this.AdvertisementUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.AdvertisementUrlField, value) != true)) {
                    this.AdvertisementUrlField = value;
                    this.RaisePropertyChanged("AdvertisementUrl");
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
        internal bool DoNotRegister {
            get {
                return this.DoNotRegisterField;
            }
            set {
                if ((this.DoNotRegisterField.Equals(value) != true)) {
                    this.DoNotRegisterField = value;
                    this.RaisePropertyChanged("DoNotRegister");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime EvaluationDateTime {
            get {
                return this.EvaluationDateTimeField;
            }
            set {
                if ((this.EvaluationDateTimeField.Equals(value) != true)) {
                    this.EvaluationDateTimeField = value;
                    this.RaisePropertyChanged("EvaluationDateTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime ExpirationDateTime {
            get {
                return this.ExpirationDateTimeField;
            }
            set {
                if ((this.ExpirationDateTimeField.Equals(value) != true)) {
                    this.ExpirationDateTimeField = value;
                    this.RaisePropertyChanged("ExpirationDateTime");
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
        internal string NewsSettingAsProduct {
            get {
                return this.NewsSettingAsProductField;
            }
            set {
                if ((object.ReferenceEquals(this.NewsSettingAsProductField, value) != true)) {
                    this.NewsSettingAsProductField = value;
                    this.RaisePropertyChanged("NewsSettingAsProduct");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] ProductLicenseKey {
            get {
                return this.ProductLicenseKeyField;
            }
            set {
                if ((object.ReferenceEquals(this.ProductLicenseKeyField, value) != true)) {
                    this.ProductLicenseKeyField = value;
                    this.RaisePropertyChanged("ProductLicenseKey");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime RegistrationDateTime {
            get {
                return this.RegistrationDateTimeField;
            }
            set {
                if ((this.RegistrationDateTimeField.Equals(value) != true)) {
                    this.RegistrationDateTimeField = value;
                    this.RaisePropertyChanged("RegistrationDateTime");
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
        internal TrialState State {
            get {
                return this.StateField;
            }
            set {
                if ((this.StateField.Equals(value) != true)) {
                    this.StateField = value;
                    this.RaisePropertyChanged("State");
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
