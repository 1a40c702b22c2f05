/*
 * Shared names for the IPC port and the service, plus a handshake key made of the port name, a
 * slash and this assembly's Guid attribute value.
 */
namespace CytaVan.Talk.RemoteService
{
    internal static class Definitions
    {
        public const string PortName = "ipc.talkservice.example";
        public const string ServiceName = "TalkingService";
        public static readonly string HandshakeKey = string.Format("{0}/{1}", PortName, ((System.Runtime.InteropServices.GuidAttribute)System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), false)[0]).Value);
    }
}
