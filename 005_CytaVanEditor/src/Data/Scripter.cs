/*
 * Reads and writes scenario files whose root Scenario element carries a Code attribute, an
 * optional Generation element and any number of Sequence elements. Read accepts a file only when
 * its Code is one of the known version codes, which are built by hashing version strings. Write
 * stamps the current code and the current generation onto the root. Neither method throws: each
 * logs the exception, shows a warning and returns an empty result or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Data
{
	public static class Scripter
	{
		public static IEnumerable<Sequence> Read(String path, out ConcreteWareGeneration generation)
		{
			try
			{
				var document = XElement.Load(path);
				// A file whose Code matches no known version gets a warning and falls through to
				// the empty result.
				if (scenarioVersions.Value.Contains(document.AttributeOf("Code")))
				{
					var element = document.ElementOf("Generation");
					generation = element.IsNullElement() ? null : ConcreteWareGeneration.Create(element);
					// ToArray parses every sequence here, inside the try, so a malformed Sequence
					// element is caught and reported instead of failing later when a caller
					// enumerates.
					return document.Elements("Sequence").Select(sequence => new Sequence(sequence)).ToArray();
				}
				else
				{
					Notice.ShowWarning(Resources.Message_Warning_NotSupportedFileVersion);
				}
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception);
				if (exception is FileNotFoundException)
				{
					Notice.ShowWarning(Resources.Message_Warning_FileNotFound);
				}
				else
				{
					Notice.ShowWarning(Resources.Message_Warning_CannotOpenFile);
				}
			}
			// Reached for an unsupported version and for any exception alike; callers see null and
			// no sequences in both cases.
			generation = null;
			return Enumerable.Empty<Sequence>();
		}

		public static Boolean Write(String path, IEnumerable<Sequence> sequences)
		{
			try
			{
				var document = new XElement("Scenario",
					new XAttribute("Code", currentVersionCode),
					ConcreteWareGeneration.Current.ToXElement(),
					sequences.Select(item => item.ToXElement()).ToArray()
				);
				// OpenOrCreate keeps the old contents, so the stream is truncated first; otherwise
				// a shorter document would leave the old file's tail behind it.
				using (var stream = File.Open(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
				{
					stream.SetLength(0L);
					document.Save(stream);
				}
				return true;
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception);
				// Checked from most to least specific: missing folder, then an existing read-only
				// file, then a generic save error.
				if (exception is DirectoryNotFoundException)
				{
					Notice.ShowWarning(String.Format(Resources.Message_Warning_CannotOverwriteFile_FolderNotFound, Path.GetDirectoryName(path)));
				}
				else if (File.Exists(path) && ((File.GetAttributes(path) & FileAttributes.ReadOnly) != 0))
				{
					Notice.ShowWarning(String.Format(Resources.Message_Warning_CannotOverwriteFile_ReadOnly, path));
				}
				else
				{
					Notice.ShowWarning(Resources.Message_Error_Save2);
				}
			}
			return false;
		}

		public static Boolean Write(String path, params Sequence[] sequences) => Write(path, sequences.AsEnumerable());

		#region Implementation

		private static readonly String currentVersion = "v1.0";

		private static readonly String currentVersionCode = GenerateCodeFrom(currentVersion);

		private static readonly Lazy<IEnumerable<String>> scenarioVersions = new Lazy<IEnumerable<String>>(() =>
		{
			return new[] { currentVersionCode };
		});

		private static String GenerateCodeFrom(String value)
		{
			var converter = new MD5CryptoServiceProvider();
			// BitConverter yields dash-separated hex pairs; removing the dashes leaves 32 hex
			// characters for the 16-byte MD5 hash of the UTF-16 bytes.
			return BitConverter.ToString(converter.ComputeHash(Encoding.Unicode.GetBytes(value))).Replace("-", String.Empty);
		}

		#endregion
	}
}
