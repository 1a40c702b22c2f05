/*
 * Declares the COM-visible interfaces, each under a fixed Guid, through which COM clients reach
 * the talk service: indexed arrays of strings, components and phonemes, one phoneme's timing, one
 * component, and the service control in its pre-4.0 and 4.0 forms.
 */
using System.Runtime.InteropServices;

namespace CytaVan.Talk.RemoteService
{
    // COM interfaces of the classes exposed to COM clients.

    [ComVisible(true)]
    [Guid("82646DC2-E310-40BB-BE69-A6FBF2EAFC5C")]
    public interface ITalkerComponent
    {
        /// <summary>
        /// Unlike the host-side interface of the same name, this one offers no CompleteId.
        /// </summary>
        string Id { get; }

        string Name { get; }

        uint Value { get; set; }
    }

    [ComVisible(true)]
    [Guid("9D268719-800E-4807-8459-D31F9CB3A658")]
    public interface ITalkerComponentArray
    {
        int Length { get; }

        ITalkerComponent At(int index);

        ITalkerComponent ByName(string name);

        ITalkerComponentArray Duplicate();
    }

    [ComVisible(true)]
    [Guid("88A8B14C-438E-4477-B037-C706FC49E7DF")]
    public interface IStringArray
    {
        int Length { get; }

        string At(int index);

        IStringArray Duplicate();
    }

    [ComVisible(true)]
    [Guid("FA7D6A2C-3A8F-4144-BEB6-0804F6D2F5D4")]
    public interface IPhonemeData
    {
        string Phoneme { get; }

        /// <summary>
        /// Seconds from the start of the text, copied by PhonemeData from the host's VocalSlice.
        /// </summary>
        double StartTime { get; }

        double EndTime { get; }
    }

    [ComVisible(true)]
    [Guid("9AB9481F-9165-4FAD-ABAA-13B6E0F10E31")]
    public interface IPhonemeDataArray
    {
        int Length { get; }

        IPhonemeData At(int index);

        IPhonemeDataArray Duplicate();
    }

    /// <summary>
    /// The members before CloseHost.
    /// </summary>
    [ComVisible(true)]
    [Guid("4AEB381E-FCD6-4467-B759-CEE0378D4602")]
    public interface IServiceControl
    {
        /// <summary>
        /// A string here, while the remoting service reports HostVersion as a Version.
        /// </summary>
        string HostVersion { get; }

        string InterfaceVersion { get; }

        bool IsHostStarted { get; }

        /// <summary>
        /// Marshalled as a 32-bit integer, so COM clients see HostStartResult's numbers, 0 for
        /// Succeeded through 4 for HostError.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        HostStartResult StartHost(bool noWait);
    }

    /// <summary>
    /// The member added in 4.0.
    /// </summary>
    [ComVisible(true)]
    [Guid("B6A7D2B8-143B-42E2-9599-E1A45DE6C238")]
    public interface IServiceControlV40Part
    {
        /// <summary>
        /// HostCloseMode's numbers are 0 for Default, 1 for Interrupt and 2 for NotCancelable.
        /// </summary>
        void CloseHost(int mode);
    }

    /// <summary>
    /// Every member of 4.0 in one interface, as COM interfaces do not inherit members.
    /// </summary>
    [ComVisible(true)]
    [Guid("88B0B9CC-33D1-46AB-ABE2-5366A93FE5F8")]
    public interface IServiceControlV40
    {
        string HostVersion { get; }

        string InterfaceVersion { get; }

        bool IsHostStarted { get; }

        [return: MarshalAs(UnmanagedType.I4)]
        HostStartResult StartHost(bool noWait);

        void CloseHost(int mode);
    }
}
