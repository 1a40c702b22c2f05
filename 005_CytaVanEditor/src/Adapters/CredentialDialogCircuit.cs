/*
 * Backs a dialog that asks for the user name and password a proxy server demands, along with a
 * RequiresDataSaving flag. One constructor fills in known credentials and the other records the
 * proxy address so Message can name it. The dialog edits the three properties, and SubmitCommand
 * is enabled only once they hold a usable name and password.
 */
using System;
using System.Security;
using System.Windows.Input;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// 資格情報入力ダイアログについてのサーキットです。
    /// </summary>
    public sealed class CredentialDialogCircuit : ViewModelBase
    {
        public string UserName
        {
            get { return this.userName; }
            set
            {
                if (this.userName != value)
                {
                    this.userName = value;

                    this.NotifyPropertyChanged("UserName");
                }
            }
        }
        public SecureString Password
        {
            get { return this.password; }
            set
            {
                if (this.password != value)
                {
                    this.password = value;

                    this.NotifyPropertyChanged("Password");
                }
            }
        }
        public bool RequiresDataSaving
        {
            get { return this.requiresDataSaving; }
            set
            {
                if (this.requiresDataSaving != value)
                {
                    this.requiresDataSaving = value;

                    this.NotifyPropertyChanged("RequiresDataSaving");
                }
            }
        }
        public string Message
        {
            get
            {
                // With the address from the Uri constructor, the text names that proxy and breaks
                // the line before the request; otherwise, as after the credentials constructor, a
                // general sentence is shown. Message is computed and never raises a change
                // notification.
                return this.hostLocation != null ? string.Format("プロキシサーバー {0} から\r\nユーザー名とパスワードが要求されています。", this.hostLocation) : "プロキシサーバーからユーザー名とパスワードが要求されています。";
            }
        }

        public CredentialDialogCircuit(string userName, SecureString password)
        {
            this.userName = userName;
            this.password = password;
        }
        /// <summary>
        /// Leaves the name and password null, so SubmitCommand stays disabled until the user types
        /// both.
        /// </summary>
        public CredentialDialogCircuit(Uri hostLocation)
        {
            this.hostLocation = hostLocation;
        }

        private string userName;
        private SecureString password;

        private bool requiresDataSaving = false;

        private Uri hostLocation;

        public ICommand SubmitCommand
        {
            // Run by the dialog's OK button through DialogResultBridge, which closes the dialog
            // with true; the caller then takes UserName, Password and RequiresDataSaving from this
            // circuit. It runs only when the name is not blank and the password is not empty.
            get { return this.submitCommand ?? (this.submitCommand = DelegateCommand.Create(() => { }, () => !string.IsNullOrWhiteSpace(this.UserName) && this.Password != null && this.Password.Length > 0)); }
        }
        private ICommand submitCommand;
    }
}
