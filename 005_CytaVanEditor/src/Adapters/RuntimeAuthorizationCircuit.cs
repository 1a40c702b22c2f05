/*
 * Feeds a product activation dialog: it lists what still needs activation, describes the products
 * already activated with their keys, collects a product key typed in four sections and submits it
 * to Authorizer. ActivationTarget and ActivatedProducts are rebuilt from LicenseSummary,
 * Authorizer.Licenses and the product library on every read. Submitting shows a wait cursor, calls
 * a method on the current scene, and then authorizes either at once or later through the
 * dispatcher. The cursor is cleared when this finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
    public sealed class RuntimeAuthorizationCircuit : ViewModelBase
    {
        private string headline;

        public IEnumerable<string> ActivationTarget
        {
            get
            {
                var @return = new List<string>();

                // An editor feature missing from the license summary's flags is listed as
                // something still to activate.
                if ((LicenseSummary.Feature & ServiceReference.Feature.Talking) == 0)
                    @return.Add(string.Format("{0} {1}", Properties.Resources.Fragment_CytaVan, Properties.Resources.Fragment_TalkEditor));

                if ((LicenseSummary.Feature & ServiceReference.Feature.Singing) == 0)
                    @return.Add(string.Format("{0} {1}", Properties.Resources.Fragment_CytaVan, Properties.Resources.Fragment_SongEditor));

                // A license is added when it is not activated and is neither a key product, a
                // packed license nor transmissive; these names are sorted and come after the
                // editor entries.
                @return.AddRange(Authorizer.Licenses.Where((license) => !license.ContainsKeyProduct && !license.IsActivated && !license.IsPackedLicense && !license.IsTransmissive).Select((license) => license.ProductName).OrderBy((item) => item));

                // NoTargets changes only as a side effect of reading ActivationTarget, so a
                // binding to NoTargets is current only after this list has been read.
                NoTargets = @return.Count == 0;

                NotifyPropertyChanged("NoTargets");

                return @return.ToArray();
            }
        }

        public IEnumerable ActivatedProducts
        {
            get
            {
                // Only activated licenses that are authorized or expiring soon, and that have no
                // AssociatedLicense of their own, are listed.
                return Authorizer.Licenses
                                 .Where((license) => license.IsActivated && (license.IsAuthorized || license.ExpiresSoon) && license.AssociatedLicense == null)
                                 .Select((license) =>
                                         {
                                             string productName       = null;
                                             // A vocalizer setting matches when its license is
                                             // this one, or when its license's AssociatedLicense
                                             // is this one.
                                             var    vocalizerSetting = ObjectHolder.ProductLibrary.OfType<VocalizerSetting>().FirstOrDefault((item) => item.License == license || (item.License != null && item.License.AssociatedLicense == license));

                                             // Names are chosen in this order: key products keep
                                             // their license name; one exact product name maps to
                                             // a fixed display name; otherwise the vocalizer's
                                             // name gets a package, talk or song voice suffix.
                                             // With no matching setting, the license name is used.
                                             if (license.ContainsKeyProduct)
                                                 productName = license.ProductName;
                                             else if (license.ProductName == "IA ソングボイス（英語）")
                                                 productName = "IA ENGLISH C " + Properties.Resources.Fragment_SongVoice;
                                             else
                                             {
                                                 if (vocalizerSetting != null)
                                                 {
                                                     if (license.IsPackedLicense)
                                                         productName = string.Format("{0} {1}", vocalizerSetting.Name, Properties.Resources.Fragment_VoicePackage);
                                                     else
                                                         productName = string.Format("{0} {1}", vocalizerSetting.Name, vocalizerSetting.Category == "Talk" ? Properties.Resources.Fragment_TalkVoice : Properties.Resources.Fragment_SongVoice);
                                                 }
                                                 else
                                                     productName = license.ProductName;
                                             }

                                             // Transmissive licenses show a fixed text in place of
                                             // a key; for the others, each semicolon in the key
                                             // starts a new line.
                                             return new
                                             {
                                                 ProductName = productName,
                                                 ProductKey = license.IsTransmissive ? Properties.Resources.AcceptedProductKeysDialog_Appendix_Transmissive : license.ProductKey.Replace(";", Environment.NewLine)
                                             };
                                         }).OrderBy((item) => item.ProductName)
                                         .ToArray();
            }
        }

        public bool NoTargets { get; private set; }

        /// <summary>
        /// Four slots, one for each typed section of the product key.
        /// </summary>
        private string[] sections = new string[4];

        public string[] Sections
        {
            get { return sections; }

            set
            {
                // The check is by reference: writing into an element of the array raises no
                // change, and only assigning a different array does.
                if (sections != value)
                {
                    sections = value;

                    NotifyPropertyChanged("Sections");
                }
            }
        }

        public string Headline
        {
            get { return headline; }

            set
            {
                if (headline != value)
                {
                    headline = value;

                    // ForcesHeadline depends on Headline, so both names are raised together.
                    NotifyPropertyChanged("Headline", "ForcesHeadline");
                }
            }
        }

        public bool ForcesHeadline
        {
            get { return !string.IsNullOrEmpty(Headline); }
        }

        public bool SubmitsSynchronously { get; set; }
        public bool ManualAuthentication { get; set; }

        private ICommand submitCommand;

        public ICommand SubmitCommand
        {
            get
            {
                // The command is enabled only when every section holds at least five characters;
                // for example, section lengths 5, 5, 5, 4 keep it disabled. On execution the
                // sections are joined with hyphens.
                return submitCommand ?? (submitCommand = DelegateCommand.Create<UIs.Boosters.DialogResultSetterContext>(
                                                             (context) =>
                                                             {
                                                                 System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                                                                 if (App.Current.MainWindowCircuit != null && App.Current.MainWindowCircuit.CurrentScene != null)
                                                                     App.Current.MainWindowCircuit.CurrentScene.起動後にインストールされた製品を認識するための儀式();

                                                                 // With SubmitsSynchronously set, the authorization
                                                                 // runs inside the command call. Otherwise it is
                                                                 // queued with BeginInvoke, so the command returns
                                                                 // first and the queued work runs later on the UI
                                                                 // thread. In both paths ManualAuthentication skips
                                                                 // the call to Authorizer, but the wait cursor is
                                                                 // still cleared.
                                                                 if (SubmitsSynchronously)
                                                                 {
                                                                     if (!ManualAuthentication)
                                                                         Authorizer.AuthorizeAtRuntime(string.Join("-", Sections), SubmitsSynchronously);

                                                                     System.Windows.Input.Mouse.OverrideCursor = null;
                                                                 }
                                                                 else
                                                                 {
                                                                     App.Current.Dispatcher.BeginInvoke((Action)(() =>
                                                                                                                 {
                                                                                                                     if (!ManualAuthentication)
                                                                                                                         Authorizer.AuthorizeAtRuntime(string.Join("-", Sections), false);

                                                                                                                     System.Windows.Input.Mouse.OverrideCursor = null;
                                                                                                                 }), null);
                                                                 }
                                                             }, () => Sections.All((item) => !string.IsNullOrEmpty(item) && item.Length >= 5)));
            }
        }
    }
}
