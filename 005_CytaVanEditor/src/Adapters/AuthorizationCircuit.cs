using System.Linq;
using System.Windows.Input;

using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs.Boosters;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// State of the product key dialogs at startup (ProductKeyDialogEx, ProductKeyDialogForONE): the
    /// four key sections or the choice of trial use, and the licence holder's mail address. The
    /// caller reads them once the dialog returned true.
    /// </summary>
    public sealed class AuthorizationCircuit : ViewModelBase
    {
        private string mailAddress;
        private bool trialUse;
        private string[] sections = new string[4];

        public string ProductName { get; set; }

        /// <summary>
        /// Whether the dialog may offer trial use instead of a key.
        /// </summary>
        public bool CanTrial { get; set; }

        /// <summary>
        /// The trial state found before the dialog opened.
        /// </summary>
        public TrialState CurrentTrialState { get; set; }

        public bool RequiresMailAddress { get; set; } = true;

        public string MailAddress
        {
            get { return mailAddress; }
            set
            {
                if (mailAddress != value)
                {
                    mailAddress = value;
                    NotifyPropertyChanged("MailAddress");
                }
            }
        }

        public bool TrialUse
        {
            get { return trialUse; }
            set
            {
                if (trialUse != value)
                {
                    trialUse = value;
                    NotifyPropertyChanged("TrialUse");
                }
            }
        }

        /// <summary>
        /// Four key sections, joined with hyphens by the caller.
        /// </summary>
        public string[] Sections
        {
            get { return sections; }
            set
            {
                if (sections != value)
                {
                    sections = value;
                    NotifyPropertyChanged("Sections");
                }
            }
        }

        private ICommand submitCommand;

        /// <summary>
        /// Closes the dialog with true (through DialogResultBridge) once a mail address is given
        /// where one is required, and either trial use is chosen where it is offered or every key
        /// section holds five characters.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                return submitCommand ?? (submitCommand = DelegateCommand.Create<DialogResultSetterContext>(
                    context => { },
                    () => (!RequiresMailAddress || !string.IsNullOrWhiteSpace(MailAddress))
                          && (TrialUse ? CanTrial : Sections.All(item => item != null && item.Length == 5))));
            }
        }
    }
}
