/*
 * Builds the rows of a dialog that lists the license keys already accepted. Each row is an
 * anonymous object holding a display name and the key text, and the rows are sorted by name. The
 * list is built again on every read of Products.
 */
using System;
using System.Collections;
using System.Linq;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// ライセンスキー一覧ダイアログについてのサーキットです。
    /// </summary>
    public sealed class LicenseListDialogCircuit : ViewModelBase
    {
        /// <summary>
        /// 認可済みのライセンスのコレクションを取得します。
        /// </summary>
        public IEnumerable Products
        {
            get
            {
                return
                    Authorizer.Licenses.
                    Where
                    (
                        license => license.IsActivated && (license.IsAuthorized || license.ExpiresSoon) && license.AssociatedLicense == null
                    ).
                    Select
                    (
                        license =>
                        {
                            string productName = null;

                            if (license.ContainsKeyProduct)
                            {
                                productName = license.ProductName;
                            }
                            else if (license.ProductName == "IA ソングボイス（英語）")
                            {
                                productName = "IA ENGLISH C "; // 末尾に半角空白 1 字が必要。
                            }
                            else
                            {
                                // Without a key product, the name comes from the voice whose
                                // license is this one, or whose license points to it as its
                                // associated license. Packed licenses get the voice-package
                                // suffix, and others get the talk or song suffix by the setting's
                                // category. With no match, the license's own product name is used.
                                var setting = ObjectHolder.ProductLibrary.OfType<VocalizerSetting>().FirstOrDefault(item => item.License == license || item.License != null && item.License.AssociatedLicense == license);

                                if (setting != null)
                                {
                                    if (license.IsPackedLicense)
                                    {
                                        productName = string.Format("{0} {1}", setting.Name, Resources.Fragment_VoicePackage);
                                    }
                                    else
                                    {
                                        productName = string.Format("{0} {1}", setting.Name, setting.Category == "Talk" ? Resources.Fragment_TalkVoice : Resources.Fragment_SongVoice);
                                    }
                                }
                                else
                                {
                                    productName = license.ProductName;
                                }
                            }
                            return new
                            {
                                ProductName = productName,
                                ProductKey = license.IsTransmissive ? Resources.AcceptedProductKeysDialog_Appendix_Transmissive : license.ProductKey.Replace(";", Environment.NewLine),
                            };
                        }
                    ).
                    OrderBy(item => item.ProductName).
                    ToArray()
                ;
            }
        }
    }
}
