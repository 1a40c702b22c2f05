/*
 * Keeps the license state in static memory: activated packages, released feature flags, trial
 * settings, a service-closed flag, two product lists and the ProxyData1/ProxyData2 pair. The
 * static constructor loads this state once from a registry binary value under the current user or
 * from a hidden file under the application-data folder, decrypting with
 * Authorizer.HDPrimaryVolumeSerialNo. Callers then change it through the add, remove and reset
 * methods and persist it with Save, either directly or by disposing the EditingContext returned by
 * BeginEdit. Save turns everything into one XML root, encrypts it and writes the same bytes to
 * both stores. Load rebuilds whichever store is missing from the other, and Clear wipes memory and
 * both stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;
using CytaVan.Editor.ServiceReference;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// ライセンス情報を保持したクラスです。
	/// </summary>
	internal static class LicenseSummary
	{
		#region Static fields

		/// <summary>
		/// The list is mutated in place by the add, remove and reset methods and replaced only by
		/// Clear; Packages returns this same instance, so a caller holding it sees later edits
		/// until Clear swaps in a new list.
		/// </summary>
		private static List<PackageUnit> packages;
		private static List<TrialSetting> subTrialSettings;
		/// <summary>
		/// Used both to turn the XML text into bytes before encryption and to turn decrypted bytes
		/// back into text, so Save and Load must keep using the same encoding or stored data will
		/// no longer parse.
		/// </summary>
		private static readonly Encoding encoding = Encoding.GetEncoding(51932);
		/// <summary>
		/// Relative to HKEY_CURRENT_USER; the value named by valueName holds the resource header
		/// bytes followed by the encrypted payload.
		/// </summary>
		public const string keyPath = @"Software\CytaVan";
		public const string valueName = "TM";
		/// <summary>
		/// Set once by the static constructor; it is the second store and holds the same encrypted
		/// payload as the registry value, with the byte order reversed.
		/// </summary>
		private static readonly string localPath;

		#endregion

		#region Properties

		/// <summary>
		/// アクティブなパッケージのコードを取得します。
		/// </summary>
		public static IEnumerable<PackageUnit> Packages
		{
			get { return packages; }
		}

		/// <summary>
		/// アクティブな機能の組み合わせを取得または設定します。
		/// </summary>
		internal static Feature Feature { get; private set; }

		/// <summary>
		/// トライアルのステータスを取得または設定します。
		/// </summary>
		public static TrialState TrialState { get; set; }

		/// <summary>
		/// トライアルのライセンスキーを取得または設定します。
		/// </summary>
		public static string TrialLicenseKey { get; set; }

		/// <summary>
		/// 個別製品のトライアル設定を取得します。
		/// </summary>
		public static IEnumerable<TrialSetting> SubTrialSettings
		{
			get { return subTrialSettings; }
		}

		/// <summary>
		/// サービスが終了したかどうか示す値を取得または設定します。
		/// </summary>
		public static bool ServiceClosed { get; set; }

		/// <summary>
		/// ライセンス情報が保存されているかどうかを示す値を取得します。
		/// </summary>
		public static bool IsPreserved { get; private set; }

		/// <summary>
		/// 強制的に無効状態にする製品の集合を取得します。
		/// </summary>
		public static List<Guid> ForcedInvalidProducts { get; private set; }

		/// <summary>
		/// 「Can Transmit」になっている製品の集合を取得します。
		/// </summary>
		public static List<Guid> TransmissiveProducts { get; private set; }

		internal static byte[] ProxyData1 { get; set; }
		internal static Guid? ProxyData2 { get; set; }

		internal static bool A
		{
			get
			{
				// True only when all three hold: there is no file at localPath, the registry value
				// is absent (GetValue returns null for a missing key or value), and
				// MainWindow.Owner in the runtime settings is null or whitespace.
				return	!File.Exists(localPath) &&
						Registry.GetValue(string.Format("{0}\\{1}", Registry.CurrentUser.Name, keyPath), valueName, null) == null &&
						string.IsNullOrWhiteSpace(ObjectHolder.RuntimeSettings.MainWindow.Owner);
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// <see cref="LicenseSummary"/>型の静的なインスタンスを初期化します。
		/// </summary>
		static LicenseSummary()
		{
			// Gives AppData\CytaVan\<assembly name> (x64)\<assembly GuidAttribute>\<product code>,
			// where the product code comes from ToByteArray as lowercase hex; that byte order
			// differs from the Guid's text form for the first three groups. The assembly must
			// carry a GuidAttribute, or indexing [0] throws and type initialization fails.
			localPath = string.Format("{0}\\CytaVan\\{1} (x64)\\{2}\\{3}",
												Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
												Assembly.GetExecutingAssembly().GetName().Name,
												(Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false)[0] as GuidAttribute).Value,
												BitConverter.ToString(Properties.Settings.Default.ProductCode.ToByteArray()).Replace("-", string.Empty).ToLower());

			// Load returns null when nothing is stored or when reading, decrypting or parsing
			// fails. In that case only the collections and the proxy pair get defaults; Feature
			// and TrialState keep their zero enum values and TrialLicenseKey stays null.
			XElement rootElement = Load();
			if (rootElement != null)
			{
				packages = rootElement.ElementOf("ActivatedPackages").Elements("Package").Select(item => new PackageUnit(item)).ToList();
				// These parses run outside Load's try block, so a document that decrypts but has
				// an unknown enum name or a bad Guid surfaces as a TypeInitializationException on
				// first use of the class.
				Feature = (Feature)Enum.Parse(typeof(Feature), rootElement.ElementOf("ReleasedFeatures").AttributeOf("Value"));
				TrialState = (TrialState)Enum.Parse(typeof(TrialState), rootElement.ElementOf("TrialSettings").AttributeOf("State"));
				TrialLicenseKey = rootElement.ElementOf("TrialSettings").AttributeOf("LicenseKey");
				subTrialSettings = rootElement.ElementOf("TrialSettings").Elements("Setting").Select(item => new TrialSetting(item)).ToList();
				// Anything other than text that parses as true, including an empty value, gives
				// false.
				ServiceClosed = bool.TryParse(rootElement.ElementOf("ServiceClosed").Value, out var value) && value;
				ForcedInvalidProducts = rootElement.ElementOf("ForcedInvalidProducts").Elements("PackageCode").Select(item => new Guid(item.Value)).ToList();
				TransmissiveProducts = rootElement.ElementOf("TransmissiveProducts").Elements("PackageCode").Select(item => new Guid(item.Value)).ToList();

				{
					// Element rather than ElementOf is used so that a missing StickySetting shows
					// up as null. When it is missing, ProxyData1 stays null, not an empty array.
					// The attribute name must match the one Save writes, letter for letter.
					var settingElement = rootElement.Element("StickySetting");
					if (settingElement != null)
					{
						LicenseSummary.ProxyData1 = Convert.FromBase64String(settingElement.ElementOf("Value").Value);
						LicenseSummary.ProxyData2 = new Guid(settingElement.AttributeOf("PackegeCode"));
					}
				}
			}
			else
			{
				packages = new List<PackageUnit>();
				subTrialSettings = new List<TrialSetting>();
				ForcedInvalidProducts = new List<Guid>();
				TransmissiveProducts = new List<Guid>();
				LicenseSummary.ProxyData1 = new byte[0];
				LicenseSummary.ProxyData2 = null;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// 編集するための <see cref="EditingContext"/> を開始します。
		/// </summary>
		public static EditingContext BeginEdit()
		{
			// EditingContext holds no state; its Dispose only calls Save, so the changes made
			// inside a using block on the result are persisted when the block ends.
			return new EditingContext();
		}

		/// <summary>
		/// <see cref="PackageUnit"/>型を作成します。
		/// </summary>
		/// <param name="packageCode">パッケージコードを表す <see cref="Guid"/> 型のインスタンス。</param>
		/// <param name="associatedPackageCode">関連するパッケージのコードを表す <see cref="Guid"/> 型のインスタンス</param>
		public static PackageUnit CreateUnit(Guid packageCode, Guid associatedPackageCode)
		{
			return new PackageUnit(packageCode, associatedPackageCode);
		}

		/// <summary>
		/// アクティブなパッケージのコードを追加します。
		/// </summary>
		/// <param name="values">追加する <see cref="Guid"/> 型の列挙子。</param>
		/// <remarks>既に存在しているパッケージの関連パッケージコードは解消されます。</remarks>
		public static void AddPackageCodes(IEnumerable<Guid> values)
		{
			// Each code becomes a unit with no associated code. Replacing at the same index keeps
			// the list order but drops any association, so [A(assoc B)] plus A gives [A]. A code
			// that is repeated in values simply replaces its own earlier entry.
			foreach (Guid value in values)
			{
				PackageUnit newUnit = new PackageUnit(value);
				// An index of -1 means no unit has this code, and the new unit is appended.
				int index = packages.IndexOf(item => item.PackageCode == value);
				if (index != -1)
				{
					packages.RemoveAt(index);
					packages.Insert(index, newUnit);
				}
				else
				{
					packages.Add(newUnit);
				}
			}
		}

		/// <summary>
		/// アクティブなパッケージのコードを追加します。
		/// </summary>
		/// <param name="values">追加する <see cref="Guid"/> 型の配列。</param>
		/// <remarks>既に存在しているパッケージの関連パッケージコードは解消されます。</remarks>
		public static void AddPackageCodes(params Guid[] values)
		{
			AddPackageCodes((IEnumerable<Guid>)values);
		}

		/// <summary>
		/// アクティブなパッケージ構成要素を追加します。
		/// </summary>
		/// <param name="values">追加する <see cref="PackageUnit"/> 型の列挙子。</param>
		public static void AddPackages(IEnumerable<PackageUnit> values)
		{
			// Works like AddPackageCodes, but it stores the caller's unit as given, so its
			// associated code is kept.
			foreach (PackageUnit value in values)
			{
				int index = packages.IndexOf(item => item.PackageCode == value.PackageCode);
				if (index != -1)
				{
					packages.RemoveAt(index);
					packages.Insert(index, value);
				}
				else
				{
					packages.Add(value);
				}
			}
		}

		/// <summary>
		/// アクティブなパッケージ構成要素を追加します。
		/// </summary>
		/// <param name="values">追加する <see cref="PackageUnit"/> 型の配列。</param>
		public static void AddPackages(params PackageUnit[] values)
		{
			AddPackages((IEnumerable<PackageUnit>)values);
		}

		/// <summary>
		/// アクティブな機能の組み合わせを追加します。
		/// </summary>
		/// <param name="value">追加する <see cref="Feature"/> 型の値。</param>
		internal static void AddFeature(Feature value)
		{
			// Bits are only ever OR'd in, never cleared; use ResetFeature to drop flags.
			Feature |= value;
		}

		/// <summary>
		/// アクティブなパッケージ構成要素を再設定します。
		/// </summary>
		/// <param name="values">再設定する <see cref="PackageUnit"/> 型の列挙子。</param>
		public static void ResetPackages(IEnumerable<PackageUnit> values)
		{
			// values is enumerated after the Clear, so a lazy query over Packages passed in here
			// would yield nothing.
			packages.Clear();
			packages.AddRange(values);
		}

		/// <summary>
		/// アクティブな機能の組み合わせを再設定します。
		/// </summary>
		/// <param name="value">再設定する <see cref="Feature"/> 型の値</param>
		public static void ResetFeature(Feature value)
		{
			Feature = value;
		}

		/// <summary>
		/// 指定したパッケージコードを非アクティブにします。
		/// </summary>
		/// <param name="packageCode">非アクティブにしたいパッケージコード。</param>
		/// <param name="forced">関連する全てのパッケージをも非アクティブにするかどうかを示す値。</param>
		public static bool RemovePackageCode(Guid packageCode, bool forced)
		{
			// Removal happens only when forced is set or when the package's associated code is not
			// itself an active package; it then cascades to every package associated with this
			// one. Example: [A, B(assoc A)]. Removing B without forced returns false because A is
			// present. Removing A succeeds, and B is removed too.
			var index = packages.IndexOf(packageCode, item => item.PackageCode);
			if (index != -1)
			{
				if (forced || !packages.Any(item => item.PackageCode == packages[index].AssociatedPackageCode))
				{
					packages.RemoveAt(index);
					// The ToArray snapshot is needed because removing from packages while
					// enumerating the Where query would throw; Remove matches items by PackageCode
					// through Equals.
					foreach (var item in packages.Where(item => item.AssociatedPackageCode == packageCode).ToArray())
					{
						packages.Remove(item);
					}
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// トライアル設定を追加します。
		/// </summary>
		/// <param name="packageCode">パッケージコードを表す <see cref="Guid"/> 型の値。</param>
		/// <param name="licenseKey">ライセンスキーを表す <see cref="Guid"/> 型の値。</param>
		/// <param name="state">トライアルのステータスを表す <see cref="TrialState"/> 型の値。</param>
		public static TrialSetting AddTrialSetting(Guid packageCode, Guid licenseKey, TrialState state)
		{
			// Duplicates are not checked, and the key is stored as the Guid's default string form.
			TrialSetting setting = new TrialSetting(packageCode, licenseKey.ToString(), state);
			subTrialSettings.Add(setting);
			return setting;
		}

		/// <summary>
		/// ライセンスの情報をリセットします。
		/// </summary>
		public static void Clear()
		{
			// New instances are created rather than cleared, so enumerables obtained earlier from
			// Packages or SubTrialSettings keep their old contents.
			packages = new List<PackageUnit>();
			Feature = Feature.Unknown;
			TrialState = TrialState.NotUse;
			TrialLicenseKey = null;
			subTrialSettings = new List<TrialSetting>();
			ServiceClosed = false;
			IsPreserved = false;
			ForcedInvalidProducts = new List<Guid>();
			TransmissiveProducts = new List<Guid>();
			ProxyData1 = new byte[0];
			ProxyData2 = null;

			// Only the registry value is deleted, not the key. The file is reset to Normal first
			// because SaveData2 marks it ReadOnly, which would make Delete fail. Every failure is
			// swallowed, and the in-memory state has already been reset by then.
			try
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath, true))
				{
					if (key != null)
					{
						key.DeleteValue(valueName, false);
					}
				}
				if (File.Exists(localPath))
				{
					File.SetAttributes(localPath, FileAttributes.Normal);
					File.Delete(localPath);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// ライセンスの情報を登録情報に保存します。
		/// </summary>
		public static void Save()
		{
			try
			{
				// Enum values are written by name so that Enum.Parse in the constructor can read
				// them back; a null TrialLicenseKey leaves out the attribute, because XElement
				// ignores null content.
				XElement rootElement = new XElement("root",
													new XElement("ActivatedPackages", Packages.Select(item => item.ToXElement())),
													new XElement("ReleasedFeatures", new XAttribute("Value", Feature)),
													new XElement("TrialSettings",
														new XAttribute("State", TrialState),
														TrialLicenseKey == null ? null : new XAttribute("LicenseKey", TrialLicenseKey),
														subTrialSettings.Select(item => item.ToXElement())),
													new XElement("ServiceClosed", ServiceClosed),
													new XElement("ForcedInvalidProducts", ForcedInvalidProducts.Select(item => new XElement("PackageCode", item))),
													new XElement("TransmissiveProducts", TransmissiveProducts.Select(item => new XElement("PackageCode", item))));
				// When ProxyData2 is set, ProxyData1 must be non-null; otherwise ToBase64String
				// throws, the catch logs the error and nothing is written.
				if (LicenseSummary.ProxyData2 != null)
				{
					rootElement.Add(new XElement("StickySetting",
						new XAttribute("PackegeCode", LicenseSummary.ProxyData2),
						new XElement("Value", Convert.ToBase64String(LicenseSummary.ProxyData1))));
				}

				// One encrypted byte array feeds both stores. SaveData1 prefixes the header and
				// SaveData2 reverses the bytes, and Load undoes exactly these two steps.
				byte[] encryptedData = encoding.GetBytes(rootElement.ToString(SaveOptions.DisableFormatting)).Encrypt(Authorizer.HDPrimaryVolumeSerialNo);
				// If the registry write throws, the file is not written and IsPreserved keeps its
				// previous value.
				SaveData1(encryptedData);
				SaveData2(encryptedData);

				IsPreserved = true;
			}
			catch (Exception ex)
			{
				Logger.WriteErrorLog(ex);
			}
		}

		/// <summary>
		/// 保存されているライセンス情報を読み込みます。
		/// </summary>
		private static XElement Load()
		{
			try
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
				{
					// The registry value takes priority. Its header is stripped by length alone,
					// without comparing the bytes, and the file is recreated from it when missing.
					if (key == null) return null;
					byte[] data = key.GetValue(valueName) as byte[];
					if (data != null)
					{
						data = data.Skip(Properties.Resources._header.Length).ToArray();
						if (!File.Exists(localPath))
						{
							SaveData2(data);
						}
					}
					else
					{
						// The file is used only when the registry value is absent; reversing
						// undoes SaveData2's order, and the registry copy is then rewritten from
						// it.
						if (!File.Exists(localPath)) return null;
						using (BinaryReader reader = new BinaryReader(File.Open(localPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
						{
							// The checked cast throws OverflowException for a file longer than
							// int.MaxValue bytes, and the catch below turns that into a null
							// result.
							data = reader.ReadBytes(checked((int)reader.BaseStream.Length)).Reverse().ToArray();
						}
						SaveData1(data);
					}

					// Set before decrypting and parsing; if either one throws, the catch resets it
					// to false.
					IsPreserved = true;
					return XElement.Parse(encoding.GetString(data.Decrypt(Authorizer.HDPrimaryVolumeSerialNo)));
				}
			}
			catch (Exception ex)
			{
				IsPreserved = false;
				Logger.WriteErrorLog(ex);
				return null;
			}
		}

		private static void SaveData1(byte[] data)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
			{
				// Load skips exactly Properties.Resources._header.Length bytes, so the prefix
				// written here must be that same resource.
				List<byte> savingBytes = ((byte[])Properties.Resources._header).ToList();
				savingBytes.AddRange(data);
				key.SetValue(valueName, savingBytes.ToArray(), RegistryValueKind.Binary);
			}
		}

		private static void SaveData2(byte[] data)
		{
			// The directory is created if needed and marked ReadOnly, Hidden and System on every
			// save.
			DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(localPath));
			info.Create();
			info.Attributes = FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory | FileAttributes.NotContentIndexed;

			// The attributes are reset first because FileMode.Create on a ReadOnly file throws
			// UnauthorizedAccessException.
			if (File.Exists(localPath))
			{
				File.SetAttributes(localPath, FileAttributes.Normal);
			}
			using (FileStream stream = File.Open(localPath, FileMode.Create, FileAccess.Write, FileShare.Read))
			{
				// The data is written in reverse order, and Load reverses it again when reading
				// the file.
				stream.Write(data.Reverse().ToArray(), 0, data.Length);
			}
			File.SetAttributes(localPath, FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System | FileAttributes.NotContentIndexed);
		}

		#endregion

		#region Nested classes

		/// <summary>
		/// アクティブなパッケージの構成要素を提供します。
		/// </summary>
		internal sealed class PackageUnit
		{
			/// <summary>
			/// パッケージコードの <see cref="Guid"/> 型のインスタンスを取得します。
			/// </summary>
			public Guid PackageCode { get; private set; }

			/// <summary>
			/// 関連するパッケージコードの <see cref="Guid"/> 型のインスタンスを取得または設定します。
			/// </summary>
			public Guid AssociatedPackageCode { get; private set; }

			/// <summary>
			/// <see cref="PackageUnit"/> 型の新しいインスタンスを作成します。
			/// </summary>
			/// <param name="packageCode">パッケージコードの値</param>
			/// <param name="associatedPackageCode">関連するパッケージコードの値</param>
			public PackageUnit(Guid packageCode, Guid? associatedPackageCode = null)
			{
				this.PackageCode = packageCode;
				// The default Guid stands for "no associated package" throughout this class.
				this.AssociatedPackageCode = associatedPackageCode ?? default(Guid);
			}

			/// <summary>
			/// <see cref="PackageUnit"/> 型の新しいインスタンスを作成します。
			/// </summary>
			/// <param name="source">データソースの <see cref="XElement"/> 型のインスタンス。</param>
			public PackageUnit(XElement source)
			{
				this.PackageCode = new Guid(source.AttributeOf("PackageCode"));
				string value = source.AttributeOf("AssociatedPackage");
				// A missing or empty attribute gives the default Guid, which means no association.
				this.AssociatedPackageCode = !string.IsNullOrEmpty(value) ? new Guid(value) : default(Guid);
			}

			/// <summary>
			/// インスタンスを <see cref="XElement"/> 型へ変換します。
			/// </summary>
			public XElement ToXElement()
			{
				XElement element;
				// The association is written only when it is set and differs from the unit's own
				// code, so a self-association comes back from Load as none.
				if ((this.AssociatedPackageCode != default(Guid)) && (this.AssociatedPackageCode != this.PackageCode))
				{
					element = new XElement("Package",
											new XAttribute("PackageCode", this.PackageCode),
											new XAttribute("AssociatedPackage", this.AssociatedPackageCode));
				}
				else
				{
					element = new XElement("Package",
											new XAttribute("PackageCode", this.PackageCode));
				}

				return element;
			}

			/// <summary>
			/// 指定したオブジェクトが <see cref="PackageUnit"/> 型のインスタンスの <see cref="PackageCode"/> と等しいかを判断します。
			/// </summary>
			/// <param name="other">比較の対象となるオブジェクト。</param>
			public override bool Equals(object other)
			{
				// Equality looks only at PackageCode, so List.Remove and similar calls treat units
				// with the same code but different associations as equal.
				return other is PackageUnit unit && this.PackageCode == unit.PackageCode;
			}

			/// <summary>
			/// このインスタンスのためのもっとも適したハッシュアルゴリズムによるハッシュ関数として使われる値を取得します。
			/// </summary>
			public override int GetHashCode()
			{
				return this.PackageCode.GetHashCode();
			}
		}


		/// <summary>
		/// アクティブなパッケージまたは機能の組み合わせの編集を管理します。
		/// </summary>
		internal sealed class EditingContext : IDisposable
		{
			/// <summary>
			/// <see cref="EditingContext"/> 型のインスタンスが使用しているすべてのリソースを解放します。
			/// </summary>
			public void Dispose()
			{
				Save();
			}
		}

		/// <summary>
		/// 個別製品のトライアル版の設定を提供します。
		/// </summary>
		internal sealed class TrialSetting
		{
			/// <summary>
			/// トライアル設定の対象となるパッケージコードを取得する <see cref="Guid"/> 型の値を取得します。
			/// </summary>
			public Guid PackageCode { get; private set; }

			/// <summary>
			/// ライセンスキーを取得または設定します。
			/// </summary>
			/// <remarks><see langword="null"/> に設定されている場合は利用を試まない設定となります。</remarks>
			public string LicenseKey { get; set; }

			/// <summary>
			/// トライアルのステータスを取得または設定します。
			/// </summary>
			public TrialState State { get; set; }

			/// <summary>
			/// <see cref="TrialSetting"/> 型の新しいインスタンスを作成します。
			/// </summary>
			/// <param name="packageCode">パッケージコードの値</param>
			/// <param name="licenseKey">ライセンスキーの値</param>
			/// <param name="state">トライアルのステータスの値</param>
			public TrialSetting(Guid packageCode, string licenseKey, TrialState state)
			{
				this.PackageCode = packageCode;
				this.LicenseKey = licenseKey;
				this.State = state;
			}

			/// <summary>
			/// <see cref="TrialSetting"/> 型の新しいインスタンスを作成します。
			/// </summary>
			/// <param name="source">データソースの <see cref="XElement"/> 型のインスタンス。</param>
			public TrialSetting(XElement source)
			{
				this.PackageCode = new Guid(source.AttributeOf("PackageCode"));
				this.LicenseKey = source.AttributeOf("LicenseKey");
				// An unknown or missing state falls back to NotUse instead of throwing, unlike the
				// top-level State parse in the static constructor.
				if (!Enum.TryParse<TrialState>(source.AttributeOf("State"), out var value)) value = TrialState.NotUse;
				this.State = value;
			}

			/// <summary>
			/// インスタンスを <see cref="XElement"/> 型へ変換します。
			/// </summary>
			public XElement ToXElement()
			{
				return new XElement("Setting",
					new XAttribute("PackageCode", this.PackageCode),
					new XAttribute("LicenseKey", this.LicenseKey),
					new XAttribute("State", this.State));
			}
		}

		#endregion
	}
}
