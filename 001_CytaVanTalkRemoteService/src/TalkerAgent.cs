/*
 * Base for talker objects that keeps a cast name and a remote talker reference and reconnects
 * lazily. Core checks the host id on every access, and a change of Cast fetches a new talker and
 * records the host id at that moment.
 */
using System.ComponentModel;
using CytaVan.Talk.RemoteService.InterdomainDatagram;

namespace CytaVan.Talk.RemoteService
{
    public abstract class TalkerAgent
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ITalker Core
        {
            get
            {
                string hostId = ServiceProvider.Instance.GetHostId(true);
                if (hostId != null)
                {
                    // Refetches when the host id differs from the recorded one, or when the silent
                    // talker is still held while a non-blank cast is set; otherwise the cached
                    // core is reused.
                    if (hostId != currentHostId || (object.ReferenceEquals(core, ServiceProvider.Silentness) && !string.IsNullOrWhiteSpace(this.Cast)))
                    {
                        //仮ホストに接続していた状態から復旧した場合は再接続を行います
                        core = ServiceProvider.Instance.GetTalker(this.Cast);
                        currentHostId = hostId;
                    }
                }
                else
                {
                    //未接続
                    DisconnectionNotice.Notify();
                    // While disconnected, every access shows the throttled notice and falls back
                    // to the silent talker; the recorded host id is left unchanged.
                    core = ServiceProvider.Silentness;
                }
                return core;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal InterdomainDatagram.TalkerComponentCollection ComponentsCore
        {
            get
            {
                // Goes through Core, so component access runs the host check too.
                return Core.Components;
            }
        }

        // Starts empty, so a talker created without a cast gets the same empty cast as one whose
        // cast is cleared.
        private string cast = string.Empty;
        public string Cast
        {
            get
            {
                return cast;
            }
            set
            {
                if (cast != value)
                {
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        core = ServiceProvider.Silentness;
                        cast = string.Empty;
                    }
                    else
                    {
                        core = ServiceProvider.Instance.GetTalker(value);
                        // If the provider returns the silent talker, the cast is stored as empty,
                        // so Cast reads back empty for a refused cast.
                        cast = object.ReferenceEquals(core, ServiceProvider.Silentness) ? string.Empty : value;
                    }
                    // Recording the host id here stops the next Core access from fetching the same
                    // talker again.
                    currentHostId = ServiceProvider.Instance.GetHostId(false);
                }
            }
        }

        public static string[] AvailableCasts
        {
            get
            {
                return ServiceProvider.Instance.AvailableCasts;
            }
        }

        private string currentHostId;

        /// <summary>
        /// Field initializers run before the constructor body, so core and cast are already set
        /// when the constructor assigns Cast.
        /// </summary>
        private ITalker core = ServiceProvider.Silentness;

        protected TalkerAgent(string cast)
        {
            this.Cast = cast;
        }
    }
}
