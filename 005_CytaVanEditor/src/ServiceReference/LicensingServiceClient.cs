/*
 * Passes licensing, trial, update and product-catalogue requests to the licensing service through
 * a WCF channel built from a binding and endpoint that the caller supplies. Each method hands its
 * arguments unchanged to the matching ILicensingService operation on ClientBase's Channel and
 * returns the service's reply as is, with no caching, retry or checking of its own. Data contracts
 * such as TrialLicensingContextEx implement IExtensibleDataObject, so members this contract does
 * not declare are kept in ExtensionData.
 */
namespace CytaVan.Editor.ServiceReference {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    /// <summary>
    /// WCF client of the licensing service (<see cref="ILicensingService"/>). Each operation sends one
    /// request over the channel that <see cref="ClientBase{TChannel}"/> opens on first use; a service
    /// that cannot be reached throws (e.g. EndpointNotFoundException), and the callers treat that as
    /// a refusal.
    /// </summary>
    internal partial class LicensingServiceClient : ClientBase<ILicensingService> {
        
        /// <summary>
        /// Both the binding and the address come from the caller, so this client reads no endpoint
        /// section from the application configuration.
        /// </summary>
        public LicensingServiceClient(Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Like the other operations, this returns the reply exactly as deserialized, and any fault
        /// or communication exception passes straight up to the caller.
        /// </summary>
        public LicensingContext GetLicense5(LicensingContext context) {
            return base.Channel.GetLicense5(context);
        }
        
        public LicensingContext GetOptionalLicense4(LicensingContext context) {
            return base.Channel.GetOptionalLicense4(context);
        }
        
        public RegisterOptionalLicenseContext RegisterOptionalLicense2(RegisterOptionalLicenseContext context) {
            return base.Channel.RegisterOptionalLicense2(context);
        }
        
        public UnregisterOptionalLicenseContext UnregisterOptionalLicense(UnregisterOptionalLicenseContext context) {
            return base.Channel.UnregisterOptionalLicense(context);
        }
        
        public RemoteAttestationContext MakeAttestation5(RemoteAttestationContext context) {
            return base.Channel.MakeAttestation5(context);
        }
        
        public ReconfigurationContext ReconfigureLicense(ReconfigurationContext context) {
            return base.Channel.ReconfigureLicense(context);
        }
        
        public TrialLicensingContext QueryTrialLicense(TrialLicensingContext context) {
            return base.Channel.QueryTrialLicense(context);
        }
        
        /// <summary>
        /// Nothing is returned, so a caller learns of success only from the call not throwing.
        /// </summary>
        public void DisableTrialLicense(TrialLicensingContext context) {
            base.Channel.DisableTrialLicense(context);
        }
        
        public TrialLicensingContextEx QueryTrialLicenseEx(TrialLicensingContextEx context) {
            return base.Channel.QueryTrialLicenseEx(context);
        }
        
        /// <summary>
        /// As with DisableTrialLicense, completing without an exception is the only sign of
        /// success.
        /// </summary>
        public void DisableTrialLicenseEx(TrialLicensingContextEx context) {
            base.Channel.DisableTrialLicenseEx(context);
        }
        
        /// <summary>
        /// A false reply and a thrown exception are separate outcomes that a caller has to handle
        /// each on its own.
        /// </summary>
        public bool ServiceIsAvailable() {
            return base.Channel.ServiceIsAvailable();
        }
        
        public string GetUpdateInformationWithSuffix(string suffix) {
            return base.Channel.GetUpdateInformationWithSuffix(suffix);
        }
        
        /// <summary>
        /// The keys and byte arrays are whatever the service sent; nothing here checks them against
        /// mainKeyName.
        /// </summary>
        public Dictionary<string, byte[]> GetUpdateHelper2(string clientVersion, string mainKeyName) {
            return base.Channel.GetUpdateHelper2(clientVersion, mainKeyName);
        }
        
        /// <summary>
        /// The time zone is sent to the service and the time comes back from it; no local clock is
        /// read here.
        /// </summary>
        public DateTime CurrentDateTimeOf(TimeZoneInfo timeZone) {
            return base.Channel.CurrentDateTimeOf(timeZone);
        }
        
        public ProductData[] GetProducts() {
            return base.Channel.GetProducts();
        }
        
        public ProductAppendix[] GetProductAppendices() {
            return base.Channel.GetProductAppendices();
        }
        
        /// <summary>
        /// The client does not close the returned Stream, so the caller must dispose of it once it
        /// has been read.
        /// </summary>
        public Stream DownloadResource(string path) {
            return base.Channel.DownloadResource(path);
        }
        
        public string GetInstaller64NameByProductKey(string productKey) {
            return base.Channel.GetInstaller64NameByProductKey(productKey);
        }
    }
}
