/*
 * Packs the app's settings files into one hash-checked archive and imports such an archive in two
 * stages. Export deflates each chosen file into an in-memory body: a four-byte version, then
 * records of kind, padding size, payload size, payload and zero padding. The MD5 of that body is
 * written ahead of it. AnalyzeArchive walks those headers to list payload offsets, and
 * DeclareToImportSettings uses the offsets to unpack records into a timestamped temp folder
 * together with a control file of kind/method pairs, optionally restarting through a launcher.
 * ApplyImportedSettings later backs up the live files, copies or merges the newest unpacked set,
 * and restores the backup on failure.
 */
using CytaVan.Editor.Data;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

namespace CytaVan.Editor.MissionAssistant
{
    public static class AppSettingArchiveHelper
    {
        /// <summary>
        /// アーカイブファイルのフォーマット情報（データに合わせて変更を加えたら、数字を上げる）
        /// </summary>
        private static readonly uint fileVersion = MakeVersionValue("1.0.0.0");

        /// <summary>
        /// アプリ動的生成フォルダのパス
        /// </summary>
        private static readonly string appFolder = $"{Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)}\\CytaVan\\{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name} (x64)";

        /// <summary>
        /// インポート用アーカイブファイルを展開するフォルダのパス
        /// </summary>
        private static readonly string importCacheRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CytaVan\\ImportedSettings");

        /// <summary>
        /// ランチャーファイルのパス
        /// </summary>
        private static readonly string launcherPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "CytaVan\\Launcher\\__launch_CCS__.exe");

        /// <summary>
        /// アーカイブ内ファイル⇔格納物のコードの MAP
        /// </summary>
        private static readonly Dictionary<SettingDataKind, string> fileNameMap = new Dictionary<SettingDataKind, string>()
        {
            { SettingDataKind.RuntimeSettings, "RuntimeSettings.xml" },
            { SettingDataKind.Personality, "Personality.xml" },
            { SettingDataKind.PhraseClips, "PhraseClips.xml" },
            { SettingDataKind.TalkDictionary, "TalkDictionary3.dic" },
            { SettingDataKind.TalkDictionary_ZHCN, "TalkDictionary_ZH-CN.dic" }
        };

        /// <summary>
        /// インポート依頼の予約メモ用ファイルの名称
        /// </summary>
        private const string instructionName = "__instruction__";

        /// <summary>
        /// 指定した内部格納データに対応する元ファイルのパスを得る
        /// </summary>
        /// <param name="kind">調査したい内部格納データのコード</param>
        /// <returns>元ファイルのパス</returns>
        public static string GetPathOf(SettingDataKind kind)
        {
            // Throws KeyNotFoundException for a kind absent from fileNameMap; the file at the
            // returned path need not exist.
            return System.IO.Path.Combine(appFolder, fileNameMap[kind]);
        }

        /// <summary>
        /// アーカイブファイルの中身を調査する
        /// </summary>
        /// <param name="targetPath">調査対象ファイルのパス</param>
        /// <returns>
        /// チャック結果を格納したインスタンス
        /// ＞ ★NULL★ = 調査中に異常が発見された or 何らかのエラーが発生した
        /// </returns>
        public static ArchiveAnalysisResult AnalyzeArchive(string targetPath)
        {
            // Every failure path returns null, including exceptions from a truncated record, so a
            // caller cannot tell a missing file from a malformed one.
            try
            {
                if (string.IsNullOrWhiteSpace(targetPath) || !System.IO.File.Exists(targetPath))
                {
                    return null;
                }
                using (var fs = System.IO.File.OpenRead(targetPath))
                using (var br = new System.IO.BinaryReader(fs))
                using (var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
                {
                    // 安全対策用のハッシュヘッダにざっと目を通す
                    if(fs.Length <= 16)
                    {
                        // Sixteen bytes is the MD5 alone, so a file of 16 bytes or fewer cannot
                        // hold any body after the hash and is rejected.
                        return null;
                    }
                    var bytes = br.ReadBytes(16);
                    // After ReadBytes(16) the stream sits at offset 16, so ComputeHash covers
                    // exactly the body after the stored hash. ExportSettings hashed that same body
                    // before prepending the hash.
                    var hash = md5.ComputeHash(fs);
                    if (!bytes.SequenceEqual(hash))
                    {
                        return null;
                    }

                    // ファイルバージョンを出す
                    fs.Position = 16;
                    // ComputeHash left the stream at its end, which is why the position is reset
                    // to 16 above. This reads the four-byte version, and the record walk then
                    // starts at offset 20.
                    var version = br.ReadUInt32();

                    // 以降のデータの概要情報を取得
                    var details = new Dictionary<SettingDataKind, DataSummary>();
                    // Each record header is 8 bytes: ushort kind, ushort padding size, uint
                    // payload size. Example: a 13-byte payload with 3 padding bytes puts the next
                    // header 8 + 13 + 3 = 24 bytes after this header's start.
                    while (fs.Position < fs.Length)
                    {
                        ushort dataKindValue = br.ReadUInt16();
                        // An unknown kind code makes the whole analysis return null. If IsDefined
                        // itself throws, the catch below also yields null.
                        if (!Enum.IsDefined(typeof(SettingDataKind), dataKindValue))
                        {
                            return null;
                        }
                        ushort paddingSize = br.ReadUInt16();
                        uint payloadSize = br.ReadUInt32();
                        // The stored offset is the position right after the 8-byte header, that
                        // is, the start of the deflated payload. DeclareToImportSettings seeks
                        // there and reads Size bytes. A kind that appears twice makes
                        // Dictionary.Add throw, which ends in null.
                        details.Add((SettingDataKind)dataKindValue, new DataSummary((uint)fs.Position, payloadSize));
                        // Seek accepts a target past the end of the file, which simply ends the
                        // loop. A header cut off partway instead throws EndOfStreamException,
                        // giving null.
                        fs.Seek(payloadSize + paddingSize, System.IO.SeekOrigin.Current);
                    }

                    // 解析結果を返す
                    return new ArchiveAnalysisResult(targetPath, details);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 現在の環境設定をバックアップに保存し、保存先のパスを返す
        /// </summary>
        /// <returns>
        /// 設定の保存先パス
        /// ＞ ★NULL★ = フォルダの作製に失敗 or フォルダの作製はできたけど予期しない例外が発生
        /// </returns>
        /// <see cref="ApplyImportedSettings"/>
        public static string PreserveCurrentSettingsAsBackup()
        {
            // Named by local time to the second, so the names sort in time order for the pruning
            // below. A second backup within the same second gets a " (n)" suffix.
            var backupDir = System.IO.Path.Combine(appFolder, "PreviousSettings", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            try
            {
                // フォルダを作製
                if (System.IO.Directory.Exists(backupDir))
                {
                    // Tries " (1)", " (2)" and so on until a free name is found; the loop has no
                    // upper bound.
                    for (var count = 1; ; count++)
                    {
                        var candidate = $"{backupDir} ({count})";
                        if (!System.IO.Directory.Exists(candidate))
                        {
                            backupDir = candidate;
                            break;
                        }
                    }
                }
                System.IO.Directory.CreateDirectory(backupDir);

                // 環境設定ファイルを保存する（ファイルが未生成の可能性はゼロじゃない）
                foreach (var file in fileNameMap.Values.Concat(new string[] { "TalkDictionary.dic", "TalkDictionary2.dic" }))
                {
                    // Besides the mapped files, the two older dictionary files that
                    // ApplyImportedSettings regenerates are saved as well, so a restore brings
                    // them back too.
                    var path = System.IO.Path.Combine(appFolder, file);
                    if (System.IO.File.Exists(path))
                    {
                        System.IO.File.Copy(path, System.IO.Path.Combine(backupDir, file), true);
                    }
                }

                // 直近１０回分以外は削除する
                var backupRoot = System.IO.Path.GetDirectoryName(backupDir);
                // Sorting by folder name puts the timestamp names in time order, so Take(num)
                // picks the oldest. With 12 folders, num is 2 and the two earliest are deleted. A
                // suffixed name such as "<stamp> (1)" sorts after its base name.
                var exists = System.IO.Directory.EnumerateDirectories(backupRoot).OrderBy(path => System.IO.Path.GetFileName(path)).ToArray();
                var num = exists.Length - 10;
                if (num > 0)
                {
                    foreach (var unused in exists.Take(num))
                    {
                        System.IO.Directory.Delete(unused, true);
                    }
                }
                return backupDir;
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "現在の環境設定ファイルのバックアップ保存失敗");
                try
                {
                    // Removes the partly filled folder so it does not remain among the kept
                    // backups. A failure here is ignored because null is returned either way.
                    System.IO.Directory.Delete(backupDir, true);
                }
                catch
                {
                }
                return null;
            }
        }

        /// <summary>
        /// 現在の環境設定をアーカイブファイルに吐き出す
        /// </summary>
        /// <param name="destinationPath">出力先ファイルのパス</param>
        /// <param name="targetSettings">出力する項目</param>
        /// <remarks>
        /// 当メソッドは処理終了を待ってから復帰する
        /// </remarks>
        public static void ExportSettings(string destinationPath, IEnumerable<SettingDataKind> targetSettings)
        {
            // All errors are logged and shown to the user rather than thrown, so the caller gets
            // no result.
            try
            {
                // ユーザ辞書を出力するときは、中国語版のユーザ辞書も一緒に出力する
                var included = targetSettings.ToList();
                // The Chinese dictionary is appended after the caller's items, so its record comes
                // after all requested ones in the archive.
                if (included.Any(item => item == SettingDataKind.TalkDictionary))
                {
                    included.Add(SettingDataKind.TalkDictionary_ZHCN);
                }

                // アーカイブファイルを作製（※作製中の障害で元ファイルを壊さないように）
                using (var archive = new System.IO.MemoryStream())
                using (var writer = new System.IO.BinaryWriter(archive))
                {
                    // 環境設定データを書き込む
                    var wroteSome = false;
                    // The version is the first thing in the body, so the MD5 covers it and it sits
                    // at offset 16 of the final file.
                    writer.Write(fileVersion);
                    foreach (var item in included)
                    {
                        // 対象設定をファイルから読み込む
                        var targetPath = System.IO.Path.Combine(appFolder, fileNameMap[item]);
                        // A missing source file is skipped with a warning rather than failing the
                        // export, so an archive may hold fewer records than requested.
                        if (!System.IO.File.Exists(targetPath))
                        {
                            Logger.WriteLog(System.Diagnostics.TraceEventType.Warning, "環境設定エクスポート", $"ファイル \"{targetPath}\" は存在しないのでスキップして続行");
                            continue;
                        }
                        using (var stream = new System.IO.MemoryStream())
                        using (var file = System.IO.File.OpenRead(targetPath))
                        {
                            var buf = new byte[file.Length];
                            file.Read(buf, 0, buf.Length);

                            // 対象設定ファイルを圧縮
                            using (var compress = new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress, true))
                            {
                                // leaveOpen is true, so disposing the DeflateStream flushes the
                                // final compressed block into stream without closing it.
                                // stream.Length is therefore final only after this using block
                                // ends.
                                compress.Write(buf, 0, buf.Length);
                            }

                            // ＤＷＯＲＤ境界にそろえるためのパディングを付ける
                            var padding = (ushort)((stream.Length + 0x00000003 & ~0x00000003) - stream.Length);
                            // Header field order (kind, padding, size) must match the reads in
                            // AnalyzeArchive; padding size is written before payload size.
                            writer.Write((ushort)item);
                            writer.Write(padding);
                            writer.Write((uint)stream.Length);
                            // WriteTo copies the compressed bytes straight into archive, after the
                            // header bytes that writer has already written there.
                            stream.WriteTo(archive);
                            if(padding > 0)
                            {
                                // A new byte array is zero-filled, so the padding is all zero
                                // bytes.
                                writer.Write(new byte[padding].ToArray());
                            }
                        }
                        wroteSome = true;
                    }
                    if (!wroteSome)
                    {
                        // If none of the files existed, nothing is written to destinationPath and
                        // neither the completion message nor the completion log appears.
                        return;
                    }

                    // ハッシュをくっつけて、全体を最終出力する
                    using (var decrypt = new System.Security.Cryptography.MD5CryptoServiceProvider())
                    using (var dest = System.IO.File.Open(destinationPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
                    {
                        // The hash covers the whole in-memory body from position 0. It is written
                        // first, so the body starts at offset 16 in the file, as AnalyzeArchive
                        // expects.
                        archive.Position = 0;
                        var hash = decrypt.ComputeHash(archive);
                        dest.Write(hash, 0, hash.Length);
                        // ComputeHash read the body to its end, so the position is rewound again
                        // before the copy.
                        archive.Position = 0;
                        archive.CopyTo(dest);
                    }
                }

                // 完了報告
                if (ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion)
                {
                    // Shown only when the runtime setting for completion notices is on; the log
                    // line below is written either way.
                    完了メッセージ.Showエクスポート完了(
                        $"{Resources.Message_Export_Settings}\r\n\r\n{destinationPath}",
                        destinationPath);
                }
                Logger.WriteLog(System.Diagnostics.TraceEventType.Information, "環境設定エクスポート完了");
            }
            catch (Exception exp)
            {
                Logger.WriteErrorLog(exp, "環境設定エクスポート時");
                Notice2.ShowError(Resources.Message_Error_ExportSettings);
            }
        }

        /// <summary>
        /// アーカイブからの環境設定のインポートを予約する
        /// </summary>
        /// <param name="sourcePath">読込元ファイルのパス</param>
        /// <param name="details">読込元ファイルにあるデータと、インポート方法</param>
        /// <param name="rebootNow">直ちにアプリケーションを再起動するか否か</param>
        public static void DeclareToImportSettings(string sourcePath, Dictionary<SettingDataKind, ImportInstruction> details, bool rebootNow = true)
        {
            // 読込元ファイルが存在しなければ何もしない
            if (!System.IO.File.Exists(sourcePath))
            {
                // A missing source file returns silently, with no message or log.
                return;
            }

            // 展開先フォルダを作製
            var outDir = System.IO.Path.Combine(importCacheRoot, System.DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            // The name carries milliseconds, and ApplyImportedSettings applies only the newest
            // name, so a later reservation supersedes earlier unapplied ones. The folder is
            // created outside the try, so a failure here reaches the caller.
            System.IO.Directory.CreateDirectory(outDir);

            try
            {
                // Offsets and sizes come from details, as AnalyzeArchive found them for this file;
                // the reader seeks to each one instead of walking the headers again.
                using (System.IO.BinaryReader reader = new System.IO.BinaryReader(System.IO.File.OpenRead(sourcePath)))
                {
                    // 予約事項を一時フォルダに書き込む
                    var readme = new List<ushort>();
                    foreach (var item in details)
                    {
                        // データを展開して一時フォルダに保存
                        reader.BaseStream.Position = item.Value.DataSummary.Offset;
                        // Reads exactly the deflated payload, without its padding, and inflates it
                        // into a file named from fileNameMap. ApplyImportedSettings maps that file
                        // name back to a kind.
                        using (var modMem = new System.IO.MemoryStream(reader.ReadBytes((int)item.Value.DataSummary.Size)))
                        using (var decompress = new System.IO.Compression.DeflateStream(modMem, System.IO.Compression.CompressionMode.Decompress))
                        using (var storeTo = System.IO.File.Open(System.IO.Path.Combine(outDir, fileNameMap[item.Key]), System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
                        {
                            decompress.CopyTo(storeTo);
                        }
                        // Each entry adds two ushorts, kind then method, in the order details is
                        // enumerated.
                        readme.AddRange(new ushort[] { (ushort)item.Key, (ushort)item.Value.ImportingMethod });
                    }

                    // 予約内容を制御ファイルに書き込む
                    using (var writer = new System.IO.BinaryWriter(System.IO.File.Open(System.IO.Path.Combine(outDir, instructionName), System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read)))
                    {
                        // GetBytes gives 2 bytes per code; ApplyImportedSettings reads each pair
                        // back with ReadUInt16. Two reserved kinds give an 8-byte control file.
                        readme.ForEach(code => writer.Write(BitConverter.GetBytes(code)));
                    }
                }

                // 予約（アプリ再起動、反映はランチャーが担当）
                if (rebootNow)
                {
                    完了メッセージ.Show(Resources.Message_Information_ImportSettings_ReservedThenReboot);
                    Logger.WriteLog(TraceEventType.Information, "環境設定インポートの実行予約完了 ＞ アプリ再起動");
                    // The launcher gets this process's id and the executable path as arguments,
                    // and the app shuts down right after starting it.
                    if (GenerateLauncher(launcherPath))
                    {
                        new Process()
                        {
                            StartInfo = new ProcessStartInfo()
                            {
                                FileName = launcherPath,
                                Arguments = $"{Process.GetCurrentProcess().Id} \"{System.Reflection.Assembly.GetExecutingAssembly().Location}\""
                            }
                        }.Start();
                        // The reserved files stay in importCacheRoot until ApplyImportedSettings
                        // runs.
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        // If the launcher could not be written, the reservation still stands and
                        // the user is told it is reserved without a restart.
                        完了メッセージ.Show(Resources.Message_Information_ImportSettings_Reserved);
                        Logger.WriteLog(TraceEventType.Warning, "アプリ再起動失敗");
                    }
                }
                else
                {
                    完了メッセージ.Show(Resources.Message_Information_ImportSettings_Reserved);
                    Logger.WriteLog(TraceEventType.Information, "環境設定インポートの実行予約完了");
                }
            }
            catch (Exception exp)
            {
                Logger.WriteErrorLog(exp, "環境設定インポート予約時");
                Notice2.ShowError(Resources.Message_Error_ImportSettings);
            }
        }

        /// <summary>
        /// インポート済みの環境設定ファイルを適用する
        /// </summary>
        public static void ApplyImportedSettings()
        {
            // 一時作業フォルダがない
            if (!System.IO.Directory.Exists(importCacheRoot))
            {
                // No cache root means no reservation, so there is nothing to apply.
                return;
            }

            // インポート処理
            string backupFolder = null;
            try
            {
                // 展開先フォルダを検出（最新のもの）
                var importingFromList = System.IO.Directory.GetDirectories(importCacheRoot);
                if (!importingFromList.Any())
                {
                    Logger.WriteLog(TraceEventType.Error, $"環境設定インポートの実行予約を検出\r\n→　データがない\r\n→　無効として実行中止（フォルダ破棄）");
                    // An empty root is deleted so the same check does not trigger again.
                    System.IO.Directory.Delete(importCacheRoot, true);
                    return;
                }
                // Folder names are yyyyMMddHHmmssfff timestamps, so name order is time order and
                // Last() is the newest reservation. Older subfolders are ignored and removed with
                // the root later.
                var importingFrom = importingFromList.OrderBy(item => System.IO.Path.GetFileName(item)).Last();

                // 移送すべきデータが本当に存在するかの確認
                var sources = System.IO.Directory.GetFiles(importingFrom);
                // A folder without the control file counts as invalid, and the entire root,
                // including any other reservations, is deleted.
                if(!sources.Any() || !sources.Any(item => System.IO.Path.GetFileName(item) == instructionName))
                {
                    Logger.WriteLog(TraceEventType.Error, $"環境設定インポートの実行予約を検出\r\n→　データがないか、制御ファイルが含まれていない\r\n→　無効として実行中止（フォルダ破棄）");
                    System.IO.Directory.Delete(importCacheRoot, true);
                    return;
                }
                Logger.WriteLog(TraceEventType.Information, "環境設定インポートの実行予約を検出");

                // 元の状態をバックアップフォルダで保存 ＞ 万が一のエラー発生時は、バックアップから復元
                backupFolder = PreserveCurrentSettingsAsBackup();
                if (string.IsNullOrEmpty(backupFolder))
                {
                    // If the backup fails, the method returns before touching any live file and
                    // leaves the reservation folder in place.
                    return;
                }

                using (var reader = System.IO.File.OpenRead(System.IO.Path.Combine(importingFrom, instructionName)))
                using (var binReader = new System.IO.BinaryReader(reader))
                {
                    // 制御ファイルの読み取り
                    var actives = new Dictionary<string, ImportingMethod>();
                    // Reads the kind/method pairs written by DeclareToImportSettings. A trailing
                    // odd byte throws and reaches the outer catch, which restores the backup.
                    while (reader.Position < reader.Length)
                    {
                        var dataKind = binReader.ReadUInt16();
                        int method = binReader.ReadUInt16();
                        // An invalid pair returns early, leaving both the reservation and the
                        // fresh backup in place without changing any live file.
                        if (!Enum.IsDefined(typeof(SettingDataKind), dataKind) || !Enum.IsDefined(typeof(ImportingMethod), method))
                        {
                            Logger.WriteLog(TraceEventType.Error, $"環境設定インポートの予約があるが、制御ファイルの記述が正しくない");
                            return;
                        }
                        var fileName = fileNameMap[(SettingDataKind)dataKind];
                        // Keyed by file name so each unpacked file below can find its method by
                        // its own name. A repeated kind makes Add throw into the outer catch.
                        actives.Add(fileName, (ImportingMethod)method);
                    }

                    // 格納ファイルを順に処理
                    foreach (var file in sources.Where(file => System.IO.Path.GetFileName(file) != instructionName))
                    {
                        // 格納済みの同名ファイルと取込方法を番号に紐付けのうえ、対比を始める！
                        var destFile = System.IO.Path.Combine(appFolder, System.IO.Path.GetFileName(file));
                        // An unpacked file with no pair in the control file throws
                        // KeyNotFoundException here, which triggers the restore from backup.
                        var method = actives[System.IO.Path.GetFileName(file)];
                        switch (method)
                        {
                            // The runtime settings row offers no method (Inapplicable): its
                            // file is copied in place as Overwrite/Replace are.
                            case ImportingMethod.Inapplicable:
                            case ImportingMethod.Overwrite:
                            case ImportingMethod.Replace:
                                System.IO.File.Copy(file, destFile, true);
                                break;

                            case ImportingMethod.Merge:
                                if (System.IO.File.Exists(destFile))
                                {
                                    // host is opened read-write so the merge helper can rewrite
                                    // the live file in place.
                                    using (var host = System.IO.File.Open(destFile, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
                                    using (var guest = System.IO.File.OpenRead(file))
                                    {
                                        // The kind is recovered by a case-insensitive reverse
                                        // lookup of the file name in fileNameMap. A kind with no
                                        // case in MergeSettings leaves the live file as it is.
                                        MergeSettings(fileNameMap.FirstOrDefault(item => string.Compare(item.Value, System.IO.Path.GetFileName(file), true) == 0).Key, host, guest);
                                    }
                                }
                                else
                                {
                                    // 環境設定ファイルが未生成だったら、インポート取込する
                                    System.IO.File.Copy(file, destFile, true);
                                }
                                break;
                        }
                    }
                }

                // ユーザ辞書の場合は、旧形式の辞書ファイルも更新する
                if (sources.Any(file => string.Compare(System.IO.Path.GetFileName(file), fileNameMap[SettingDataKind.TalkDictionary], true) == 0))
                {
                    // Runs whenever the main dictionary was among the unpacked files, whatever its
                    // method. The now-updated live file is read back and each line is converted to
                    // the older format.
                    using (var reader = new System.IO.StreamReader(System.IO.File.OpenRead(System.IO.Path.Combine(appFolder, fileNameMap[SettingDataKind.TalkDictionary]))))
                    {
                        var normalizedLines = reader.ReadLines().Select(line => UserPhrase.ConvertLine20160511版To初期版(line)).ToArray();
                        // The oldest-format file is written in Shift-JIS and the next one in UTF-8
                        // without BOM; FileMode.Create recreates both in full from the same
                        // converted lines.
                        using (var tokengen = new System.IO.StreamWriter(System.IO.File.Open(System.IO.Path.Combine(appFolder, "TalkDictionary.dic"), System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read), Encoding.GetEncoding("shift-jis")))
                        {
                            tokengen.WriteLines(normalizedLines);
                        }
                        using (var tokengen = new System.IO.StreamWriter(System.IO.File.Open(System.IO.Path.Combine(appFolder, "TalkDictionary2.dic"), System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read), ObjectHolder.UTF8WithoutBOM))
                        {
                            tokengen.WriteLines(normalizedLines);
                        }
                    }
                }

                // 一時作業フォルダとランチャーの後始末をする
                for (var count = 0; count < 3; count++)
                {
                    // Up to three attempts, 100 ms apart. After a third failure only log entries
                    // remain, and the import is still logged as complete.
                    try
                    {
                        System.IO.Directory.Delete(importCacheRoot, true);
                        break;
                    }
                    catch (Exception exp)
                    {
                        Logger.WriteErrorLog(exp, $"環境設定インポートの後始末...{count + 1}回目失敗");
                        System.Threading.Thread.Sleep(100);
                    }
                }
                if (System.IO.File.Exists(launcherPath))
                {
                    for (var count = 0; count < 3; count++)
                    {
                        try
                        {
                            // Removes the launcher's whole folder rather than just the executable.
                            System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(launcherPath), true);
                            break;
                        }
                        catch (Exception exp)
                        {
                            try
                            {
                                Logger.WriteErrorLog(exp, $"ランチャーの後始末...{count + 1}回目失敗");
                                // If a process with the launcher's file name is found, waits up to
                                // one second for the first one to exit before the next attempt;
                                // otherwise sleeps 100 ms.
                                var launchers = Process.GetProcessesByName(System.IO.Path.GetFileName(launcherPath));
                                if (launchers.Any())
                                {
                                    Logger.WriteErrorLog(exp, $"ランチャープロセスが生存 ⇒ １秒待機してリトライ");
                                    launchers.First().WaitForExit(1000);
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(100);
                                }
                            }
                            catch (Exception exp2)
                            {
                                Logger.WriteErrorLog(exp2, "ランチャーの後始末が失敗し、さらにそのエラー処理が失敗");
                            }
                        }
                    }
                }
                Logger.WriteLog(TraceEventType.Information, "環境設定インポート完了");
            }
            catch (Exception exp)
            {
                Logger.WriteErrorLog(exp, "環境設定インポート実行時");

                // バックアップから復元
                try
                {
                    // Restore happens only once a backup exists, so only for failures after
                    // PreserveCurrentSettingsAsBackup succeeded. It copies every backed-up file
                    // back over appFolder. The reservation folder is not removed on this path.
                    if (!string.IsNullOrEmpty(backupFolder))
                    {
                        foreach(var file in System.IO.Directory.GetFiles(backupFolder))
                        {
                            System.IO.File.Copy(file, System.IO.Path.Combine(appFolder, System.IO.Path.GetFileName(file)), true);
                        }
                        Logger.WriteLog(TraceEventType.Information, "環境設定インポートエラーが発生したため、各設定ファイルを処理前の状態に戻した");
                    }
                }
                catch (Exception exp2)
                {
                    // バックアップから復元を試みていた時に、さらにエラーが発生した
                    Logger.WriteErrorLog(exp2, "環境設定インポート実行が失敗し、バックアップからデータを戻す際にまた失敗");
                }
            }
        }

        /// <summary>
        /// ２つの環境設定をマージする
        /// </summary>
        /// <param name="dataKind">マージ対象のデータの種類</param>
        /// <param name="host">保存先の環境設定設定を読み出すストリーム</param>
        /// <param name="guest">読込元の環境設定を読み出すストリーム</param>
        /// <seealso cref="MergePersonalities(Stream, Stream)"/>
        /// <seealso cref="MergePhraseClips(Stream, Stream)"/>
        /// <seealso cref="MergeTalkDictionaries(Stream, Stream)"/>
        private static void MergeSettings(SettingDataKind dataKind, Stream host, Stream guest)
        {
            // RuntimeSettings has no case here, so a merge request for it leaves host unchanged.
            switch (dataKind)
            {
                case SettingDataKind.Personality:
                    MergePersonalities(host, guest);
                    break;

                case SettingDataKind.PhraseClips:
                    MergePhraseClips(host, guest);
                    break;

                case SettingDataKind.TalkDictionary:
                case SettingDataKind.TalkDictionary_ZHCN:
                    // Both dictionaries use the same line-based merge.
                    MergeTalkDictionaries(host, guest);
                    break;
            }
        }

        /// <summary>
        /// ２つのプリセットをマージする
        /// </summary>
        /// <param name="host">保存先の環境設定を読み出すストリーム</param>
        /// <param name="guest">読込元の環境設定を読み出すストリーム</param>
        private static void MergePersonalities(Stream host, Stream guest)
        {
            try
            {
                // 格納ファイルを順に処理
                var destRoot = XElement.Load(host);
                // Presets are matched by their Id attribute. A guest preset whose Id is absent is
                // added whole; otherwise its Feelings are merged one by one into the matching
                // preset.
                foreach (var personality in XElement.Load(guest).Elements("Personality"))
                {
                    var personalityId = personality.AttributeOf("Id");
                    // XPathSelectElement returns the first Personality child with that Id, or null
                    // when there is none.
                    var candidate = destRoot.XPathSelectElement($"Personality[@Id='{personalityId}']");

                    // インポートしたIdのキャラが存在する
                    if (candidate != null)
                    {
                        foreach (var feeling in personality.Elements("Feeling"))
                        {
                            // Feelings are matched by Name only within the matched preset.
                            var candidateFeeling = candidate.XPathSelectElement($"Feeling[@Name='{feeling.AttributeOf("Name")}']");

                            // インポート内容と同名の感情表現が存在する
                            if (candidateFeeling != null)
                            {
                                var current = candidateFeeling.ElementOf("Direction");
                                var imported = feeling.ElementOf("Direction");
                                // Any differing Direction attribute, or a component set that
                                // AreEqualComponents rejects, keeps both versions instead of
                                // replacing the current one.
                                if (current.AttributeOf("Volume") != imported.AttributeOf("Volume")
                                    || current.AttributeOf("Speed") != imported.AttributeOf("Speed")
                                    || current.AttributeOf("Tone") != imported.AttributeOf("Tone")
                                    || current.AttributeOf("Alpha") != imported.AttributeOf("Alpha")
                                    || current.AttributeOf("LogF0Scale") != imported.AttributeOf("LogF0Scale")
                                    || !AreEqualComponents(current.Elements("Component"), imported.Elements("Component")))
                                {
                                    // 内容が異なるので、名前に番号を付けて別の感情表現として追加する
                                    var duplicated = new XElement(feeling);
                                    var attrName = duplicated.Attribute("Name");
                                    // Takes the name before any trailing "(n)": "Happy" yields
                                    // "Happy", while "Happy (1)" yields "Happy " with its space,
                                    // since the second alternative stops at the parenthesis.
                                    var nameMatch = System.Text.RegularExpressions.Regex.Match(attrName.Value, @"^(?<name>[^\(]+)$|(?<name>[^\(]+)(?=\(\d+\)$)");
                                    // Counts Feelings in this preset whose Name matches the base.
                                    // The lookahead in the second alternative is optional, so any
                                    // Name beginning with the base text is counted. With only
                                    // "Happy" present, the count is 1.
                                    var count = candidate.Elements("Feeling").Where(item => System.Text.RegularExpressions.Regex.IsMatch(item.AttributeOf("Name"), $@"^({nameMatch.Groups["name"].Value})$|^({nameMatch.Groups["name"].Value})(?=\(\d+\)$)?")).Count();
                                    // Appends " (count)", so the copy in that example becomes
                                    // "Happy (1)". The existing Feeling stays unchanged beside it.
                                    attrName.Value += $" ({count})";
                                    candidate.Add(duplicated);
                                }
                            }

                            // インポート内容の感情表現はないので新規追加
                            else
                            {
                                // XContainer.Add clones content that already has a parent, so the
                                // guest document is left intact.
                                candidate.Add(feeling);
                            }
                        }
                    }

                    // インポートしたIdのキャラは存在しない
                    else
                    {
                        destRoot.Add(personality);
                    }
                }
                host.Position = 0;
                // Truncating before saving keeps a shorter document from leaving bytes of the old
                // file at its end.
                host.SetLength(0);
                destRoot.Save(host);
            }
            catch (Exception exp)
            {
                Logger.WriteErrorLog(exp, "プリセットファイルのマージ時");
                // Rethrown after logging so ApplyImportedSettings' catch restores the backup.
                throw;
            }
        }

        /// <summary>
        /// ２つのセリフクリップをマージする
        /// </summary>
        /// <param name="host">保存先の環境設定を読み出すストリーム</param>
        /// <param name="guest">読込元の環境設定を読み出すストリーム</param>
        private static void MergePhraseClips(Stream host, Stream guest)
        {
            try
            {
                // 格納ファイルを順に処理
                var destRoot = XElement.Load(host);
                // Clips are matched by Id parsed as Guid, so Ids that differ only in letter case
                // still match. An unparsable Id throws FormatException, which is logged and
                // rethrown.
                foreach (var item in XElement.Load(guest).Elements("Clip"))
                {
                    // Elements is evaluated lazily, so clips added in earlier iterations are seen
                    // by later lookups and counts.
                    var candidates = destRoot.Elements("Clip");

                    // インポートしたIdのクリップが存在する
                    var sameId = candidates.FirstOrDefault(element => new Guid(element.AttributeOf("Id")) == new Guid(item.AttributeOf("Id")));
                    if (sameId != null)
                    {
                        var current = sameId.ElementOf("Unit");
                        var imported = item.ElementOf("Unit");
                        var currentDir = current.ElementOf("Direction");
                        var importedDir = imported.ElementOf("Direction");

                        // インポートしたIdのクリップが、既に存在する内容と相違する
                        if (current.AttributeOf("CastId") != imported.AttributeOf("CastId")
                            || current.AttributeOf("Text") != imported.AttributeOf("Text")
                            || currentDir.AttributeOf("Volume") != importedDir.AttributeOf("Volume")
                            || currentDir.AttributeOf("Speed") != importedDir.AttributeOf("Speed")
                            || currentDir.AttributeOf("Tone") != importedDir.AttributeOf("Tone")
                            || currentDir.AttributeOf("Alpha") != importedDir.AttributeOf("Alpha")
                            || currentDir.AttributeOf("LogF0Scale") != importedDir.AttributeOf("LogF0Scale")
                            || !AreEqualComponents(currentDir.Elements("Component"), importedDir.Elements("Component"))
                            || !AreEqualPhonemes(current.ElementOf("Phonemes").Elements("Phoneme"), imported.ElementOf("Phonemes").Elements("Phoneme")))
                        {
                            // 内容が異なるので、新しいIdを付けて別のクリップとして追加する
                            var duplicated = new XElement(item);
                            // A conflicting clip gets a fresh Guid in "D" format, so it no longer
                            // shares the existing clip's Id.
                            duplicated.Attribute("Id").Value = System.Guid.NewGuid().ToString("D");
                            var attrName = duplicated.Attribute("Name");
                            var nameMatch = System.Text.RegularExpressions.Regex.Match(attrName.Value, @"^(?<name>[^\(]+)$|(?<name>[^\(]+)(?=\(\d+\)$)");
                            // Uses the same base-name counting as for Feelings, but across all
                            // clips in the file rather than within one parent.
                            var count = candidates.Where(element => System.Text.RegularExpressions.Regex.IsMatch(element.AttributeOf("Name"), $@"^({nameMatch.Groups["name"].Value})$|^({nameMatch.Groups["name"].Value})(?=\(\d+\)$)?")).Count();
                            attrName.Value += $" ({count})";
                            destRoot.Add(duplicated);
                        }
                    }

                    // インポートしたIdのクリップはなかったので新規追加
                    else
                    {
                        destRoot.Add(item);
                    }
                }
                host.Position = 0;
                host.SetLength(0);
                destRoot.Save(host);
            }
            catch (Exception exp)
            {
                Logger.WriteErrorLog(exp, "セリフクリップファイルのマージ時");
                throw;
            }
        }

        /// <summary>
        /// 同名項目のコンポーネントを比較して一緒に出来るかの判定
        /// </summary>
        private static bool AreEqualComponents(IEnumerable<XElement> lhs, IEnumerable<XElement> rhs)
        {
            // Checks only names present in lhs; components missing from rhs or extra in rhs are
            // not differences. Returns true only if at least one name matched and every matched
            // value is equal. lhs {A=1,B=2} with rhs {A=1} gives true, and lhs {A=1} with rhs
            // {C=1} gives false.
            var numOfHit = 0;
            foreach (var element in lhs)
            {
                var counterpart = rhs.FirstOrDefault(item => item.AttributeOf("Name") == element.AttributeOf("Name"));
                if (counterpart != null)
                {
                    numOfHit++;
                    if (counterpart.AttributeOf("Value") != element.AttributeOf("Value"))
                    {
                        return false;
                    }
                }
            }
            return numOfHit > 0;
        }

        /// <summary>
        /// 音素の並びを比較して一緒に出来るかの判定
        /// </summary>
        private static bool AreEqualPhonemes(IEnumerable<XElement> lhs, IEnumerable<XElement> rhs)
        {
            // Lengths must match first, because Zip below would silently stop at the shorter
            // sequence.
            if (lhs.Count() != rhs.Count())
            {
                return false;
            }
            foreach (var set in lhs.Zip(rhs, (left, right) => new { left, right }))
            {
                // Phonemes are compared pairwise by position on five attributes; the first
                // mismatch fails the whole comparison.
                if (set.left.AttributeOf("Data") != set.right.AttributeOf("Data")
                    || set.left.AttributeOf("Volume") != set.right.AttributeOf("Volume")
                    || set.left.AttributeOf("Tone") != set.right.AttributeOf("Tone")
                    || set.left.AttributeOf("Speed") != set.right.AttributeOf("Speed")
                    || set.left.AttributeOf("Accent") != set.right.AttributeOf("Accent"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ２つユーザ辞書をマージする
        /// </summary>
        /// <param name="host">保存先の環境設定を読み出すストリーム</param>
        /// <param name="guest">読込元の環境設定を読み出すストリーム</param>
        private static void MergeTalkDictionaries(Stream host, Stream guest)
        {
            try
            {
                // Reader and writer share host: after the reader has consumed the stream, the
                // writer appends at its end. Disposing these wrappers also closes host and guest.
                using (var destReader = new StreamReader(host))
                using (var destWriter = new StreamWriter(host))
                using (var guestReader = new StreamReader(guest))
                {
                    // Keeps only the first space-separated token of each line as the key. For a
                    // host line "word1 a b", the key is "word1".
                    string[] lhsContents = destReader.ReadLines().Select(line => line.Split(' ')[0]).ToArray();

                    while (!guestReader.EndOfStream)
                    {
                        var guestLine = guestReader.ReadLine();

                        // A guest line is appended only if its first token matches no host key.
                        // Keys from appended guest lines are not added to lhsContents, so repeated
                        // words within the guest are all appended.
                        if (!lhsContents.Any(word => word == guestLine.Split(' ')[0]))
                        {
                            destWriter.WriteLine(guestLine);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.WriteErrorLog(exp, "ユーザ辞書のマージ時");
                throw;
            }
        }

        /// <summary>
        /// バージョン値を構築する
        /// </summary>
        /// <param name="values">バージョン値を構成する数値（各値は０～２５５に制限される）</param>
        /// <returns>アーカイブで使用するバージョン表記</returns>
        /// <remarks>
        /// バージョン値の書式が Major.Minor.Build.Revison で固定されているので、
        /// ５つ目以降の値は無視する
        /// </remarks>
        private static uint MakeVersionValue(params int[] values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // 各バイトに収まるよう値を制限して、始めの４つの値で標準化する
            values = values.Select(value => Math.Min(0xFF, Math.Max(0, value))).ToArray();
            // Values were clamped to 0–255 first, so 300 becomes 255 and -1 becomes 0. The first
            // value lands in the top byte.
            int version;
            switch (values.Length)
            {
                case 0: version = 0x00000000; break;
                case 1: version = (values[0] & 0x000000FF) << 24; break;
                // Missing trailing parts stay zero: 1,2 gives 0x01020000.
                case 2: version = (values[0] & 0x000000FF) << 24 | (values[1] & 0x000000FF) << 16; break;
                case 3: version = (values[0] & 0x000000FF) << 24 | (values[1] & 0x000000FF) << 16 | (values[2] & 0x000000FF) << 8; break;
                // With four or more values only the first four are used: 1,2,3,4,5 gives
                // 0x01020304.
                default: version = (values[0] & 0x000000FF) << 24 | (values[1] & 0x000000FF) << 16 | (values[2] & 0x000000FF) << 8 | (values[3] & 0x000000FF); break;
            }
            // The int is negative when the first part is 128 or more; the cast to uint keeps the
            // same bits.
            return (uint)version;
        }

        /// <summary>
        /// バージョン値を構築する
        /// </summary>
        /// <param name="definition">バージョン表記（ドット区切りの数値）</param>
        /// <returns>アーカイブで使用するバージョン表記</returns>
        private static uint MakeVersionValue(string definition)
        {
            if (definition == null)
            {
                throw new ArgumentNullException("definition");
            }
            var tokens = definition.Split('.');
            // Any non-numeric part, including an empty one as in "1..2", makes the whole version
            // 0.
            if (!tokens.All(token => Regex.IsMatch(token, @"^\d+$")))
            {
                return MakeVersionValue();
            }
            // The regex does not limit length, so a very long digit run makes Convert.ToInt32
            // throw OverflowException.
            return MakeVersionValue(Array.ConvertAll(tokens, token => Convert.ToInt32(token)));
        }

        /// <summary>
        /// アプリ再起動の準備を行う
        /// </summary>
        /// <param name="outputFilePath">書き出し先のパス</param>
        /// <returns>アプリ再起動の準備が完全に成功したか</returns>
        private static bool GenerateLauncher(string outputFilePath)
        {
            try
            {
                var directory = System.IO.Path.GetDirectoryName(outputFilePath);
                System.IO.Directory.CreateDirectory(directory);
                // Writes the embedded launcher bytes, overwriting any earlier copy. Any failure is
                // logged and returned as false, and the caller then reserves without a restart.
                System.IO.File.WriteAllBytes(outputFilePath, Resources.CytaVanRebooter);
                return true;
            }
            catch (Exception exp)
            {
                Logger.WriteErrorLog(exp, "ランチャー作成時");
                return false;
            }
        }
    }
}
