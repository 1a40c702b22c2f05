/*
 * Options passed to host startup; the callers here set only NoWait.
 */
namespace CytaVan.Talk.RemoteService
{
    public class BootOption
    {
        public string CommandLine { get; set; }
        public bool NoWait { get; set; }
    }
}
