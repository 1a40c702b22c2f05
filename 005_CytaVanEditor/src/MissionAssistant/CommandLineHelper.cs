/*
 * Turns command-line input into typed switch objects. A single string is first split into
 * arguments. Each argument is then matched against "/name" or "/name:parameter", and the name is
 * parsed case-insensitively as a CommandLineSwitchType. CreateSwitch builds the matching subclass.
 * Analyze keeps at most one switch per type in Switches, which Find searches by class, and it
 * drops arguments that do not parse or whose switch cannot be built.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// 歌詞の読込指示。
	/// </summary>
	internal sealed class LoadingSwitch : CommandLineSwitch
	{
		/// <summary>
		/// 入力ファイルのパスを取得します。
		/// </summary>
		public string FilePath { get; private set; }

		/// <summary>
		/// 歌詞の読込を指示する<see cref="LoadingSwitch"/>クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="filePath">歌詞ファイルのパス。null不可。</param>
		/// <exception cref="ArgumentNullException">filePathがnullまたは空白です。</exception>
		public LoadingSwitch(string filePath)
			: base(CommandLineSwitchType.Load)
		{
			// A null, empty or whitespace path throws here; CreateSwitch catches it, so "/load"
			// with no parameter produces no switch.
			if (String.IsNullOrWhiteSpace(filePath))
			{
				throw new ArgumentNullException("filePath");
			}

			this.FilePath = filePath;
		}
	}

	/// <summary>
	/// コマンドライン引数のヘルパークラス。
	/// </summary>
	internal sealed class CommandLineHelper
	{
		private const string functionPrefix = "/";
		private const string delimiter = ":";

		/// <summary>
		/// コマンドライン引数の解析結果を取得します。
		/// </summary>
		public IEnumerable<CommandLineSwitch> Switches { get; private set; }

		/// <summary>
		/// コマンドライン引数ヘルパークラスを初期化します。
		/// </summary>
		/// <param name="directions">それ用の引数たち。</param>
		public CommandLineHelper(IEnumerable<string> directions = null)
		{
			// With no input, Analyze never runs and Switches stays null, which Find treats as
			// having no switches.
			if (directions != null)
			{
				Analyze(directions);
			}
		}

		/// <summary>
		/// コマンドライン引数ヘルパークラスを初期化します。
		/// </summary>
		/// <param name="directions">それ用の引数たち。</param>
		public CommandLineHelper(string directions = null)
		{
			if (String.IsNullOrWhiteSpace(directions))
			{
				return;
			}

			// Splitting is on spaces outside double quotes, and the quote characters are removed.
			var arguments = SplitArguments(directions);
			// Input made only of quote characters, such as "", splits into no arguments, so
			// Switches again stays null.
			if (arguments.Length == 0)
			{
				return;
			}

			Analyze(arguments);
		}

		/// <summary>
		/// Example: /load:"C:\My Lyrics.txt" becomes the single argument /load:C:\My Lyrics.txt;
		/// runs of spaces yield no empty arguments, and an unclosed quote keeps the rest of the
		/// text in one argument.
		/// </summary>
		private static string[] SplitArguments(string text)
		{
			var result = new List<string>();
			var current = new StringBuilder();
			var quoted = false;
			foreach (var c in text)
			{
				if (c == '"')
				{
					quoted = !quoted;
				}
				else if (c == ' ' && !quoted)
				{
					if (current.Length > 0)
					{
						result.Add(current.ToString());
						current.Length = 0;
					}
				}
				else
				{
					current.Append(c);
				}
			}
			if (current.Length > 0)
			{
				result.Add(current.ToString());
			}
			return result.ToArray();
		}

		/// <summary>
		/// コマンドラインを解析します。
		/// </summary>
		/// <param name="directions">引数たち。</param>
		public void Analyze(IEnumerable<string> directions)
		{
			// The match is not anchored and .+ is greedy, so for "/load:C:\a.txt" function is
			// "load" and parameter is "C:\a.txt", keeping later colons.
			var pattern = String.Format("{0}(?<function>\\w+)({1}(?<parameter>.+))?", Regex.Escape(functionPrefix), Regex.Escape(delimiter));
			var switchTypes = new List<CommandLineSwitch>();

			foreach (var description in directions)
			{
				Trace.WriteLine("コマンドライン：" + description);

				// 解析
				var match = Regex.Match(description, pattern);

				// スイッチの種類
				var functionText = match.Groups["function"].Value;
				CommandLineSwitchType type;
				// Names that are not enum members are skipped; "Unknown" parses but CreateSwitch
				// has no case for it and returns null.
				if (String.IsNullOrEmpty(functionText) == true
					|| Enum.TryParse<CommandLineSwitchType>(functionText, true, out type) == false)
				{
					continue;
				}

				// 重複チェック
				if (!switchTypes.Any(item => item.Type == type))
				{
					var @switch = this.CreateSwitch(type, match.Groups["parameter"].Value);
					if(@switch != null)
					{
						switchTypes.Add(@switch);
					}
				}
			}

			this.Switches = switchTypes;
		}

		/// <summary>
		/// コマンドラインスイッチを検索します。
		/// </summary>
		/// <typeparam name="ResultType">発見する<see cref="CommandLineSwitch"/>の型。</typeparam>
		/// <returns>コマンドラインスイッチ。null可。</returns>
		public ResultType Find<ResultType>()
			where ResultType : CommandLineSwitch
		{
			if (this.Switches == null)
			{
				return null;
			}

			return this.Switches.SingleOrDefault(item => item is ResultType) as ResultType;
		}

		/// <summary>
		/// <see cref="CommandLineSwitch"/>派生クラスのインスタンスを作成します。
		/// </summary>
		/// <param name="type">スイッチの種類。</param>
		/// <param name="parameter">パラメータ。null可。</param>
		/// <returns><see cref="CommandLineSwitch"/>派生クラスのインスタンス。null可。</returns>
		private CommandLineSwitch CreateSwitch(CommandLineSwitchType type, string parameter)
		{
			CommandLineSwitch result = null;

			try
			{
				switch (type)
				{
					case CommandLineSwitchType.Load:
						result = new LoadingSwitch(parameter);
						break;
				}
			}
			catch(Exception ex)
			{
				Logger.WriteErrorLog(ex, "コマンドライン不正");
			}

			return result;
		}
	}
}
