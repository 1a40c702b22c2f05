namespace CytaVan.Editor.ServiceReference {
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "TrialState", Namespace = "http://schemas.datacontract.org/2004/07/ProductLicense")]
    internal enum TrialState : int {
        [EnumMember]
        CannotRegister = -2,

        [EnumMember]
        ErrorOccurred = -1,

        [EnumMember]
        NotRegistered = 0,

        [EnumMember]
        Registered = 1,

        [EnumMember]
        Authorized = 2,

        [EnumMember]
        Expired = 3,

        [EnumMember]
        CarriedOver = 4,
    }
}
