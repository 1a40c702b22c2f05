/*
 * Runs one-time trial prompts for particular vocal sources, and formats license and product
 * information for messages and checks. The two tester-query methods share the wasQueriedAlready
 * flag and set it in a finally block, so only the first call of either one in a run can reach a
 * dialog. Each of them gets the current date in Tokyo Standard Time from serviceClient and stops
 * after a fixed cutoff. It then asks for a product key or trial choice, and hands the outcome to
 * AuthorizeAtRuntime or EvaluateTrialUseOfProducts. The remaining members read the Licenses
 * collection and ObjectHolder.ProductLibrary to build guide text, test key prefixes for features,
 * and turn a key prefix into a sales name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using CytaVan.Editor.Adapters;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant
{
    public static partial class Authorizer
    {
        /// <summary>
        /// okayオフライン認証を返却するのを止めた今この対応は不要となったが、過渡期のバイナリを使うと関係してくるのでメソッドごと消してはいけない。ゲリラ配布新本体の公開から二ヶ月後位に消却すればセーフ。1.3系に残しておいて裏でだけ実行する仕組みを作るのが安全策か。
        /// 
        /// 2015-05-31 この方式を復活。
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        private static bool 問おうあなたがONEのテスターか(bool allowsActivation)
        {
            // Whichever of the two tester queries runs first sets this shared flag, so any later
            // call to either method returns false at once.
            if (wasQueriedAlready) return false;
            try
            {
                // The date comes from serviceClient for the Tokyo Standard Time zone, so the
                // cutoff below is judged in that zone and not by the machine's local clock.
                var nowDateIn0900 = serviceClient.Value.CurrentDateTimeOf(TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time"));
                if (nowDateIn0900.Date <= new DateTime(2015, 5, 31).Date)
                {
                    // Where is lazy, so each later Any, All and Select on oneSources re-reads
                    // VocalSources. The prompt is offered only when at least one source has this
                    // name and every one of them is triable.
                    var oneSources = ObjectHolder.ProductLibrary.VocalSources.Where((item) => item.Name == "ONE");
                    if (oneSources.Any() && oneSources.All((item) => item.IsTriable))
                    {
                        // Each source is mapped to the license whose PackageCode equals its
                        // ProductCode. SingleOrDefault throws if two licenses share that code, and
                        // the finally block still sets the flag.
                        var oneLicenseCatalog = oneSources.SelectNotDefault((item) => Licenses.SingleOrDefault((license) => license.PackageCode == item.ProductCode)).ToArray();
                        if (oneLicenseCatalog.Any())
                        {
                            // The prompt continues only if at least one of these licenses is
                            // neither authorized nor listed in LicenseSummary.SubTrialSettings.
                            // With two licenses, one authorized and one unlisted, the flow goes
                            // on.
                            if (!oneLicenseCatalog.All((license) => license.IsAuthorized || ((LicenseSummary.SubTrialSettings).Any((item) => item.PackageCode == license.PackageCode))))
                            {
                                // When allowsActivation is true the user sees the key dialog. When
                                // it is false, only a yes/no question about starting the trial is
                                // shown.
                                if (allowsActivation)
                                {
                                    // The product is found by comparing its code, as a string,
                                    // with a fixed code while ignoring case. Its ProductName
                                    // becomes the dialog title data.
                                    var oneProduct = ObjectHolder.ProductLibrary.SingleOrDefault((item) => string.Compare(item.ProductCode.ToString(), "F975B5E7-7FA5-4252-809B-F91F970EF13E", ignoreCase: true) == 0);
                                    // CanTrial lets the dialog offer a trial choice besides key
                                    // entry. The mail address is prefilled from the runtime
                                    // settings.
                                    var circuit = new AuthorizationCircuit()
                                    {
                                        ProductName = oneProduct.ProductName,
                                        RequiresMailAddress = false,
                                        MailAddress = ObjectHolder.RuntimeSettings.Ambient.LicenseHolderLink,
                                        CanTrial = true
                                    };
                                    var dialog = new ProductKeyDialogForONE()
                                    {
                                        Owner = DialogOwner,
                                        DataContext = circuit
                                    };
                                    // A cancelled or closed dialog yields null or false, so the
                                    // method falls through to return false.
                                    if (dialog.ShowDialog().GetValueOrDefault())
                                    {
                                        if (circuit.TrialUse)
                                        {
                                            // This is true only if at least one evaluated package
                                            // ends up InUse. A null result from the evaluation
                                            // counts as false; its warning is shown at once
                                            // (delayedNotice: false).
                                            return EvaluateTrialUseOfProducts(oneSources.Select((item) => item.ProductCode), delayedNotice: false)?.Any((state) => state == TrialState.InUse) ?? false;
                                        }
                                        else
                                        {
                                            // The key is rebuilt by joining the entered sections
                                            // with hyphens; sections "AB", "CD" and "EF" give
                                            // "AB-CD-EF". The method then returns true without
                                            // checking the result of the authorization.
                                            AuthorizeAtRuntime(string.Join("-", circuit.Sections), synchronizesAll: false);
                                            return true;
                                        }
                                    }
                                }
                                else // 未利用状態の場合
                                {
                                    // The product label and deadline text are passed to the
                                    // resource message as its extra arguments. Only a Yes answer
                                    // starts the trial evaluation.
                                    if (Notice.ShowQuestion(Properties.Resources.Message_License_ProductTrial_FoundNewTriableProduct, "ONEソング＆トーク", "5/31") == MessageBoxResult.Yes)
                                    {
                                        return EvaluateTrialUseOfProducts(oneSources.Select((item) => item.ProductCode), delayedNotice: false)?.Any((state) => state == TrialState.InUse) ?? false;
                                    }
                                }
                            }
                        }
                    }
                }
                return false;
            }
            finally
            {
                wasQueriedAlready = true;
            }
        }
        /// <summary>
        /// 2017/3/24 IA2.6.10 公開
        /// 公開初日はオキュパチオ無しになるのでそれと合わせて、問おうあなたが(ONE)と同じ方式で実行
        /// </summary>
        private static bool 問おうあなたがIAのテスターか(bool allowsActivation)
        {
            // This reads and sets the same flag as the other tester query, so at most one of the
            // two prompts can appear per run.
            if (wasQueriedAlready) return false;
            try
            {
                var nowDateIn0900 = serviceClient.Value.CurrentDateTimeOf(TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time"));
                // This cutoff is separate from the one in the other tester query and is compared
                // in the same time zone.
                if (nowDateIn0900.Date <= new DateTime(2017, 2, 28).Date)
                {
                    var sources = ObjectHolder.ProductLibrary.VocalSources.Where((item) => item.Name == "IA");
                    if (sources.Any() && sources.All((item) => item.IsTriable))
                    {
                        var licenseCatalog = sources.SelectNotDefault((item) => Licenses.SingleOrDefault((license) => license.PackageCode == item.ProductCode)).ToArray();
                        if (licenseCatalog.Any())
                        {
                            // The dialog flow below is the same as in the other tester query; only
                            // the source name, product code and message arguments differ.
                            if (!licenseCatalog.All((license) => license.IsAuthorized || ((LicenseSummary.SubTrialSettings).Any((item) => item.PackageCode == license.PackageCode))))
                            {
                                if (allowsActivation)
                                {
                                    var product = ObjectHolder.ProductLibrary.SingleOrDefault((item) => string.Compare(item.ProductCode.ToString(), "23A461D2-2967-4E12-8FDE-FFD67409DD4E", ignoreCase: true) == 0);
                                    var circuit = new AuthorizationCircuit()
                                    {
                                        ProductName = product.ProductName,
                                        RequiresMailAddress = false,
                                        MailAddress = ObjectHolder.RuntimeSettings.Ambient.LicenseHolderLink,
                                        CanTrial = true
                                    };
                                    // The dialog class is the same one the other tester query
                                    // uses; this method supplies its own circuit as the
                                    // DataContext.
                                    var dialog = new ProductKeyDialogForONE()
                                    {
                                        Owner = DialogOwner,
                                        DataContext = circuit
                                    };
                                    if (dialog.ShowDialog().GetValueOrDefault())
                                    {
                                        if (circuit.TrialUse)
                                        {
                                            // The method returns true only if the evaluation
                                            // reports at least one package as InUse. A null result
                                            // gives false.
                                            return EvaluateTrialUseOfProducts(sources.Select((item) => item.ProductCode), delayedNotice: false)?.Any((state) => state == TrialState.InUse) ?? false;
                                        }
                                        else
                                        {
                                            // The entered sections are joined with hyphens into
                                            // one key, and the method then reports success without
                                            // checking the result.
                                            AuthorizeAtRuntime(string.Join("-", circuit.Sections), synchronizesAll: false);
                                            return true;
                                        }
                                    }
                                }
                                else // 未利用状態の場合
                                {
                                    if (Notice.ShowQuestion(Properties.Resources.Message_License_ProductTrial_FoundNewTriableProduct, "IAトークボイス", "2/28") == MessageBoxResult.Yes)
                                    {
                                        return EvaluateTrialUseOfProducts(sources.Select((item) => item.ProductCode), delayedNotice: false)?.Any((state) => state == TrialState.InUse) ?? false;
                                    }
                                }
                            }
                        }
                    }
                }
                return false;
            }
            finally
            {
                wasQueriedAlready = true;
            }
        }

        /// <summary>
        /// Registers, under the given index, an action to run after authorization that lists the
        /// licenses for sources A, B and C that are not activated.
        /// </summary>
        private static void 本体体験版評価時に公式音源使用不可状態を遅延通知(int index)
        {
            // The body runs only when the registered action is invoked, so the licenses and the
            // library are read at that later time and not at registration.
            actionsAfterAuthorization.Add(index, () =>
            {
                // The Id filter is a fixed set of three ids, and only the matching sources'
                // product codes are kept for the license filter.
                var targetCodes = ObjectHolder.ProductLibrary.VocalSources.Where((item) => new[] { "A", "B", "C" }.Contains(item.Id)).Select((item) => item.ProductCode);
                // This query is lazy and is enumerated again by HasSources and by any binding on
                // Sources. webToCommand.Value and the purchase URL are read once for each license
                // projected.
                var models =
                    Licenses
                    .Where((item) => targetCodes.Contains(item.PackageCode) && !item.IsActivated)
                    .Select((item) => new { ProductName = item.ProductName, PackageCode = item.PackageCode, WebToCommand = webToCommand.Value, PurchaseSiteURL = Properties.Settings.Default.PurchaseSiteURL });

                // The dialog is shown modally even when HasSources is false, so the bound view
                // decides what to show in the empty case.
                new UIs.音源の体験版通知Dialog()
                {
                    Owner = DialogOwner,
                    DataContext = new { IsMainBodyTrial = false, Sources = models, HasSources = models.Any() }
                }.ShowDialog();
            });
        }
        public static string LicensesStatesGuide
        {
            get
            {
                // The header line lists the four bracketed marks used below: usable, unusable,
                // unregistered and trial.
                var guide = new System.Text.StringBuilder("■ライセンスの状態（可：利用可能　否：利用不可　未：未登録　試：体験版）\r\n");
                // Licenses are listed in ascending order by ProductName, one line each, with
                // optional key-role lines beneath.
                foreach (var license in Licenses.OrderBy((item) => item.ProductName))
                {
                    if (license.IsActivated)
                    {
                        // An authorized license whose TrialDaysOfRemainder is 0 or more also gets
                        // a note that its trial period is still running.
                        if (license.IsAuthorized)
                            guide.AppendFormat("【可】 {0}{1}\r\n", license.ProductName, license.TrialDaysOfRemainder >= 0 ? "　※体験期間継続中" : string.Empty);
                        else
                            guide.AppendFormat("【否】 {0}\r\n", license.ProductName);
                        // Key roles are listed only for licenses that hold a key product. The key
                        // string is split on ';' only, unlike IsAvailableFeature, which also
                        // splits on ','.
                        if (license.ContainsKeyProduct)
                        {
                            foreach (var key in license.ProductKey.Split(';'))
                            {
                                string keyRole = null;
                                // Roles are chosen by the first matching prefix in this chain. A
                                // key whose prefix matches none of them leaves keyRole null and
                                // prints nothing.
                                if (key.StartsWith("CS"))
                                    keyRole = "パッケージ版";
                                else if (key.StartsWith("TK"))
                                    keyRole = "TalkEditor Key";
                                else if (key.StartsWith("SK"))
                                    keyRole = "SongEditor Key";
                                else if (key.StartsWith("FK"))
                                    keyRole = "Talk/SongEditor Key";

                                else if (key.StartsWith("TA"))
                                    keyRole = "さとうささらトークスターター";
                                else if (key.StartsWith("TB"))
                                    keyRole = "すずきつづみトークスターター";
                                else if (key.StartsWith("TC"))
                                    keyRole = "タカハシトークスターター";
                                else if (key.StartsWith("SA"))
                                    keyRole = "さとうささらソングスターター";
                                else if (key.StartsWith("FA"))
                                    keyRole = "さとうささらソング＆トークスターター";
                                if (!string.IsNullOrEmpty(keyRole))
                                    guide.AppendFormat("     → {0}\r\n", keyRole);
                            }
                        }
                    }
                    else
                    {
                        // A license that is not activated is marked as trial when
                        // TrialDaysOfRemainder is 0 or more, and as unregistered otherwise. For
                        // example, a value of 0 gives the trial mark and -1 gives the unregistered
                        // mark.
                        guide.AppendFormat("【{1}】 {0}\r\n", license.ProductName, license.TrialDaysOfRemainder >= 0 ? "試" : "未");
                    }
                }
                return guide.ToString();
            }
        }
        /// <summary>
        /// Searches an exception and its InnerException chain for the first WebException. An
        /// InvalidOperationException wrapping a WebException returns the inner one, while a null or
        /// a chain without one returns null.
        /// </summary>
        public static System.Net.WebException FindWebException(Exception ex)
        {
            return ex as System.Net.WebException ?? (ex?.InnerException != null ? FindWebException(ex.InnerException) : null);
        }
        /// <summary>
        /// Only the first license that holds a key product is consulted. If there is none, or it is
        /// not activated, every feature is unavailable.
        /// </summary>
        internal static bool IsAvailableFeature(ServiceReference.Feature value)
        {
            var license = Licenses.FirstOrDefault((item) => item.ContainsKeyProduct);
            if (license == null || !license.IsActivated) return false;
            switch (value)
            {
                case ServiceReference.Feature.Talking:
                    // Keys are split on both ';' and ',' and each piece is checked against the
                    // prefixes passed to StartsWithIn. One match makes the feature available.
                    return license.ProductKey.Split(';', ',').Any((key) => key.StartsWithIn("CS", "TA", "FA", "TB", "TC", "TK", "FK"));
                case ServiceReference.Feature.Singing:
                    return license.ProductKey.Split(';', ',').Any((key) => key.StartsWithIn("CS", "SA", "FA", "SK", "FK"));
                case ServiceReference.Feature.Full:
                    // The Full prefix list is exactly the union of the Talking and Singing lists.
                    return license.ProductKey.Split(';', ',').Any((key) => key.StartsWithIn("CS", "TA", "SA", "FA", "TB", "TC", "TK", "SK", "FK"));
                // Any Feature value not handled above counts as unavailable.
                default:
                    return false;
            }
        }
        /// <summary>
        /// Maps a product key's two-letter prefix to a display name for sales messages, and returns
        /// an empty string for any unknown prefix.
        /// </summary>
        private static string GetProductNameForSales(string productKey)
        {
            try
            {
                // A null key or one shorter than two characters throws here. The catch below logs
                // the error and returns an empty string.
                var key = productKey.Substring(0, 2);
                switch (key)
                {
                    case "TK":
                    case "SK":
                    case "FK":
                    case "TA":
                    case "SA":
                    case "FA":
                    case "TB":
                    case "TC":
                    case "CS":
                        // Every editor-key prefix in this group maps to the same fixed suite name,
                        // whatever the key holds after the prefix.
                        return "CytaVan Creative Studio";
                    case "AT":
                        // The vocal-source prefixes build "<source name> <fragment>" from a
                        // library lookup. If a lookup returns null, reading Name throws and the
                        // catch returns an empty string.
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetTalkVocalSource("A").Name, Properties.Resources.Fragment_TalkVoice);
                    case "AS":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetTalkVocalSource("A").Name, Properties.Resources.Fragment_SongVoice);
                    case "AP":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetTalkVocalSource("A").Name, Properties.Resources.Fragment_SongAndTalkVoice);
                    case "BT":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetTalkVocalSource("B").Name, Properties.Resources.Fragment_TalkVoice);
                    case "CT":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetTalkVocalSource("C").Name, Properties.Resources.Fragment_TalkVoice);
                    case "OT":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetTalkVocalSource("ONE").Name, Properties.Resources.Fragment_TalkVoice);
                    case "OS":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetSongVocalSource("ONE").Name, Properties.Resources.Fragment_SongVoice);
                    case "OP":
                        // This prefix uses the talk source's name with the voice-package fragment
                        // rather than a talk or song fragment.
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetTalkVocalSource("ONE").Name, Properties.Resources.Fragment_VoicePackage);
                    case "X0":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetSongVocalSource("XSV-JPF-W").Name, Properties.Resources.Fragment_SongVoice);
                    case "X1":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetSongVocalSource("XSV-JPM-P").Name, Properties.Resources.Fragment_SongVoice);
                    case "X2":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetSongVocalSource("XSV-JPF-E").Name, Properties.Resources.Fragment_SongVoice);
                    case "X3":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetSongVocalSource("XSV-JPM-E").Name, Properties.Resources.Fragment_SongVoice);
                    case "X4":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetSongVocalSource("XSV-JPF-P").Name, Properties.Resources.Fragment_SongVoice);
                    case "X5":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetSongVocalSource("XSV-JPM-W").Name, Properties.Resources.Fragment_SongVoice);
                    case "X6":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetSongVocalSource("XSV-EN-Female").Name, Properties.Resources.Fragment_SongVoice);
                    case "X7":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetSongVocalSource("XSV-EN-Male").Name, Properties.Resources.Fragment_SongVoice);
                    case "LT":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetTalkVocalSource("CTV-ZHF-VCP1").Name, Properties.Resources.Fragment_TalkVoice);

                    case "IT":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetTalkVocalSource("CTV-JPF-FP2").Name, Properties.Resources.Fragment_TalkVoice);
                    case "IS":
                        // This prefix uses a literal source name instead of a library lookup.
                        return string.Format("{0} {1}", "IA ENGLISH C", Properties.Resources.Fragment_SongVoice);
                    case "EF":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetTalkVocalSource("CTV-ENF-R1").Name, Properties.Resources.Fragment_TalkVoice);
                    case "EM":
                        return string.Format("{0} {1}", ObjectHolder.ProductLibrary.GetTalkVocalSource("CTV-ENM-R1").Name, Properties.Resources.Fragment_TalkVoice);
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "ライセンス認証時に製品名を参照するところ");
                return string.Empty;
            }
        }
        private static string ライセンス移行不可状態通知用DateTimeToString(DateTime dateTime)
        {
            // The culture is read from the UI dispatcher thread, so the text follows the UI
            // language even when this runs on another thread.
            var cultureInfo = App.Current.Dispatcher.Thread.CurrentUICulture;
            // Joins the culture's month-day pattern ("m") and short-time pattern ("t") with a
            // space, and leaves out the year and the seconds.
            return string.Format("{0} {1}", dateTime.ToString("m", cultureInfo), dateTime.ToString("t", cultureInfo));
        }
    }
}
