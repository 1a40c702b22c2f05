/*
 * Queries and revokes trial licences on a remote licensing service, both for the application as a
 * whole and for individual packages, and shows trial advertisements. Each request carries the
 * saved trial key, if there is one, along with the network adapter addresses, the primary volume
 * serial, the sound device ids and the client assembly version. The service's reply sets the state
 * kept in LicenseSummary, which is saved after each successful exchange. EvaluateTrialUse also
 * updates the main window's remaining-day count, and when not silent it shows notices and may
 * queue ShowAdvertisement at SystemIdle priority. ShowAdvertisement filters the entries of an XML
 * setting by publish tokens, date window and availability, then downloads each chosen image in the
 * background and shows it on the UI thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Xml.Linq;
using CytaVan.Editor.Adapters;
using CytaVan.Editor.Properties;
using CytaVan.Editor.ServiceReference;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;



namespace CytaVan.Editor.MissionAssistant
{
	public static partial class Authorizer
	{
		/// <summary>
		/// Maps the service's answer for the application trial onto the local TrialState, updates
		/// LicenseSummary and the main window, and returns the state. A server state outside the
		/// four handled cases returns NotUse with nothing but the expiry date changed. Every
		/// failure reaches the caller as an AuthorizationException, with the caught exception as
		/// its inner exception.
		/// </summary>
		private static CytaVan.Editor.MissionAssistant.TrialState EvaluateTrialUse(ProductLicense productLicense, string mailAddress, bool silently)
		{
			CytaVan.Editor.MissionAssistant.TrialState trialState;
			try
			{
				// This exception is thrown inside the try, so the catch below wraps it a second
				// time; callers find the no-network message in the inner exception.
				if (!NetworkInterface.GetIsNetworkAvailable())
				{
					throw new AuthorizationException(LicensingScheme.Authorization, CytaVan.Editor.Properties.Resources.Message_License_Warning_AppTrial_NoNetworkConnection);
				}
				else
				{
					TrialLicensingContext trialLicensingContext = new CytaVan.Editor.ServiceReference.TrialLicensingContext();
					TrialLicensingContext licenseKey = trialLicensingContext;
					byte[] byteArray;
					// With no saved key the request sends a null LicenseKey. A saved key must be
					// Guid text, or the Guid constructor throws into the catch.
					if (string.IsNullOrEmpty(LicenseSummary.TrialLicenseKey))
					{
						byteArray = null;
					}
					else
					{
						Guid guid = new Guid(LicenseSummary.TrialLicenseKey);
						byteArray = guid.ToByteArray();
					}
					licenseKey.LicenseKey = byteArray;
					trialLicensingContext.ProductLicenseKey = productLicense.LicenseKey;
					// A blank or whitespace mail address falls back to the LicenseHolderLink from
					// the runtime settings.
					trialLicensingContext.MailAddress = string.IsNullOrWhiteSpace(mailAddress) ? ObjectHolder.RuntimeSettings.Ambient.LicenseHolderLink : mailAddress;
					trialLicensingContext.NIPhysicalAddresses = GetNIAddresses().ToArray<string>();
					trialLicensingContext.HDSerialNumbers = new string[] { HDPrimaryVolumeSerialNo };
					trialLicensingContext.SoundDeviceIds = GetSoundDeviceIds().ToArray<string>();
					trialLicensingContext.ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
					// The reply replaces the request object, so every later read of
					// trialLicensingContext sees the server's values.
					trialLicensingContext = serviceClient.Value.QueryTrialLicense(trialLicensingContext);
					trialState = CytaVan.Editor.MissionAssistant.TrialState.NotUse;
					// The expiry date is copied for every state, including Expired and any
					// unhandled one.
					App.Current.MainWindowCircuit.TrialExpirationDate = trialLicensingContext.ExpirationDateTime;
					switch (trialLicensingContext.State)
					{
						case CytaVan.Editor.ServiceReference.TrialState.Registered:
						{
							// The key is stored in "D" form, the hyphenated Guid text that the
							// next call turns back into bytes.
							LicenseSummary.TrialLicenseKey = (new Guid(trialLicensingContext.LicenseKey)).ToString("D");
							LicenseSummary.TrialState = CytaVan.Editor.MissionAssistant.TrialState.InUse;
							// Remaining days are whole days from today's date, so an expiry seven
							// days ahead gives 7, and any time of day on the expiry is dropped by
							// TimeSpan.Days.
							App.Current.MainWindowCircuit.TrialDaysOfRemainder = new int?((trialLicensingContext.ExpirationDateTime - DateTime.Today).Days);
							productLicense.TrialDaysOfRemainder = App.Current.MainWindowCircuit.TrialDaysOfRemainder;
							CytaVan.Editor.Utilities.Logger.WriteLog(System.Diagnostics.TraceEventType.Information, string.Format("体験版 - 利用開始\r\n期間：{0:yyyy/MM/dd} ～ {1:yyyy/MM/dd}", trialLicensingContext.RegistrationDateTime, trialLicensingContext.ExpirationDateTime));
							CytaVan.Editor.Utilities.Notice.ShowInformation(string.Format(CytaVan.Editor.Properties.Resources.Message_License_AppTrial_StartTrial, trialLicensingContext.ExpirationDateTime.ToString("m", App.Current.Dispatcher.Thread.CurrentUICulture)), new object[0]);
							trialState = CytaVan.Editor.MissionAssistant.TrialState.InUse;
							break;
						}
						case CytaVan.Editor.ServiceReference.TrialState.Authorized:
						{
							LicenseSummary.TrialLicenseKey = (new Guid(trialLicensingContext.LicenseKey)).ToString("D");
							LicenseSummary.TrialState = CytaVan.Editor.MissionAssistant.TrialState.InUse;
							// flag is true when some licence is both a key product and activated.
							// In that case the window flag is set and, when not silent, the
							// partial-coverage dialog replaces the plain trial notice.
							bool flag = CytaVan.Editor.MissionAssistant.Authorizer.Licenses.Any<ProductLicense>((ProductLicense item) => {
								if (!item.ContainsKeyProduct)
								{
									return false;
								}
								else
								{
									return item.IsActivated;
								}
							});
							if (flag)
							{
								App.Current.MainWindowCircuit.体験期間中だけどタイトルは通常で = true;
							}
							App.Current.MainWindowCircuit.TrialDaysOfRemainder = new int?((trialLicensingContext.ExpirationDateTime - DateTime.Today).Days);
							productLicense.TrialDaysOfRemainder = App.Current.MainWindowCircuit.TrialDaysOfRemainder;
							CytaVan.Editor.Utilities.Logger.WriteLog(System.Diagnostics.TraceEventType.Information, string.Format("体験版 - 認証完了\r\n期間：{0:yyyy/MM/dd} ～ {1:yyyy/MM/dd}", trialLicensingContext.RegistrationDateTime, trialLicensingContext.ExpirationDateTime));
							// silently only suppresses the UI here; state, remaining days and the
							// log entry are updated either way.
							if (!silently)
							{
								if (flag)
								{
									List<string> strs = new List<string>();
									List<string> strs1 = new List<string>();
									// Each Feature bit puts its editor into the covered list
									// (strs) or the uncovered list (strs1).
									if ((LicenseSummary.Feature & Feature.Talking) != 0)
									{
										strs.Add(string.Format("{0} {1}", CytaVan.Editor.Properties.Resources.Fragment_CytaVan, CytaVan.Editor.Properties.Resources.Fragment_TalkEditor));
									}
									else
									{
										strs1.Add(string.Format("{0} {1}", CytaVan.Editor.Properties.Resources.Fragment_CytaVan, CytaVan.Editor.Properties.Resources.Fragment_TalkEditor));
									}
									if ((LicenseSummary.Feature & Feature.Singing) != 0)
									{
										strs.Add(string.Format("{0} {1}", CytaVan.Editor.Properties.Resources.Fragment_CytaVan, CytaVan.Editor.Properties.Resources.Fragment_SongEditor));
									}
									else
									{
										strs1.Add(string.Format("{0} {1}", CytaVan.Editor.Properties.Resources.Fragment_CytaVan, CytaVan.Editor.Properties.Resources.Fragment_SongEditor));
									}
									// Every package in LicenseSummary.Packages must match exactly
									// one licence, because Single throws on none or several and
									// that ends in the catch. Packages whose licence is not a key
									// product are added as covered.
									strs.AddRange(from a in
                                        from p in LicenseSummary.Packages
                                        select new { package = p, license = CytaVan.Editor.MissionAssistant.Authorizer.Licenses.Single<ProductLicense>((ProductLicense item) => item.PackageCode == p.PackageCode) }
									where !a.license.ContainsKeyProduct
									select a.license.ProductName);
									// Of the four fixed package codes, those absent from
									// LicenseSummary.Packages are listed as uncovered by their
									// product name, and each also needs exactly one matching
									// licence.
									strs1.AddRange(from code in new Guid[] { new Guid("01B54A3E-CB58-4418-A435-2BAC87450350"), new Guid("4CF13E09-F8D5-4D1D-BB00-EA277498A8BB"), new Guid("326E56C5-E004-4DCE-BF33-1F088FC0020A"), new Guid("8A5E4622-8DBE-4F92-81F4-76EEDF996526") }.Except<Guid>(
										from item in LicenseSummary.Packages
										select item.PackageCode)
									select CytaVan.Editor.MissionAssistant.Authorizer.Licenses.Single<ProductLicense>((ProductLicense license) => license.PackageCode == code).ProductName);
									(new 一部機能認証済みでの体験版通知Dialog()
									{
										Owner = DialogOwner,
										DataContext = new { node = string.Format(CytaVan.Editor.Properties.Resources.Message_License_Information_ProductTrial_Part_ValidityPeriod, trialLicensingContext.ExpirationDateTime.ToString("m", App.Current.Dispatcher.Thread.CurrentUICulture)), validList = strs, invalidList = strs1 }
									}).ShowDialog();
								}
								else
								{
									// The expiry is formatted with the "m" month-day pattern in
									// the UI thread's culture before it goes into the message.
									CytaVan.Editor.Utilities.Notice.ShowInformation(CytaVan.Editor.Properties.Resources.Message_License_AppTrial_BootAsTrial, new object[] { trialLicensingContext.ExpirationDateTime.ToString("m", App.Current.Dispatcher.Thread.CurrentUICulture) });
									if (!string.IsNullOrEmpty(trialLicensingContext.AdvertisementSetting))
									{
										// The advertisement is queued at SystemIdle, so it runs
										// only after the dispatcher has no higher-priority work.
										// The lambda reads AdvertisementSetting from the server's
										// reply when it runs.
										Dispatcher current = App.Current.Dispatcher;
										DispatcherPriority dispatcherPriority = DispatcherPriority.SystemIdle;
										Action showAdvertisement = () => ShowAdvertisement(trialLicensingContext.AdvertisementSetting);
										current.BeginInvoke(dispatcherPriority, showAdvertisement);
									}
								}
							}
							trialState = CytaVan.Editor.MissionAssistant.TrialState.InUse;
							break;
						}
						case CytaVan.Editor.ServiceReference.TrialState.Expired:
						{
							// An expired trial clears the remaining days to null but leaves the
							// saved trial key in place.
							LicenseSummary.TrialState = CytaVan.Editor.MissionAssistant.TrialState.Expired;
							App.Current.MainWindowCircuit.TrialDaysOfRemainder = new int?();
							productLicense.TrialDaysOfRemainder = App.Current.MainWindowCircuit.TrialDaysOfRemainder;
							CytaVan.Editor.Utilities.Logger.WriteLog(System.Diagnostics.TraceEventType.Information, string.Format("体験版 - 期間満了\r\n期間：{0:yyyy/MM/dd} ～ {1:yyyy/MM/dd}", trialLicensingContext.RegistrationDateTime, trialLicensingContext.ExpirationDateTime));
							trialState = CytaVan.Editor.MissionAssistant.TrialState.Expired;
							break;
						}
						case CytaVan.Editor.ServiceReference.TrialState.CarriedOver:
						{
							// CarriedOver is stored exactly like Expired; only the log text
							// differs.
							LicenseSummary.TrialState = CytaVan.Editor.MissionAssistant.TrialState.Expired;
							App.Current.MainWindowCircuit.TrialDaysOfRemainder = new int?();
							productLicense.TrialDaysOfRemainder = App.Current.MainWindowCircuit.TrialDaysOfRemainder;
							CytaVan.Editor.Utilities.Logger.WriteLog(System.Diagnostics.TraceEventType.Information, string.Format("体験版 - 期間満了\r\n期間：{0:yyyy/MM/dd} ～ {1:yyyy/MM/dd}\r\n\r\n※基幹製品アクティベーション済みにつき、継続利用", trialLicensingContext.RegistrationDateTime, trialLicensingContext.ExpirationDateTime));
							trialState = CytaVan.Editor.MissionAssistant.TrialState.Expired;
							break;
						}
					}
					// Reached only after the service call has succeeded, so a failure anywhere
					// above leaves the saved summary untouched.
					LicenseSummary.Save();
					return trialState;
				}
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				throw new AuthorizationException(LicensingScheme.Authorization, "体験版評価失敗", exception);
			}
		}

		/// <summary>
		/// Asks the service to disable the application trial for this machine, then marks it
		/// Expired locally and clears the remaining days. Unlike EvaluateTrialUse it sends no mail
		/// address or product key and does not check the network first. Errors are only logged, so
		/// a failed call changes no local state.
		/// </summary>
		private static void DisableTrialUse()
		{
			try
			{
				TrialLicensingContext trialLicensingContext = new CytaVan.Editor.ServiceReference.TrialLicensingContext();
				trialLicensingContext.LicenseKey = (!string.IsNullOrEmpty(LicenseSummary.TrialLicenseKey) ? (new Guid(LicenseSummary.TrialLicenseKey)).ToByteArray() : null);
				trialLicensingContext.NIPhysicalAddresses = GetNIAddresses().ToArray<string>();
				trialLicensingContext.HDSerialNumbers = new string[] { HDPrimaryVolumeSerialNo };
				trialLicensingContext.SoundDeviceIds = GetSoundDeviceIds().ToArray<string>();
				trialLicensingContext.ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
				serviceClient.Value.DisableTrialLicense(trialLicensingContext);
				LicenseSummary.TrialState = CytaVan.Editor.MissionAssistant.TrialState.Expired;
				LicenseSummary.Save();
				App.Current.MainWindowCircuit.TrialDaysOfRemainder = new int?();
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				CytaVan.Editor.Utilities.Logger.WriteErrorLog(exception);
			}
		}
		/// <summary>
		/// Evaluates trials for several packages in one request. Returns an empty sequence for no
		/// codes, and null when offline or on any failure, after a warning. Otherwise it returns
		/// one state per item, in the order the server returns them. Duplicate codes are removed
		/// before the request is built.
		/// </summary>
		public static IEnumerable<CytaVan.Editor.MissionAssistant.TrialState> EvaluateTrialUseOfProducts(IEnumerable<Guid> packageCodes, bool delayedNotice = false)
		{
			// With delayedNotice (startup) a warning waits until authorisation has finished, like the
			// other notices in actionsAfterAuthorization.
			Action<string> warn = message => {
				// Only slot 1 of actionsAfterAuthorization is written, so a later delayed warning
				// replaces an earlier one.
				if (delayedNotice) actionsAfterAuthorization[1] = () => Notice.ShowWarning(message);
				else Notice.ShowWarning(message);
			};
			try
			{
				Guid[] codes = packageCodes.Distinct().ToArray();
				if (!codes.Any())
				{
					return Enumerable.Empty<CytaVan.Editor.MissionAssistant.TrialState>();
				}
				if (!NetworkInterface.GetIsNetworkAvailable())
				{
					warn(Resources.Message_License_Warning_ProductTrial_NoNetworkConnection);
					return null;
				}
				// A package tried before sends its trial key, so that the server goes on with that
				// trial instead of starting another.
				var context = new TrialLicensingContextEx
				{
					LicensingItems = codes.Select(code => new TrialLicensingItem
					{
						PackageCode = code,
						LicenseKey = LicenseSummary.SubTrialSettings.SingleOrDefault(setting => setting.PackageCode == code)?.LicenseKey is string key && !string.IsNullOrEmpty(key) ? new Guid(key).ToByteArray() : null,
					}).ToArray(),
					NIPhysicalAddresses = GetNIAddresses().ToArray<string>(),
					HDSerialNumbers = new string[] { HDPrimaryVolumeSerialNo },
					SoundDeviceIds = GetSoundDeviceIds().ToArray<string>(),
					ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
				};
				// The reply replaces the request, so the loop below walks the server's items and
				// not the codes that were sent.
				context = serviceClient.Value.QueryTrialLicenseEx(context);
				var states = new List<CytaVan.Editor.MissionAssistant.TrialState>();
				foreach (TrialLicensingItem item in context.LicensingItems)
				{
					// The server's states map as in EvaluateTrialUse: registered or authorised is in
					// use, expired or carried over is expired, anything else is not in use.
					CytaVan.Editor.MissionAssistant.TrialState state;
					switch (item.State)
					{
						case CytaVan.Editor.ServiceReference.TrialState.Registered:
						case CytaVan.Editor.ServiceReference.TrialState.Authorized:
							state = CytaVan.Editor.MissionAssistant.TrialState.InUse;
							break;
						case CytaVan.Editor.ServiceReference.TrialState.Expired:
						case CytaVan.Editor.ServiceReference.TrialState.CarriedOver:
							state = CytaVan.Editor.MissionAssistant.TrialState.Expired;
							break;
						default:
							state = CytaVan.Editor.MissionAssistant.TrialState.NotUse;
							break;
					}
					// An existing setting always takes the new state, but its key is replaced only
					// when the server sent one. A new setting is added only for a state other than
					// NotUse that comes with a key.
					LicenseSummary.TrialSetting setting = LicenseSummary.SubTrialSettings.SingleOrDefault(among => among.PackageCode == item.PackageCode);
					if (setting != null)
					{
						setting.State = state;
						if (!item.LicenseKey.IsNullOrEmpty()) setting.LicenseKey = new Guid(item.LicenseKey).ToString("D");
					}
					else if (state != CytaVan.Editor.MissionAssistant.TrialState.NotUse && !item.LicenseKey.IsNullOrEmpty())
					{
						LicenseSummary.AddTrialSetting(item.PackageCode, new Guid(item.LicenseKey), state);
					}
					// A product activated by its own key keeps its licence; the trial only decides
					// for the others.
					ProductLicense license = Licenses.SingleOrDefault(among => among.PackageCode == item.PackageCode);
					// Licences that are already activated keep their own state, and a package with
					// no licence entry only updates its trial setting.
					if (license != null && !license.IsActivated)
					{
						license.IsAuthorized = state == CytaVan.Editor.MissionAssistant.TrialState.InUse;
						// Days are counted as in EvaluateTrialUse; any state other than InUse
						// clears them to null.
						license.TrialDaysOfRemainder = state == CytaVan.Editor.MissionAssistant.TrialState.InUse ? (item.ExpirationDateTime - DateTime.Today).Days : (int?)null;
					}
					Logger.WriteLog(System.Diagnostics.TraceEventType.Information, string.Format("製品体験版 - {0} {1}\r\n期限：{2:yyyy/MM/dd}", item.PackageCode, item.State, item.ExpirationDateTime));
					states.Add(state);
				}
				// Saved once after all items are processed; an exception partway through skips the
				// save and returns null.
				LicenseSummary.Save();
				return states;
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception);
				warn(Resources.Message_License_Error_ProductTrial_Authorization);
				return null;
			}
		}

		/// <summary>
		/// Disables the trials of the given packages that have a stored sub-trial setting and marks
		/// those settings Expired. When no code has a setting, no request is sent. Errors are
		/// logged and swallowed.
		/// </summary>
		private static void DisableTrialUseOfProducts(IEnumerable<Guid> packageCodes)
		{
			try
			{
								// For each code, SingleOrDefault yields its setting, or null when
								// none exists; SelectNotDefault receives that value.
								LicenseSummary.TrialSetting[] array = packageCodes.SelectNotDefault<Guid, LicenseSummary.TrialSetting>((Guid item) => LicenseSummary.SubTrialSettings.SingleOrDefault((LicenseSummary.TrialSetting setting) => setting.PackageCode == item)).ToArray<LicenseSummary.TrialSetting>();
				if (!array.Any<LicenseSummary.TrialSetting>())
				{
					return;
				}
				
				var context = new TrialLicensingContextEx
				{
					LicensingItems = array.Select(delegate(LicenseSummary.TrialSetting item)
					{
						// Each setting's key must be Guid text, or the whole call fails into the
						// catch and no state changes.
						return new TrialLicensingItem
						{
							LicenseKey = new Guid(item.LicenseKey).ToByteArray(),
							PackageCode = item.PackageCode
						};
					}).ToArray<TrialLicensingItem>(),
					NIPhysicalAddresses = GetNIAddresses().ToArray<string>(),
					HDSerialNumbers = new string[]
					{
						Authorizer.HDPrimaryVolumeSerialNo
					},
					SoundDeviceIds = GetSoundDeviceIds().ToArray<string>(),
					ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString()
				};
				serviceClient.Value.DisableTrialLicenseEx(context);
				// The settings are marked Expired and saved only after the service call returns
				// without throwing.
				array.ForEach<LicenseSummary.TrialSetting>((LicenseSummary.TrialSetting item) => item.State = TrialState.Expired);
				LicenseSummary.Save();
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception);
			}
		}

		/// <summary>
		/// Expects XML with Setting child elements, each giving Resource, Link, StartDate, EndDate,
		/// Available, PublishOn and IssueNo attributes. Shows one AdvertisementBoard per entry that
		/// passes every filter, or a built-in image when no entry passes.
		/// </summary>
		private static void ShowAdvertisement(string advertisementSetting)
		{
			try
			{
				XElement xElement = XElement.Parse(advertisementSetting);
				string str = xElement.AttributeOf("Available");
				bool flag;
				// A missing or empty root Available lets the entries through. Any other value must
				// parse as true, so "false" or unparsable text shows nothing at all.
				if (!string.IsNullOrEmpty(str) && (!bool.TryParse(str, out flag) || !flag))
				{
					return;
				}
				List<Tuple<string, string>> previousResource = new List<Tuple<string, string>>();
				foreach (XElement xElement1 in xElement.Elements("Setting"))
				{
					string str1 = xElement1.AttributeOf("PublishOn");
					if (!string.IsNullOrEmpty(str1))
					{
						// PublishOn is split on commas and semicolons and each token is trimmed.
						// The entry is kept only if some token is in the fixed list, and an entry
						// without PublishOn always passes this check.
						if (!new string[] { "7.0", "v7", "CS7" }.Intersect<string>(
							from token in str1.Split(new char[] { ',', ';' })
							select token.Trim()).Any<string>())
						{
							continue;
						}
					}
					string str2 = xElement1.AttributeOf("IssueNo");
					DateTime now = DateTime.Now;
					// Both bounds are inclusive and compare exact times by default. A date-only
					// StartDate or EndDate switches its check to whole days, so an end given as a
					// day alone still matches at any hour of that day.
					Predicate<DateTime> predicate1 = (DateTime a) => a <= now;
					Predicate<DateTime> predicate = (DateTime a) => a >= now;
					if (!DateTime.TryParseExact(xElement1.AttributeOf("StartDate"), "yyyy/M/d H:m:s", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime))
					{
						if (DateTime.TryParseExact(xElement1.AttributeOf("StartDate"), "yyyy/M/d", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime))
						{
							predicate1 = (DateTime a) => a.Date <= now.Date;
						}
						else
						{
							// A missing or unparsable StartDate becomes MinValue and removes the
							// lower bound; EndDate likewise becomes MaxValue below.
							dateTime = DateTime.MinValue;
						}
					}
					if (!DateTime.TryParseExact(xElement1.AttributeOf("EndDate"), "yyyy/M/d H:m:s", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateTime2))
					{
						if (DateTime.TryParseExact(xElement1.AttributeOf("EndDate"), "yyyy/M/d", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime2))
						{
							predicate = (DateTime a) => a.Date >= now.Date;
						}
						else
						{
							dateTime2 = DateTime.MaxValue;
						}
					}
					// On an entry, a missing or unparsable Available counts as true, unlike the
					// root attribute.
					if (!bool.TryParse(xElement1.AttributeOf("Available"), out flag))
					{
						flag = true;
					}
					string str3 = xElement1.AttributeOf("Resource");
					string str4 = xElement1.AttributeOf("Link");
					// An entry needs a non-blank Resource; Link may be empty.
					if (!string.IsNullOrWhiteSpace(str3) && flag && predicate1(dateTime) && predicate(dateTime2))
					{
						previousResource.Add(Tuple.Create<string, string>(str3, str4));
					}
				}
				if (!previousResource.Any<Tuple<string, string>>())
				{
					// With no matching entry, the built-in trial image is shown with a fixed link.
					// OnLoad caching and Freeze make the bitmap fully loaded and read-only before
					// it is bound.
					BitmapImage bitmapImage = new BitmapImage();
					bitmapImage.BeginInit();
					bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
					bitmapImage.UriSource = new Uri("pack://application:,,,/Resources/ad_default_trial.jpg");
					bitmapImage.EndInit();
					bitmapImage.Freeze();
					(new AdvertisementBoard()
					{
						WindowStartupLocation = WindowStartupLocation.CenterScreen,
						ShowInTaskbar = true,
						Cursor = Cursors.Hand,
						DataContext = new { image = bitmapImage, webToUrl = "http://shop.vector.co.jp/service/catalogue/cytavan/", command = Authorizer.webToCommand.Value }
					}).Show();
				}
				else
				{
					// Each selected entry starts its own download and opens its own board, so
					// several boards can appear.
					using (IEnumerator<Tuple<string, string>> enumerator = previousResource.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							Tuple<string, string> current = enumerator.Current;
							var resourcePath = current.Item1;
							var webToUrl = current.Item2;
							// Runs on the thread pool. resourcePath and webToUrl are declared
							// inside the loop, so each closure captures its own entry's values.
							Task.Factory.StartNew(() => {
								List<byte> bytes = new List<byte>();
								using (Stream stream = Authorizer.serviceClient.Value.DownloadResource(resourcePath))
								{
									using (BinaryReader binaryReader = new BinaryReader(stream))
									{
										// Reads chunks of the binding's MaxBufferSize and stops at
										// the first shorter read, an empty one included. The cast
										// throws if the endpoint binding is not a
										// BasicHttpBinding, and that failure surfaces through
										// task.Exception.
										int maxBufferSize = ((BasicHttpBinding)Authorizer.serviceClient.Value.Endpoint.Binding).MaxBufferSize;
										byte[] numArray = null;
										do
										{
											numArray = binaryReader.ReadBytes(maxBufferSize);
											bytes.AddRange(numArray);
										}
										while (numArray.Length >= maxBufferSize);
									}
								}
								BitmapImage bitmapImage1 = new BitmapImage();
								bitmapImage1.BeginInit();
								bitmapImage1.CacheOption = BitmapCacheOption.OnLoad;
								bitmapImage1.StreamSource = new MemoryStream(bytes.ToArray());
								bitmapImage1.EndInit();
								// The bitmap is created on a worker thread; freezing it lets the
								// UI thread use it in the continuation.
								bitmapImage1.Freeze();
								return bitmapImage1;
							}).ContinueWith((Task<BitmapImage> task) => {
								// The continuation runs on the synchronization context captured
								// when the loop ran, which is the UI thread when this is
								// dispatched as above. A failed download is logged and opens no
								// board, and an entry without a Link gets the arrow cursor.
								if (task.Exception == null)
								{
									(new AdvertisementBoard()
									{
										WindowStartupLocation = WindowStartupLocation.CenterScreen,
										ShowInTaskbar = true,
										Cursor = (string.IsNullOrWhiteSpace(webToUrl) ? Cursors.Arrow : Cursors.Hand),
										DataContext = new { image = task.Result, webToUrl = webToUrl, command = Authorizer.webToCommand.Value }
									}).Show();
									return;
								}
								else
								{
									Logger.WriteErrorLog(task.Exception);
									return;
								}
							}, TaskScheduler.FromCurrentSynchronizationContext());
						}
					}
				}
			}
			catch (Exception exception)
			{
				// Parse errors, such as malformed XML, are logged and no board is shown. Download
				// failures are handled in each continuation, not here.
				Logger.WriteErrorLog(exception);
			}
		}

		public static IEnumerable<string> ReceivedNewsNumbers
		{
			get;
			private set;
		}
	}
}
