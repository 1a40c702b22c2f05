namespace CytaVan.Editor.ServiceReference {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// A product the service registers (GetProducts): the package, its key prefix, the features and
    /// the related packages it releases.
    /// </summary>
    [DataContract(Name="ProductData", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal class ProductData : IExtensibleDataObject {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] internal ProductCategory Category { get; set; }
        [DataMember] internal Feature Feature { get; set; }
        [DataMember] internal Guid PackageCode { get; set; }
        [DataMember] internal string Prefix { get; set; }
        [DataMember] internal Guid[] RelativePackageCodes { get; set; }
    }

    /// <summary>
    /// Per-version availability of a package (GetProductAppendices), a Version of null standing for
    /// every version, and whether the package may be used free of charge.
    /// </summary>
    [DataContract(Name="ProductAppendix", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal class ProductAppendix : IExtensibleDataObject {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] internal bool AllowsFreeUse { get; set; }
        [DataMember] internal ProductAvailability[] AvailabilitiesByVersion { get; set; }
        [DataMember] internal Guid PackageCode { get; set; }
    }

    [DataContract(Name="ProductAvailability", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal class ProductAvailability : IExtensibleDataObject {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] internal bool IsAvailable { get; set; }
        [DataMember] internal string Version { get; set; }
    }

    /// <summary>
    /// Trial of several packages at once (QueryTrialLicenseEx / DisableTrialLicenseEx): one item per
    /// package, answered item by item.
    /// </summary>
    [DataContract(Name="TrialLicensingContextEx", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense", IsReference=true)]
    internal class TrialLicensingContextEx : IExtensibleDataObject {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] internal string ClientVersion { get; set; }
        [DataMember] internal string[] HDSerialNumbers { get; set; }
        [DataMember] internal TrialLicensingItem[] LicensingItems { get; set; }
        [DataMember] internal string[] NIPhysicalAddresses { get; set; }
        [DataMember] internal string[] SoundDeviceIds { get; set; }
    }

    [DataContract(Name="TrialLicensingItem", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal class TrialLicensingItem : IExtensibleDataObject {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] internal DateTime ExpirationDateTime { get; set; }
        [DataMember] internal byte[] LicenseKey { get; set; }
        [DataMember] internal Guid PackageCode { get; set; }
        [DataMember] internal TrialState State { get; set; }
    }

    [DataContract(Name="UnregisterOptionalLicenseContext", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense", IsReference=true)]
    internal class UnregisterOptionalLicenseContext : IExtensibleDataObject {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] internal string ClientCultureName { get; set; }
        [DataMember] internal string ClientVersion { get; set; }
        [DataMember] internal byte[] LicenseKey { get; set; }
    }

    /// <summary>
    /// A word sent by RecordWords_Talk_ja_JP; nothing in the editor sends one, so it carries no
    /// members of its own (unknown ones ride in ExtensionData).
    /// </summary>
    [DataContract(Name="WordEntry_ja_JP", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal class WordEntry_ja_JP : IExtensibleDataObject {
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// Package codes the licensing code names.
    /// </summary>
    internal static class PackageCode {
        /// <summary>
        /// The voice package that holds both the talk and the song voice of A (the one package code
        /// the Talk A and Song A entries share in TypicalPortraitImageMap). Its sub-trial keeps the
        /// trial going when the editor's own trial has expired (Authorizer.ActivateKeyProduct).
        /// </summary>
        internal static readonly Guid Vocal = new Guid("F19C3B91-7B4E-488B-ABF9-9B3B0BD43433");
    }
}
