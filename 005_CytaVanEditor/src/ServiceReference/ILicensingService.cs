using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CytaVan.Editor.ServiceReference
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [Flags]
    [DataContract(Name="Feature", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal enum Feature : uint
    {
        [EnumMember] Unknown = 0U,
        [EnumMember] Talking = 1U,
        [EnumMember] Singing = 2U,
        [EnumMember] Full = 3U
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName="ServiceReference.ILicensingService")]
    internal interface ILicensingService
    {
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicense", ReplyAction="http://tempuri.org/ILicensingService/GetLicenseResponse")]
        byte[] GetLicense(LicensingRequest request);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicense2", ReplyAction="http://tempuri.org/ILicensingService/GetLicense2Response")]
        byte[] GetLicense2(LicensingRequest2 request);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicense3", ReplyAction="http://tempuri.org/ILicensingService/GetLicense3Response")]
        LicensingContext GetLicense3(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicense4", ReplyAction="http://tempuri.org/ILicensingService/GetLicense4Response")]
        LicensingContext GetLicense4(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicense5", ReplyAction="http://tempuri.org/ILicensingService/GetLicense5Response")]
        LicensingContext GetLicense5(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetOptionalLicense", ReplyAction="http://tempuri.org/ILicensingService/GetOptionalLicenseResponse")]
        LicensingContext GetOptionalLicense(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetOptionalLicense2", ReplyAction="http://tempuri.org/ILicensingService/GetOptionalLicense2Response")]
        LicensingContext GetOptionalLicense2(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetOptionalLicense3", ReplyAction="http://tempuri.org/ILicensingService/GetOptionalLicense3Response")]
        LicensingContext GetOptionalLicense3(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetOptionalLicense4", ReplyAction="http://tempuri.org/ILicensingService/GetOptionalLicense4Response")]
        LicensingContext GetOptionalLicense4(LicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/RegisterOptionalLicense", ReplyAction="http://tempuri.org/ILicensingService/RegisterOptionalLicenseResponse")]
        RegisterOptionalLicenseContext RegisterOptionalLicense(RegisterOptionalLicenseContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/RegisterOptionalLicense2", ReplyAction="http://tempuri.org/ILicensingService/RegisterOptionalLicense2Response")]
        RegisterOptionalLicenseContext RegisterOptionalLicense2(RegisterOptionalLicenseContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/UnregisterOptionalLicense", ReplyAction="http://tempuri.org/ILicensingService/UnregisterOptionalLicenseResponse")]
        UnregisterOptionalLicenseContext UnregisterOptionalLicense(UnregisterOptionalLicenseContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/ReleaseLicense", ReplyAction="http://tempuri.org/ILicensingService/ReleaseLicenseResponse")]
        void ReleaseLicense(byte[] licenseKey);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetAttestationSeed", ReplyAction="http://tempuri.org/ILicensingService/GetAttestationSeedResponse")]
        byte[] GetAttestationSeed(AttestationRequest request);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/MakeAttestation", ReplyAction="http://tempuri.org/ILicensingService/MakeAttestationResponse")]
        bool MakeAttestation(RemoteAttestationRequest request);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/MakeAttestation2", ReplyAction="http://tempuri.org/ILicensingService/MakeAttestation2Response")]
        RemoteAttestationContext MakeAttestation2(RemoteAttestationContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/MakeAttestation3", ReplyAction="http://tempuri.org/ILicensingService/MakeAttestation3Response")]
        RemoteAttestationContext MakeAttestation3(RemoteAttestationContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/MakeAttestation4", ReplyAction="http://tempuri.org/ILicensingService/MakeAttestation4Response")]
        RemoteAttestationContext MakeAttestation4(RemoteAttestationContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/MakeAttestation5", ReplyAction="http://tempuri.org/ILicensingService/MakeAttestation5Response")]
        RemoteAttestationContext MakeAttestation5(RemoteAttestationContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/ReconfigureLicense", ReplyAction="http://tempuri.org/ILicensingService/ReconfigureLicenseResponse")]
        ReconfigurationContext ReconfigureLicense(ReconfigurationContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/QueryTrialLicense", ReplyAction="http://tempuri.org/ILicensingService/QueryTrialLicenseResponse")]
        TrialLicensingContext QueryTrialLicense(TrialLicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/DisableTrialLicense", ReplyAction="http://tempuri.org/ILicensingService/DisableTrialLicenseResponse")]
        void DisableTrialLicense(TrialLicensingContext context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/QueryTrialLicenseEx", ReplyAction="http://tempuri.org/ILicensingService/QueryTrialLicenseExResponse")]
        TrialLicensingContextEx QueryTrialLicenseEx(TrialLicensingContextEx context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/DisableTrialLicenseEx", ReplyAction="http://tempuri.org/ILicensingService/DisableTrialLicenseExResponse")]
        void DisableTrialLicenseEx(TrialLicensingContextEx context);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/ServiceIsAvailable", ReplyAction="http://tempuri.org/ILicensingService/ServiceIsAvailableResponse")]
        bool ServiceIsAvailable();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/ClientIsAvailable", ReplyAction="http://tempuri.org/ILicensingService/ClientIsAvailableResponse")]
        bool ClientIsAvailable(string version);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetExtraClientSettings", ReplyAction="http://tempuri.org/ILicensingService/GetExtraClientSettingsResponse")]
        string GetExtraClientSettings();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetUpdateInformation", ReplyAction="http://tempuri.org/ILicensingService/GetUpdateInformationResponse")]
        string GetUpdateInformation();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetUpdateInformationWithSuffix", ReplyAction="http://tempuri.org/ILicensingService/GetUpdateInformationWithSuffixResponse")]
        string GetUpdateInformationWithSuffix(string suffix);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetUpdateHelper", ReplyAction="http://tempuri.org/ILicensingService/GetUpdateHelperResponse")]
        byte[] GetUpdateHelper();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetUpdateHelper2", ReplyAction="http://tempuri.org/ILicensingService/GetUpdateHelper2Response")]
        Dictionary<string, byte[]> GetUpdateHelper2(string clientVersion, string mainKeyName);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/CurrentDateTimeOf", ReplyAction="http://tempuri.org/ILicensingService/CurrentDateTimeOfResponse")]
        DateTime CurrentDateTimeOf(TimeZoneInfo timeZone);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/IsValidFile", ReplyAction="http://tempuri.org/ILicensingService/IsValidFileResponse")]
        bool IsValidFile(string fileName, byte[] digest);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/IsValidFiles", ReplyAction="http://tempuri.org/ILicensingService/IsValidFilesResponse")]
        bool IsValidFiles(Dictionary<string, byte[]> digests);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/IsKeyProduct", ReplyAction="http://tempuri.org/ILicensingService/IsKeyProductResponse")]
        bool IsKeyProduct(Guid packageCode);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/SelectKeyProductsFrom", ReplyAction="http://tempuri.org/ILicensingService/SelectKeyProductsFromResponse")]
        Guid[] SelectKeyProductsFrom(Guid[] packageCodes);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetProductCategories", ReplyAction="http://tempuri.org/ILicensingService/GetProductCategoriesResponse")]
        ProductCategory[] GetProductCategories(Guid[] packageCodes);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetProducts", ReplyAction="http://tempuri.org/ILicensingService/GetProductsResponse")]
        ProductData[] GetProducts();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetProductAppendices", ReplyAction="http://tempuri.org/ILicensingService/GetProductAppendicesResponse")]
        ProductAppendix[] GetProductAppendices();
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetLicensedProducts", ReplyAction="http://tempuri.org/ILicensingService/GetLicensedProductsResponse")]
        Dictionary<Guid, ProductData> GetLicensedProducts(Guid[] licenseKeys, string[] niPhysicalAddresses, string[] hdSerialNumbers, string[] soundDeviceIds);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/DownloadResource", ReplyAction="http://tempuri.org/ILicensingService/DownloadResourceResponse")]
        Stream DownloadResource(string path);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/RecordWords_Talk_ja_JP", ReplyAction="http://tempuri.org/ILicensingService/RecordWords_Talk_ja_JPResponse")]
        void RecordWords_Talk_ja_JP(WordEntry_ja_JP[] entries);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetInstallerNameByProductKey", ReplyAction="http://tempuri.org/ILicensingService/GetInstallerNameByProductKeyResponse")]
        string GetInstallerNameByProductKey(string productKey);
        
        [OperationContract(Action="http://tempuri.org/ILicensingService/GetInstaller64NameByProductKey", ReplyAction="http://tempuri.org/ILicensingService/GetInstaller64NameByProductKeyResponse")]
        string GetInstaller64NameByProductKey(string productKey);
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="ProductCategory", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal enum ProductCategory : int
    {
        [EnumMember] Unknown = -1,
        [EnumMember] Key = 0,
        [EnumMember] Additional = 1,
        [EnumMember] ProductPack = 2,
        [EnumMember] ProductPackIncludingKey = 3,
        [EnumMember] FeatureKey = 4
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="ServiceResult", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal enum ServiceResult : int
    {
        [EnumMember] Succeeded = 0,
        [EnumMember] Failed = -1,
        [EnumMember] InvalidParameter = -2,
        [EnumMember] DeviceAlterationDetected = 100,
        [EnumMember] FoundIndependentLicenseOfProduct = 101,
        [EnumMember] BaseLicenseHasUpgraded = 102,
        [EnumMember] RegisteredLicenseNotFound = -100,
        [EnumMember] LicenseAppendixNotFound = -101,
        [EnumMember] UnrecognizableProductKey = -102,
        [EnumMember] ActiveOtherLicensesNotDetected = -103,
        [EnumMember] ReconfigurationLimitExceeded = -104,
        [EnumMember] CanNotReconfigure = -105
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="TrialCategory", Namespace="http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal enum TrialCategory : int
    {
        [EnumMember] Unit = 0,
        [EnumMember] Group = 1
    }
}
