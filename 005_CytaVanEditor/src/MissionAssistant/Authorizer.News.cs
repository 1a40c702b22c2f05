/*
 * Reads an XML news setting, keeps the Setting entries that target this build, are available, fall
 * inside their date window and are not yet marked as seen, and shows one of them per call in
 * rotation. Selection runs synchronously and updates ObjectHolder.RuntimeSettings.Ambient
 * (KnownNewsNumbers, NextNewsNumber) and ReceivedNewsNumbers. The chosen image is downloaded on a
 * background task, and the window is built in a continuation on the caller's synchronization
 * context, so the method must be called from a thread that has one. Exceptions are logged rather
 * than rethrown.
 */
using CytaVan.Editor.ServiceReference;
using CytaVan.Editor.Utilities;
using CytaVan.Editor.UIs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Input;
using CytaVan.Editor.MissionAssistant;
using System.Windows.Media.Imaging;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Windows;

namespace CytaVan.Editor.MissionAssistant
{
    public static partial class Authorizer
    {
        static void ShowNews(string newsSetting)
        {
            try
            {
                var news = XElement.Parse(newsSetting);
                {
                    var available = news.AttributeOf("Available");
                    // An unset root Available lets processing go on; an unparsable or false value
                    // stops before any state is changed.
                    if (!string.IsNullOrEmpty(available) && (!bool.TryParse(available, out var isAvailable) || !isAvailable)) return;
                }

                var usableNewsNumbers = new List<dynamic>();
                foreach (var setting in news.Elements("Setting"))
                {
                    {
                        var publishOn = setting.AttributeOf("PublishOn");
                        // PublishOn holds tokens split on comma or semicolon and trimmed; the
                        // entry is kept if any token is one of the three tags (for example "v6;
                        // CS7" passes), and an empty PublishOn matches every build.
                        if (!string.IsNullOrEmpty(publishOn) && !publishOn.Split(',', ';').Select(token => token.Trim()).Intersect(new[] { "7.0", "v7", "CS7" }).Any())
                            continue;
                    }

                    var version = setting.AttributeOf("IssueNo");
                    var now = DateTime.Now;
                    // These default predicates compare exact timestamps; a date-only StartDate or
                    // EndDate swaps in a day comparison, so a date-only end stays valid through
                    // that whole day.
                    Predicate<DateTime> isAfterStartDate = (DateTime at) => at <= now;
                    Predicate<DateTime> isBeforeEndDate = (DateTime at) => at >= now;
                    DateTime startDate;
                    if (!DateTime.TryParseExact(setting.AttributeOf("StartDate"), "yyyy/M/d H:m:s", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out startDate))
                    {
                        if (DateTime.TryParseExact(setting.AttributeOf("StartDate"), "yyyy/M/d", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out startDate))
                            isAfterStartDate = (DateTime at) => at.Date <= now.Date;
                        else
                            startDate = DateTime.MinValue;
                    }

                    DateTime endDate;
                    if (!DateTime.TryParseExact(setting.AttributeOf("EndDate"), "yyyy/M/d H:m:s", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out endDate))
                    {
                        if (DateTime.TryParseExact(setting.AttributeOf("EndDate"), "yyyy/M/d", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out endDate))
                            isBeforeEndDate = (DateTime at) => at.Date >= now.Date;
                        else
                            endDate = DateTime.MaxValue;
                    }

                    // A missing or unparsable Available on an entry counts as true.
                    if (!bool.TryParse(setting.AttributeOf("Available"), out var isAvailable))
                        isAvailable = true;

                    var resource = setting.AttributeOf("Resource");
                    var link = setting.AttributeOf("Link");
                    if (!string.IsNullOrWhiteSpace(resource) && isAvailable && isAfterStartDate(startDate) && isBeforeEndDate(endDate) && !ObjectHolder.RuntimeSettings.Ambient.KnownNewsNumbers.Contains(version))
                    {
                        usableNewsNumbers.Add(new { version, resourcePath = resource, webToUrl = link });
                    }

                    // Runs whatever Available and Resource say, so a number outside its window is
                    // dropped from the known list and is shown again if an entry with it later
                    // comes into its window.
                    if (!(isAfterStartDate(startDate) && isBeforeEndDate(endDate)))
                    {
                        ObjectHolder.RuntimeSettings.Ambient.KnownNewsNumbers.RemoveAll(item => item == version);
                    }
                }

                // Set even when nothing is usable, in which case it is an empty array.
                ReceivedNewsNumbers = usableNewsNumbers.Select(item => item.version as string).ToArray();

                if (!usableNewsNumbers.Any()) return;

                // Rotation, with usable A, B, C: a stored B shows B and stores C; a stored C shows
                // C and stores A; a stored number not in the list shows C and stores A.
                var target = usableNewsNumbers.FirstOrDefault(item => item.version == ObjectHolder.RuntimeSettings.Ambient.NextNewsNumber);
                if (target == null)
                {
                    target = usableNewsNumbers.Last();
                }
                int index = usableNewsNumbers.IndexOf(target);

                ObjectHolder.RuntimeSettings.Ambient.NextNewsNumber = usableNewsNumbers.Count < 2 ? target.version : usableNewsNumbers[(index + 1) % usableNewsNumbers.Count].version;

                Task.Factory.StartNew<BitmapImage>(() =>
                {
                    var result = new List<byte>();
                    // Reads in chunks of the binding's MaxBufferSize until a read comes back
                    // short; with a buffer of 65536 and 150000 bytes, reads return 65536, 65536,
                    // then 18928 and the loop ends.
                    using (var stream = serviceClient.Value.DownloadResource(target.resourcePath))
                    using (var reader = new BinaryReader(stream))
                    {
                        var maxBufferSize = (serviceClient.Value.Endpoint.Binding as BasicHttpBinding).MaxBufferSize;
                        byte[] buffer = null;
                        do
                        {
                            buffer = reader.ReadBytes((int)maxBufferSize);
                            result.AddRange(buffer);

                        } while (buffer.Length >= maxBufferSize);
                    }
                    var bi = new BitmapImage();
                    bi.BeginInit();
                    // OnLoad decodes all bytes in EndInit, and Freeze lets the bitmap made on this
                    // worker thread be used by the window on the UI thread.
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    bi.StreamSource = new MemoryStream(result.ToArray());
                    bi.EndInit();
                    bi.Freeze();
                    return bi;
                }).ContinueWith((task) =>
                {
                    if (task.Exception == null)
                    {
                        // Declared before assignment so the Close command's lambda can capture the
                        // window.
                        Editor.UIs.AdvertisementBoard2 ad = null;
                        ad = new UIs.AdvertisementBoard2()
                        {
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            ShowInTaskbar = true,
                            CursorOnImage = !string.IsNullOrWhiteSpace(target.webToUrl) ? Cursors.Hand : Cursors.Arrow,

                            DataContext = new
                            {
                                Image = task.Result,
                                LinkTo = target.webToUrl,
                                NewsRequest = webToCommand.Value,
                                Close = DelegateCommand.Create(() =>
                                {
                                    // Only when the window reports GotItEnough is the number
                                    // recorded as known, which excludes it from later calls while
                                    // its window lasts.
                                    if (ad.GotItEnough)
                                    {
                                        ObjectHolder.RuntimeSettings.Ambient.KnownNewsNumbers.Add(target.version);
                                    }
                                })
                            }
                        };
                        ad.Show();
                    }
                    else
                    {
                        // Download or image decoding failures end up here and no window is shown.
                        Logger.WriteErrorLog(task.Exception);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception e)
            {
                Logger.WriteErrorLog(e);
            }
        }
    }
}
