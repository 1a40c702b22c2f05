using System;

namespace CytaVan.Talk.RemoteService.InterdomainDatagram
{
    /// <summary>
    /// The service the editor publishes under Definitions.ServiceName on Definitions.PortName.
    /// </summary>
    public interface ITalkingService
    {
        /// <summary>
        /// The client's working directory; relative output paths are resolved against it.
        /// </summary>
        string WorkingDirectory { get; set; }

        string HostId { get; }

        string[] AvailableCasts { get; }

        int HostProcessId { get; }

        Version HostVersion { get; }

        QueryTalkerResult QueryTalker(string clientId, string cast);

        void ReleaseTalkers(string clientId);

        void WriteLog(string message);

        void WriteLog(Exception ex);

        void WriteLog(Exception ex, string appendix);

        void CloseHost(bool notCancelable);
    }
}
