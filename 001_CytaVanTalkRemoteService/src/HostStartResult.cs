namespace CytaVan.Talk.RemoteService
{
    /// <summary>
    /// Result of ServiceProvider.BootHost. ServiceControl casts it to HostStartResult, so both
    /// enums keep the same values.
    /// </summary>
    public enum BootResult
    {
        Succeeded = 0,
        NotRegistered = 1,
        FileNotFound = 2,
        BootingFailed = 3,
        HostError = 4,
    }

    public enum HostStartResult
    {
        Succeeded = 0,
        /// <summary>
        /// No install folder is registered for the editor.
        /// </summary>
        NotRegistered = 1,
        FileNotFound = 2,
        BootingFailed = 3,
        /// <summary>
        /// The editor exited before its service became reachable.
        /// </summary>
        HostError = 4,
    }

    public enum HostCloseMode
    {
        /// <summary>
        /// Asks the editor to close; the user may cancel.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Kills the editor's process.
        /// </summary>
        Interrupt = 1,
        /// <summary>
        /// Closes the editor even if the user cancels.
        /// </summary>
        NotCancelable = 2,
    }
}
