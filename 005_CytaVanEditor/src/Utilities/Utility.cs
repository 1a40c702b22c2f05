/*
 * Static helpers covering culture selection, Japanese character-width and kana conversion through
 * the Win32 LCMapString call, file-name and file-access checks, exception message gathering,
 * parsing of times, measures and hex bytes, colour lookup, visual-tree searches, min/max
 * selection, proxy and folder lookups, and DPI-aware window placement. The width and kana helpers
 * all go through ConvertString, which uses the Japanese locale whatever the caller's culture.
 * Several parsers call NarrowString first so that full-width digits and symbols are accepted. Two
 * lazily built values, the Colors name table and the main window's device transform, are computed
 * once on first use and shared by ColorFrom and AdjustWindowLocation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;

namespace CytaVan.Editor.Utilities
{
	/// <summary>
	/// 日本語などの全角を含めた文字列処理を行います。
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// 日本語のカルチャ情報です。
		/// </summary>
		private static readonly CultureInfo japaneseCulture = CultureInfo.GetCultureInfo( "ja-JP" );

		/// <summary>
		/// 英語のカルチャ情報です。
		/// </summary>
		private static readonly CultureInfo englishCulture = CultureInfo.GetCultureInfo( "en-US" );

		/// <summary>
		/// プログラム側で認識できるカルチャ情報セットです。
		/// </summary>
		private static readonly CultureInfo[] recognizableCultures = new[]{ japaneseCulture, englishCulture };

		/// <summary>
		/// 共通リソースのカルチャ情報です。
		/// </summary>	
		private static CultureInfo CommonCulture
		{
			get
			{
				// Fallback used by GetRecognizedCulture when the UI culture is not one of
				// recognizableCultures.
				return englishCulture;
			}
		}

		/// <summary>
		/// 文字列をLCMapStringにかける時に指定するフラグを列挙します。
		/// </summary>
		[Flags]
		private enum LCMapStringFlags : UInt32
		{
			/// <summary>
			/// ひらがなへ変換します。
			/// </summary>
			LCMAP_HIRAGANA = 0x00100000,

			/// <summary>
			/// カタカナへ変換します。
			/// </summary>
			LCMAP_KATAKANA = 0x00200000,

			/// <summary>
			/// 半角へ変換します。
			/// </summary>
			LCMAP_HALFWIDTH = 0x00400000,

			/// <summary>
			/// 全角へ変換します。
			/// </summary>
			LCMAP_FULLWIDTH = 0x00800000,

			/// <summary>
			/// ひらがなとカタカナを区別しません。
			/// </summary>
			NORM_IGNOREKANATYPE = 0x10000,

			/// <summary>
			/// 全角のひらがなへ変換します。
			/// </summary>
			LCMAP_HIRAGANA_FLEXIBLE = LCMAP_HIRAGANA | LCMAP_FULLWIDTH,
		}

		/// <summary>
		/// 指定されたロケール文字列からカルチャ情報を返します。
		/// </summary>
		/// <param name="cultureName">カルチャ情報を求める、ロケール文字列。</param>
		/// <returns>CultureInfoクラスのインスタンス。プログラム側で認識できないロケールが渡された場合は、実行スレッドのカルチャ情報。</returns>
		public static CultureInfo GetRecognizedCulture( string cultureName )
		{
			// Reads the UI culture of the application's dispatcher thread rather than the calling
			// thread, so background callers get the same fallback; this requires
			// Application.Current to exist.
			var ambientCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;
			// Example: with a UI culture of fr-FR the fallback is en-US; with ja-JP it stays
			// ja-JP.
			var defaultCulture = recognizableCultures.Any( item => item.Equals( ambientCulture ) ) ? ambientCulture : CommonCulture;
			try {
				// An unknown or null name makes GetCultureInfo throw, which the catch turns into
				// the fallback; a valid but unrecognised name such as de-DE also yields the
				// fallback.
				var culture = CultureInfo.GetCultureInfo( cultureName );
				return recognizableCultures.Any( item => item.Equals( culture ) ) ? culture : defaultCulture;
			}
			catch {
				return defaultCulture;
			}
		}

		/// <summary>
		/// 全角の数字、記号、アルファベットを半角に変換します。
		/// </summary>
		/// <param name="source">変換元の文字列。</param>
		/// <returns>半角にした文字列。</returns>
		public static string NarrowString( string source )
		{
			// Null and empty strings bypass the native call and come back unchanged.
			if( string.IsNullOrEmpty( source ) == false ) {
				return ConvertString( source, LCMapStringFlags.LCMAP_HALFWIDTH );
			}
			else {
				return source;
			}
		}

		/// <summary>
		/// 半角の数字、記号、アルファベットを全角に変換します。
		/// </summary>
		/// <param name="source">変換元の文字列。</param>
		/// <returns>全角にした文字列。</returns>
		public static string WidenString( string source )
		{
			if( string.IsNullOrEmpty( source ) == false ) {
				return ConvertString( source, LCMapStringFlags.LCMAP_FULLWIDTH );
			}
			else {
				return source;
			}
		}

		/// <summary>
		/// Turns the wildcards * and ? of a filter token into .* and . and leaves other characters
		/// as regex; a token that then forms no valid pattern is matched literally instead.
		/// </summary>
		public static string WildcardToPattern( string token )
		{
			// Example: a*.txt becomes a.*.txt; the dot is left as a regex any-character, not
			// escaped.
			var pattern = Regex.Replace( token, @"\*|\?", match => match.Value == "*" ? ".*" : "." );
			try {
				// Constructing the Regex only validates the pattern; an ArgumentException marks it
				// as unparsable.
				new Regex( pattern );
				return pattern;
			}
			catch( ArgumentException ) {
				// Escape turns * and ? into \* and \?, which are then swapped back to wildcards,
				// so [a* becomes \[a.* and every other character matches literally.
				return Regex.Escape( token ).Replace( @"\*", ".*" ).Replace( @"\?", "." );
			}
		}

		/// <summary>
		/// 全角のひらがなを、カタカナへ変換します。
		/// </summary>
		/// <param name="source">変換元の文字列。</param>
		/// <returns>全角のカタカナに変換された文字列。</returns>
		public static string ToKatakana( string source )
		{
			if( string.IsNullOrEmpty( source ) == false ) {
				return ConvertString( source, LCMapStringFlags.LCMAP_KATAKANA );
			}
			else {
				return source;
			}
		}

		/// <summary>
		/// 全角のカタカナを、ひらがなへ変換します。
		/// </summary>
		/// <param name="source">変換元の文字列。</param>
		/// <returns>全角のひらがなに変換された文字列。</returns>
		public static string ToHiragana( string source )
		{
			if( string.IsNullOrEmpty( source ) == false ) {
				// Combines the hiragana and full-width flags, so half-width characters are widened
				// in the same call.
				return ConvertString( source, LCMapStringFlags.LCMAP_HIRAGANA_FLEXIBLE );
			}
			else {
				return source;
			}
		}

		/// <summary>
		/// 文字種変換を行うWin32のLCMapString関数です。
		/// </summary>
		[DllImport( "Kernel32.dll", CharSet = CharSet.Unicode )]
		private static extern int LCMapString( int Locale, LCMapStringFlags dwMapFlags, string lpSrcStr, int cchSrc, char[] lpDestStr, int cchDest );

		/// <summary>
		/// LCMapStringを呼び出して、文字種変換を行います。
		/// </summary>
		/// <param name="value">変換する文字列。</param>
		/// <param name="flags">どの種類の変換を行うかを示すフラグの組み合わせ。</param>
		/// <returns>変換した文字列。変換に失敗したり処理に時間がかかった場合は、<paramref name="value"/>に渡された文字列。</returns>
		private static string ConvertString( string value, LCMapStringFlags flags )
		{
			// The first pass, with a null buffer and zero length, asks LCMapString for the
			// required output size in characters; zero means the call failed and the input is
			// returned as is.
			var size = LCMapString( japaneseCulture.LCID, flags, value, value.Length, null, 0 );
			if( size == 0 ) {
				return value;
			}

			var resultBuffer = new char[size];
			// The second pass fills the buffer sized by the first pass; a non-positive result
			// again falls back to the unchanged input.
			size = LCMapString( japaneseCulture.LCID, flags, value, value.Length, resultBuffer, resultBuffer.Length );
			if( size <= 0 ) {
				return value;
			}

			// コンバートの過程で元の文字列が保存しているバックスラッシュ文字を誤って半角円記号へ変換するバグへの対応。
			return new string( resultBuffer ).Replace( '\\', '￥' );
		}

		/// <summary>
		/// ファイル名として使えない文字を、使える文字へ置き換えます。
		/// </summary>
		/// <param name="value">変換する文字列を格納している、<see cref="String"/>クラスのインスタンス。</param>
		/// <returns>ファイル名として使えない文字を全角文字へ置き換え、バックスラッシュを半角円記号へ置き換えた文字列。</returns>
		public static string ProofreadingForFileName( string value )
		{
			// Backslashes are replaced before the regex runs, so they become the full-width yen
			// sign rather than being widened.
			value = value.Replace( '\\', '￥' );
			// Builds a character class from the platform's invalid file name characters; control
			// characters are removed and others are widened, so a:b?c becomes a：b？c.
			return Regex.Replace( value, string.Format( "[{0}]", string.Join( string.Empty, Array.ConvertAll( System.IO.Path.GetInvalidFileNameChars(), item => item.ToString( new NumberFormatInfo() ) ) ) ), match => {
				return char.IsControl( match.Value[0] ) ? string.Empty : WidenString( match.Value );
			} );
		}

		/// <summary>
		/// 文字列が発音可能な文字で構成されているかどうかを返します。
		/// </summary>
		/// <param name="value">チェックする文字列が返されている、<see cref="String"/>クラスのインスタンス。空の文字列または<see langword="null"/>が渡された場合は<see langword="true"/>。</param>
		/// <returns>発音可能な文字だけで構成されていれば<see langword="true"/>そうでなければ<see langword="false"/>。</returns>
		public static bool IsPronounceable( this string value )
		{
			// Allowed set: word characters plus the hiragana, katakana and CJK ideograph blocks.
			var validContentPattern = @"\w" + @"\p{IsHiragana}" + @"\p{IsKatakana}" + @"\p{IsCJKUnifiedIdeographs}";
			// Characters subtracted from the allowed set: hyphen, underscore, CJK symbols and
			// punctuation, the listed kana marks and Cyrillic.
			var anomalousContentPattern = @"-_\p{IsCJKSymbolsandPunctuation}ー＿・ヽヾゝゞ゜゛仝" + @"\p{IsCyrillic}";
			// Null gives false and empty gives true. The pattern is unanchored, so IsMatch
			// succeeds when any one character of the allowed-minus-excluded set appears; for
			// example, !a yields true.
			return value != null && (value == string.Empty || Regex.IsMatch( value, string.Format( @"[{0}-[{1}]]+", validContentPattern, anomalousContentPattern ) ));
		}

		/// <summary>
		/// 指定した例外のメッセージと、それに直接関連する例外のメッセージを収集して返します。
		/// </summary>
		/// <param name="exception">メッセージを収集する例外。</param>
		/// <param name="separatesInnerExceptions">内部例外のメッセージを分けて描画する場合はtrue。</param>
		/// <returns>例外のメッセージ。</returns>
		public static string CollectExceptionMessages( this Exception exception, bool separatesInnerExceptions = true )
		{
			var result = new StringBuilder();
			// Each level writes its own message and a newline before descending into the inner
			// exception.
			result.AppendFormat( "{0}{1}", exception.Message, Environment.NewLine );
			if( exception.InnerException != null ) {
				if( separatesInnerExceptions == true ) {
					result.AppendFormat( "{0}[InnerExceptions]{0}", Environment.NewLine );
				}
				else {
					result.AppendLine();
				}

				// The recursive call uses the default separatesInnerExceptions of true, so only
				// the outermost boundary follows the caller's choice; outer A with inner B gives
				// A, a blank line, [InnerExceptions], then B.
				result.Append( CollectExceptionMessages( exception.InnerException ) );
			}

			return result.ToString();
		}

		/// <summary>
		/// 指定された基本例外から継承した例外からで、<typeparamref name="ExceptionType"/>で示す例外を探します。
		/// </summary>
		/// <typeparam name="ExceptionType">探す例外の型が示されます。<see cref="Exception"/>を継承している型を使ってください。</typeparam>
		/// <param name="ex">探す対象になる例外。</param>
		/// <returns>見つかった例外。見つからなければ<see langword="null"/>。</returns>
		public static ExceptionType FindException<ExceptionType>( Exception ex )
			 where ExceptionType : Exception
		{
			// Walks from ex down through the InnerException links and returns the first exception
			// assignable to ExceptionType, subclasses included; reaching a null link ends the
			// search with null.
			return ex != null ?
				 ex as ExceptionType ?? FindException<ExceptionType>( ex.InnerException ) :
				 default( ExceptionType );
		}

		/// <summary>
		/// ユーザーへ表示する定型のメッセージを作成して返します。
		/// </summary>
		/// <param name="message">メッセージの元になる文字列。</param>
		/// <param name="maxLength">作成するメッセージの最大文字列長。この値以降は作成時に削除します。</param>
		/// <returns>文字列の先頭から<paramref name="maxLength"/>までの文字列。改行文字は空白へ置き換えられます。</returns>
		public static string MakeHeadline( string message, int maxLength = 20 )
		{
			if( string.IsNullOrEmpty( message ) ) {
				return string.Empty;
			}

			// Only Environment.NewLine sequences are replaced; a lone line feed on Windows stays
			// in the text.
			message = message.Replace( Environment.NewLine, " " );
			if( message.Length <= maxLength ) {
				return message;
			}

			// The ellipsis is appended after the cut, so the result can be maxLength plus three
			// characters; a 25-character message with the default of 20 gives 23 characters.
			return message.Substring( 0, maxLength ) + "...";
		}

		/// <summary>
		/// 色の定義名から<see cref="Color"/>を作ります。
		/// </summary>
		/// <param name="definition">色の定義名。Windowsがサポートし<see cref="Colors"/>プロパティで提供する色の名称と、#で始まる16進数表記のどちらも有効。</param>
		/// <returns>色。不正な名前が渡された場合は透明な色が返されます。</returns>
		public static Color ColorFrom( string definition )
		{
			Color result;
			// The named lookup uses the default case-sensitive dictionary comparer, so Red matches
			// but red falls through to hex parsing and ends as Transparent.
			if( regulatedColors.Value.TryGetValue( definition, out result ) ) {
				return result;
			}

			UInt32 value;
			// All leading # characters are removed before the digits are parsed as an unsigned
			// 32-bit hex value.
			if( UInt32.TryParse( definition.TrimStart( '#' ), NumberStyles.HexNumber, default( IFormatProvider ), out value ) ) {
				var colors = BitConverter.GetBytes( value );
				// On a little-endian machine the bytes run from least significant, so #FF112233
				// gives A=FF, R=11, G=22, B=33, while a six-digit #112233 has a zero alpha byte.
				return Color.FromArgb( colors[0 + 3], colors[0 + 2], colors[0 + 1], colors[0 + 0] );
			}
			else {
				return Colors.Transparent;
			}
		}

		/// <summary>
		/// 指定されたパスに示すファイルを開けるかどうかを調べます。
		/// </summary>
		/// <param name="path">調べるファイルのパス。</param>
		/// <returns>読み取りのために開けれたときは<see langword="true"/>、それ以外は<see langword="false"/>。</returns>
		public static bool CanOpenFile( string path )
		{
			try {
				// The stream is opened only to prove access and is closed immediately;
				// FileShare.Read makes the check fail when another handle already holds write
				// access.
				using( var stream = System.IO.File.Open( path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read ) ) {
					return true;
				}
			}
			catch( Exception ex ) {
				Logger.WriteErrorLog( ex, "※ファイルオープン可否確認結果" );
				return false;
			}
		}

		/// <summary>
		/// 指定されたパスに示すファイルを作成できるかどうかを調べます。
		/// </summary>
		/// <param name="path">調べるファイルのパス。指定したパスが示すファイルが存在するときは、このファイルを上書きできるかどうか調べます。</param>
		/// <returns>ファイルを上書きできるか、同じ場所に新規に作れるときは<see langword="true"/>、それ以外は<see langword="false"/>。</returns>
		public static bool CanCreateFile( string path )
		{
			try {
				// A missing file returns true without checking the directory; an existing one is
				// opened for writing but never written, so its contents are untouched.
				if( System.IO.File.Exists( path ) ) {
					using( var stream = System.IO.File.Open( path, System.IO.FileMode.Open, System.IO.FileAccess.Write, System.IO.FileShare.Read ) ) {
						return true;
					}
				}
				else {
					return true;
				}
			}
			catch( Exception ex ) {
				Logger.WriteErrorLog( ex, "※ファイル出力可否確認結果" );
				return false;
			}
		}

		/// <summary>
		/// ファイルを作成できないとき、ファイル名へインデクスを付けた文字列を返します。
		/// </summary>
		/// <param name="path">調べるファイルのパス。指定したパスが示すファイルが存在するときは、このファイルを上書きできるかどうか調べます。</param>
		/// <returns>ファイルを上書きできるか、同じ場所に新規に作れるときは指定したパス、それ以外はファイル名へインデクスを付けた文字列。</returns>
		public static string IndexingPathIfCanNotCreate( string path )
		{
			int index = 1;
			var originalPath = path;
			// Candidates are checked in turn, b.txt then b (1).txt, b (2).txt and so on in the
			// same folder, until CanCreateFile succeeds; the index is always applied to the
			// original name, never stacked.
			while( CanCreateFile( path ) == false ) {
				path = System.IO.Path.Combine( System.IO.Path.GetDirectoryName( originalPath ),
											   string.Format( "{0} ({1}){2}", System.IO.Path.GetFileNameWithoutExtension( originalPath ), index, System.IO.Path.GetExtension( originalPath ) ) );
				index++;
			}

			return path;
		}

		/// <summary>
		/// システムへ登録されているフォント名から、WPFで使用する<see cref="FontFamily"/>クラスのインスタンスを返します。
		/// </summary>
		/// <param name="name">クラスのインスタンスを取得するフォント名称。</param>
		/// <returns>フォント名称から作られた<see cref="System.Windows.Media.FontFamily"/>クラスのインスタンス。該当するフォント名がなければ<see langword="null"/>。</returns>
		public static FontFamily FontFamilyOf( string name )
		{
			// Compares the name case-insensitively against every language-specific name of each
			// installed family and returns the first family with a match.
			return Fonts.SystemFontFamilies.FirstOrDefault(
				 item => item.FamilyNames.Values.Any( value => string.Compare( value, name, true ) == 0 ) );
		}

		/// <summary>
		/// アプリケーションの Resources フォルダに埋め込まれた画像を、凍結した<see cref="ImageSource"/>として返します。
		/// </summary>
		/// <param name="fileName">Resources フォルダ内の画像のファイル名。</param>
		/// <returns>読み込まれた画像。</returns>
		public static ImageSource ToImageSource( string fileName )
		{
			var image = new System.Windows.Media.Imaging.BitmapImage();
			image.BeginInit();
			// The pack URI is built from the executing assembly's name, so the image must be a
			// resource of this assembly under Resources.
			image.UriSource = new Uri( "pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Resources/" + fileName, UriKind.Absolute );
			// OnLoad decodes the whole image during EndInit, and Freeze then makes it read-only
			// and usable from other threads.
			image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
			image.EndInit();
			image.Freeze();
			return image;
		}

		/// <summary>
		/// 指定されたファイルのMD5ハッシュを計算してバイト配列で返します。
		/// </summary>
		/// <param name="path">MD5ハッシュを計算するファイルのパス。</param>
		/// <returns>MD5ハッシュのバイト配列。失敗したときは0バイトのバイト配列。</returns>
		public static byte[] GenerateFileDigest( string path )
		{
			try {
				using( var stream = System.IO.File.Open( path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read ) ) {
					return new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash( stream );
				}
			}
			catch {
				// Any open or read failure yields an empty array, which GenerateFileDigestString
				// turns into an empty string.
				return new byte[0];
			}
		}

		/// <summary>
		/// 指定されたファイルのMD5ハッシュを文字列で返します。
		/// </summary>
		/// <param name="path">MD5ハッシュを計算するファイルのパス。</param>
		/// <returns>32の16進数文字で構成されている文字列。失敗したときは<see cref="String.Empty"/>。</returns>
		public static string GenerateFileDigestString( string path )
		{
			// BitConverter gives hyphenated upper-case hex such as AB-01, and removing the hyphens
			// yields AB01.
			return BitConverter.ToString( GenerateFileDigest( path ) ).Replace( "-", string.Empty );
		}

		/// <summary>
		/// 指定した<see cref="DependencyObject"/>インスタンスが、指定した<paramref name="condition"/>を満たすビジュアル要素になるまで上位へ遡って返します。
		/// </summary>
		/// <param name="axis">範囲を特定する上位の要素。</param>
		/// <param name="condition">指定された<see cref="DependencyObject"/>が満たすべき条件。<see langword="null"/>が渡された場合は、WPFが<see cref="DependencyObject"/>を生成していればよい。</param>
		/// <returns><paramref name="condition"/>を満たす場合は渡されたインスタンス。そうでない場合はライブラリが判断したビジュアル要素またはナローオブジェクト。家系図の上位にこの手の要素がない場合は<see langword="null"/>。</returns>
		public static DependencyObject FindOwner( DependencyObject axis, Predicate<DependencyObject> condition )
		{
			if( axis == null ) {
				return null;
			}

			if( condition == null ) {
				// With no condition, the immediate parent is returned, even when it is null.
				condition = _ => true;
			}

			// The search starts at the parent, so axis itself is never tested. Condition is called
			// with null when axis is a root, so a custom condition must accept null; false there
			// ends the recursion with null.
			var parent = VisualTreeHelper.GetParent( axis );
			return condition( parent ) ? parent : FindOwner( parent, condition );
		}

		/// <summary>
		/// 指定した<see cref="DependencyObject"/>インスタンスが位置するビジュアルツリーの位置より以下で、指定した<paramref name="condition"/>をもつ子要素を見つけます。
		/// </summary>
		/// <param name="owner">子要素を検索する開始位置のインスタンス。</param>
		/// <param name="condition">見つける子要素が持つべき条件。渡されたインスタンスも条件を満たしていれば以降の検索は行われません。</param>
		/// <returns>見つかった要素。見つからなければ<see langword="null"/>。</returns>
		public static DependencyObject FindFirstElement( DependencyObject owner, Predicate<DependencyObject> condition )
		{
			if( owner == null ) {
				return null;
			}

			if( condition == null ) {
				condition = _ => true;
			}

			// Depth-first pre-order: each child is tested before its own subtree, owner itself is
			// never tested, and FirstOrDefault stops the lazy FindElements walk at its first hit.
			for( int index = 0; index < VisualTreeHelper.GetChildrenCount( owner ); index++ ) {
				var child = VisualTreeHelper.GetChild( owner, index );
				if( child != null ) {
					if( condition( child ) ) {
						return child;
					}
					var found = FindElements( child, condition ).FirstOrDefault();
					if( found != null ) {
						return found;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// 指定した<see cref="DependencyObject"/>インスタンスが位置するビジュアルツリーの位置より以下で、指定した<paramref name="condition"/>をもつ全ての子要素を返します。
		/// </summary>
		/// <param name="owner">子要素を検索する開始位置のインスタンス。</param>
		/// <param name="condition">見つける子要素が持つべき条件。渡されたインスタンスはこの条件の判定対象から除外されます。</param>
		/// <returns>見つかった全ての子要素。</returns>
		public static IEnumerable<DependencyObject> FindElements( DependencyObject owner, Predicate<DependencyObject> condition )
		{
			if( owner == null ) {
				yield break;
			}

			if( condition == null ) {
				condition = _ => true;
			}

			for( int index = 0; index < VisualTreeHelper.GetChildrenCount( owner ); index++ ) {
				var child = VisualTreeHelper.GetChild( owner, index );
				if( child != null ) {
					if( condition( child ) ) {
						// Each matching child is yielded before its descendants, giving
						// depth-first pre-order; owner itself is never yielded.
						yield return child;
					}
					// Each nesting level wraps another iterator, and results from the subtree are
					// tested against condition again before being passed up.
					foreach( var inner in FindElements( child, condition ) ) {
						if( condition( inner ) ) {
							yield return inner;
						}
					}
				}
			}
		}

		/// <summary>
		/// 要素の最大値を返します。要素の比較はデフォルトの比較を使用します。
		/// </summary>
		/// <typeparam name="ElementType">要素の型。</typeparam>
		/// <param name="sequence">最大値を検索する要素が含まれているシーケンス。</param>
		/// <returns><paramref name="sequence"/>に含まれている要素の最大値。</returns>
		public static ElementType MaximumElement<ElementType>( params ElementType[] sequence )
		{
			// Delegates to the comparer overload with the element itself as the key.
			return MaximumElement<ElementType, ElementType>( element => element, Comparer<ElementType>.Default, sequence );
		}

		/// <summary>
		/// 要素の最大値を返します。要素の比較はデフォルトの比較を使用します。
		/// </summary>
		/// <typeparam name="ElementType">要素の型。</typeparam>
		/// <param name="sequence">最大値を検索する要素が含まれているシーケンス。</param>
		/// <returns><paramref name="sequence"/>に含まれている要素の最大値。</returns>
		public static ElementType MaximumElement<ElementType>( IEnumerable<ElementType> sequence )
		{
			return MaximumElement<ElementType, ElementType>( element => element, Comparer<ElementType>.Default, sequence );
		}

		/// <summary>
		/// 要素の最大値を返します。
		/// </summary>
		/// <typeparam name="ElementType">要素の型。</typeparam>
		/// <typeparam name="KeyType">要素のキー値の型。</typeparam>
		/// <param name="keySelector">要素のキー値を取得するメソッド。</param>
		/// <param name="sequence">最大値を検索する要素が含まれているシーケンス。</param>
		/// <returns><paramref name="sequence"/>に含まれている要素の最大値。</returns>
		public static ElementType MaximumElement<ElementType, KeyType>( Func<ElementType, KeyType> keySelector, params ElementType[] sequence )
		{
			return MaximumElement<ElementType, KeyType>( keySelector, Comparer<KeyType>.Default, sequence );
		}

		/// <summary>
		/// 要素の最大値を返します。
		/// </summary>
		/// <typeparam name="ElementType">要素の型。</typeparam>
		/// <typeparam name="KeyType">要素のキー値の型。</typeparam>
		/// <param name="keySelector">要素のキー値を取得するメソッド。</param>
		/// <param name="sequence">最大値を検索する要素が含まれているシーケンス。</param>
		/// <returns><paramref name="sequence"/>に含まれている要素の最大値。</returns>
		public static ElementType MaximumElement<ElementType, KeyType>( Func<ElementType, KeyType> keySelector, IEnumerable<ElementType> sequence )
		{
			return MaximumElement<ElementType, KeyType>( keySelector, Comparer<KeyType>.Default, sequence );
		}

		/// <summary>
		/// 要素の最大値を返します。
		/// </summary>
		/// <typeparam name="ElementType">要素の型。</typeparam>
		/// <typeparam name="KeyType">要素のキー値の型。</typeparam>
		/// <param name="keySelector">要素のキー値を取得するメソッド。</param>
		/// <param name="keyComparer">キー値を比較して最大値を判定するメソッド。</param>
		/// <param name="sequence">最大値を検索する要素が含まれているシーケンス。</param>
		/// <returns>
		/// <paramref name="sequence"/>に含まれている要素の最大値。
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="keySelector"/>は<see langword="null"/>です。</exception>
		public static ElementType MaximumElement<ElementType, KeyType>( Func<ElementType, KeyType> keySelector, IComparer<KeyType> keyComparer, IEnumerable<ElementType> sequence )
		{
			if( keySelector == null ) {
				throw new ArgumentNullException( "keySelector" );
			}

			if( keyComparer == null ) {
				keyComparer = Comparer<KeyType>.Default;
			}

			// OrderBy is stable, so Last returns the last of several equal maxima; keys 3, 7, 7
			// return the second 7. An empty sequence makes Last throw InvalidOperationException.
			return sequence.OrderBy( keySelector, keyComparer ).Last();
		}

		/// <summary>
		/// 要素の最小値を返します。要素の比較はデフォルトの比較を使用します。
		/// </summary>
		/// <typeparam name="ElementType">要素の型。</typeparam>
		/// <param name="sequence">最小値を検索する要素が含まれているシーケンス。</param>
		/// <returns><paramref name="sequence"/>に含まれている要素の最小値。</returns>
		public static ElementType MinimumElement<ElementType>( params ElementType[] sequence )
		{
			return MinimumElement<ElementType, ElementType>( element => element, Comparer<ElementType>.Default, sequence );
		}

		/// <summary>
		/// 要素の最小値を返します。要素の比較はデフォルトの比較を使用します。
		/// </summary>
		/// <typeparam name="ElementType">要素の型。</typeparam>
		/// <param name="sequence">最小値を検索する要素が含まれているシーケンス。</param>
		/// <returns><paramref name="sequence"/>に含まれている要素の最小値。</returns>
		public static ElementType MinimumElement<ElementType>( IEnumerable<ElementType> sequence )
		{
			return MinimumElement<ElementType, ElementType>( element => element, Comparer<ElementType>.Default, sequence );
		}

		/// <summary>
		/// 要素の最小値を返します。
		/// </summary>
		/// <typeparam name="ElementType">要素の型。</typeparam>
		/// <typeparam name="KeyType">要素のキー値の型。</typeparam>
		/// <param name="keySelector">要素のキー値を取得するメソッド。</param>
		/// <param name="sequence">最小値を検索する要素が含まれているシーケンス。</param>
		/// <returns><paramref name="sequence"/>に含まれている要素の最小値。</returns>
		public static ElementType MinimumElement<ElementType, KeyType>( Func<ElementType, KeyType> keySelector, params ElementType[] sequence )
		{
			return MinimumElement<ElementType, KeyType>( keySelector, Comparer<KeyType>.Default, sequence );
		}

		/// <summary>
		/// 要素の最小値を返します。
		/// </summary>
		/// <typeparam name="ElementType">要素の型。</typeparam>
		/// <typeparam name="KeyType">要素のキー値の型。</typeparam>
		/// <param name="keySelector">要素のキー値を取得するメソッド。</param>
		/// <param name="sequence">最小値を検索する要素が含まれているシーケンス。</param>
		/// <returns><paramref name="sequence"/>に含まれている要素の最小値。</returns>
		public static ElementType MinimumElement<ElementType, KeyType>( Func<ElementType, KeyType> keySelector, IEnumerable<ElementType> sequence )
		{
			return MinimumElement<ElementType, KeyType>( keySelector, Comparer<KeyType>.Default, sequence );
		}

		/// <summary>
		/// 要素の最小値を返します。
		/// </summary>
		/// <typeparam name="ElementType">要素の型。</typeparam>
		/// <typeparam name="KeyType">要素のキー値の型。</typeparam>
		/// <param name="keySelector">要素のキー値を取得するメソッド。</param>
		/// <param name="comparer">キー値を比較して最小値を判定するメソッド。</param>
		/// <param name="sequence">最小値を検索する要素が含まれているシーケンス。</param>
		/// <returns>
		/// <paramref name="sequence"/>に含まれている要素の最小値。
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="keySelector"/>は<see langword="null"/>です。</exception>
		public static ElementType MinimumElement<ElementType, KeyType>( Func<ElementType, KeyType> keySelector, IComparer<KeyType> comparer, IEnumerable<ElementType> sequence )
		{
			if( keySelector == null ) {
				throw new ArgumentNullException( "keySelector" );
			}

			if( comparer == null ) {
				comparer = Comparer<KeyType>.Default;
			}

			// First on the stable ordering returns the earliest of several equal minima; an empty
			// sequence makes First throw InvalidOperationException.
			return sequence.OrderBy( keySelector, comparer ).First();
		}

		/// <summary>
		/// Windowsで定義されているグローバルなプロキシ設定を取得して返します。
		/// </summary>
		/// <returns>取得した情報。グローバルプロキシが構成されていない場合は<see langword="null"/>。</returns>
		public static WebProxySetting GetGlobalWebProxySetting()
		{
			try {
				const string ProxySettingPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
				using( var registry = Registry.CurrentUser.OpenSubKey( ProxySettingPath ) ) {
					// A missing ProxyEnable value defaults to 0 and counts as disabled.
					if( registry == null || (int)registry.GetValue( "ProxyEnable", 0 ) == 0 ) {
						return null;
					}

					var configuration = registry.GetValue( "ProxyServer" ) as string;
					if( string.IsNullOrEmpty( configuration ) ) {
						return null;
					}

					var proxyServers = configuration.Split(';')
						.Aggregate( new Dictionary<string, Uri>(), ( result, item ) => {
							var definition = item.Split( '=' );
							if( definition.Length == 1 ) {
								 result.Add( "common", new Uri( ( Regex.IsMatch( definition[0], "^.+://" ) ? string.Empty : "http://" ) + definition[0] ) );
							}
							else {
								 result.Add( definition[0], new Uri( definition[1].StartsWith( definition[0] ) ? definition[1] : string.Format( "{0}://{1}", definition[0], definition[1] ) ) );
							}

							return result;
						} );

					var dontUseAddress = registry.GetValue( "ProxyOverride", string.Empty ) as string;
					// ProxyOverride is the bypass list; whether it contains <local> is passed as
					// the second constructor argument.
					return new WebProxySetting( proxyServers, dontUseAddress.Contains( @"<local>" ) );
				}
			}
			catch( Exception ex ) {
				Logger.WriteErrorLog( ex );
			}

			return null;
		}

		/// <summary>
		/// 文字列を、秒数ベースの時間値へ変換します。
		/// </summary>
		/// <param name="value">変換する文字列。</param>
		/// <returns><paramref name="value"/>を変換した<see cref="System.TimeSpan"/>。変換に失敗したときは<see langword="null"/>。</returns>
		public static TimeSpan? SecondsBasedStringToTimeSpan( this string value )
		{
			if( string.IsNullOrWhiteSpace( value ) ) {
				return null;
			}

			// The text is narrowed first so full-width digits and signs are accepted. The format
			// is an optional sign, optional minutes and colon, one to four second digits and up to
			// seven fraction digits.
			var match = Regex.Match( NarrowString( value ), @"^(?<sign>[+-])?((?<minutes>\d+):)?(?<seconds>\d{1,4})(?<mseconds>\.\d{1,7})?$" );
			if( match.Success ) {
				// A minutes value above Int32.MaxValue makes Convert.ToInt32 throw
				// OverflowException, which is not caught here.
				var minutes = match.Groups["minutes"].Success ? Convert.ToInt32( match.Groups["minutes"].Value ) : 0;
				var seconds = match.Groups["seconds"].Success ? Convert.ToInt32( match.Groups["seconds"].Value ) : 0;
				var mseconds = match.Groups["mseconds"].Success ? Convert.ToDouble( "0" + match.Groups["mseconds"].Value ) : 0d;
				// Example: -1:05.25 gives 1 minute, 5 seconds and 250 milliseconds, then is
				// negated. Precision beyond milliseconds is lost, and seconds up to 9999 are
				// normalised by TimeSpan into minutes and hours.
				var result = new TimeSpan( 0, 0, minutes, seconds, TimeSpan.FromSeconds( mseconds ).Milliseconds );
				return match.Groups["sign"].Value == "-" ? result.Negate() : result;
			}
			else {
				return null;
			}
		}

		/// <summary>
		/// 指定した文字列が、<see cref="SecondsBasedStringToTimeSpan"/>メソッドで変換できる文字列かを判定します。
		/// </summary>
		/// <param name="value">判定する文字列。</param>
		/// <returns><paramref name="value"/>が、<see cref="SecondsBasedStringToTimeSpan"/>メソッドで正しく処理できる文字列であれば<see langword="true"/>、そうでなければ<see langword="false"/>。</returns>
		public static bool IsKnownSecondsBasedString( string value )
		{
			// Uses the same pattern as SecondsBasedStringToTimeSpan; without that method's null
			// check, a null value reaches Regex.IsMatch, which throws ArgumentNullException.
			return Regex.IsMatch( NarrowString( value ), @"^(?<sign>[+-])?((?<minutes>\d+):)?(?<seconds>\d{1,4})(?<mseconds>\.\d{1,7})?$" );
		}

		/// <summary>
		/// 16進数文字列からバイト配列を生成します。
		/// </summary>
		/// <param name="value">生成元になる文字列。</param>
		/// <returns>変換された配列。変換に失敗したときは<see langword="null"/>。</returns>
		public static byte[] HexStringToBytes( string value )
		{
			// Odd lengths and strings shorter than two characters are rejected up front.
			if( string.IsNullOrEmpty( value ) || value.Length < 2 || value.Length % 2 != 0 ) {
				return null;
			}

			var result = new List<byte>( value.Length / 2 );
			for( int position = 0; position < value.Length; position += 2 ) {
				byte convertedValue;
				// Each pair is parsed separately, so 0aFF gives 0A, FF. HexNumber allows
				// surrounding white space, so a pair such as " A" parses as 0A, while any other
				// non-hex pair returns null.
				if( byte.TryParse( value.Substring( position, 2 ), NumberStyles.HexNumber, null, out convertedValue ) ) {
					result.Add( convertedValue );
				}
				else {
					return null;
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// 文字列から、小節を示す設定値を取得して返します。
		/// </summary>
		/// <param name="value">変換する文字列。小節:拍:刻 の形式で指定し、拍と刻は省略することができます。また記号は全角を使用できます。
		/// たとえば 5 と指定すると、5小節0拍0刻になります。10:3.63 と指定すると、10小節3拍63刻になります。</param>
		/// <returns>小節を示す設定値。変換に失敗したときは <see langword="null" />。</returns>
		public static MissionAssistant.Measure? StringToMeasure( this string value )
		{
			if( string.IsNullOrWhiteSpace( value ) ) {
				return null;
			}

			// Accepts bars, optionally followed by a colon, one or two beat digits, and optionally
			// a dot with one to three tick digits, after full-width symbols are narrowed.
			var match = Regex.Match( NarrowString( value ), @"^(?<bars>\d+)(:(?<beats>\d{1,2})(\.(?<ticks>\d{1,3}))?)?$" );
			if( match.Success ) {
				const int DefaultMinimumBars = 0;
				const int DefaultMinimumBeats = 1;
				const int DefaultMinimumTicks = 0;

				var bars = match.Groups["bars"].Success ? Convert.ToInt32( match.Groups["bars"].Value ) : DefaultMinimumBars;
				bars = bars < 0 ? DefaultMinimumBars : bars;

				// Missing or zero beats become 1, so 5 gives (5, 1, 0), 10:0 gives (10, 1, 0) and
				// 10:3.63 gives (10, 3, 63).
				var beats = match.Groups["beats"].Success ? Convert.ToInt32( match.Groups["beats"].Value ) : DefaultMinimumBeats;
				beats = beats < DefaultMinimumBeats ? DefaultMinimumBeats : beats;

				var ticks = match.Groups["ticks"].Success ? Convert.ToInt32( match.Groups["ticks"].Value ) : DefaultMinimumTicks;
				ticks = ticks < 0 ? DefaultMinimumTicks : ticks;

				return new MissionAssistant.Measure( bars, beats, ticks );
			}
			else {
				return null;
			}
		}

		/// <summary>
		/// GDIpの<see cref="System.Drawing.Bitmap"/>を WPFの<see cref="System.Windows.Media.Imaging.BitmapSource"/>へ変換して返します。
		/// </summary>
		/// <param name="bitmap">変換する<see cref="System.Drawing.Bitmap"/>。</param>
		/// <param name="freezesResult">変換後の <see cref="System.Windows.Media.Imaging.BitmapSource"/> を <see cref="Freezable.Freeze"/> するかどうか。</param>
		/// <returns>変換した <see cref="System.Windows.Media.Imaging.BitmapSource"/>。エラーが発生したり<paramref name="bitmap"/>が null の場合は<see langword="null"/>。</returns>
		public static System.Windows.Media.Imaging.BitmapSource GDIpBitmapToBitmapSource( System.Drawing.Bitmap bitmap, bool freezesResult = true )
		{
			var handle = IntPtr.Zero;
			try {
				// GetHbitmap creates a GDI bitmap owned by the caller; the finally block releases
				// it with DeleteObject once the BitmapSource has been created.
				handle = bitmap.GetHbitmap();
				var bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap( handle, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions() );
				if( freezesResult == true ) {
					bitmapSource.Freeze();
				}

				return bitmapSource;
			}
			catch {
				// A null bitmap or any conversion error returns null; if GetHbitmap itself failed,
				// handle is still zero, so nothing is deleted.
				return null;
			}
			finally {
				if( handle != IntPtr.Zero ) {
					DeleteObject( handle );
				}
			}
		}

		/// <summary>
		/// Frees the GDI object handle produced by GetHbitmap.
		/// </summary>
		[DllImport( @"Gdi32.dll" )]
		private static extern bool DeleteObject( IntPtr hObject );

		/// <summary>
		/// ユーザーのダウンロード先フォルダーのパスを返します。
		/// </summary>
		/// <returns>成功した場合は、ダウンロードフォルダのパス。失敗した場合は、ドライブのルートパスを返します。</returns>
		public static string GetDownloadsFolderPath()
		{
			try {
				// On systems whose major version is below 6, the personal documents folder is
				// returned instead.
				if( Environment.OSVersion.Version.Major >= 6 ) {
					IntPtr pathPtr;
					// A zero return means success. The string is allocated with CoTaskMem, so it
					// is copied into a managed string before being freed.
					if( SHGetKnownFolderPath( new Guid( "{374DE290-123F-4565-9164-39C4925E467B}" ), 0, IntPtr.Zero, out pathPtr ) == 0 ) {
						var path = Marshal.PtrToStringUni( pathPtr );
						Marshal.FreeCoTaskMem( pathPtr );
						return path;
					}
					else {
						return @"C:\";
					}
				}
				else {
					return Environment.GetFolderPath( Environment.SpecialFolder.Personal );
				}
			}
			catch( Exception ) {
				return @"C:\";
			}
		}

		/// <summary>
		/// Returns an HRESULT and writes the folder path as a CoTaskMem-allocated Unicode string
		/// that the caller must free.
		/// </summary>
		[DllImport( @"Shell32.dll" )]
		private static extern int SHGetKnownFolderPath(
			[MarshalAs( UnmanagedType.LPStruct )] Guid rfid,
			uint dwFlags,
			IntPtr hToken,
			out IntPtr pszPath
		);

		/// <summary>
		/// 指定した位置を基準にウインドウを配置し、画面の作業領域からはみ出さないように調整します。
		/// </summary>
		/// <param name="window">配置するウインドウ。</param>
		/// <param name="x">配置位置の水平座標（デバイス座標）。ウインドウの水平中央がこの位置になります。</param>
		/// <param name="y">配置位置の垂直座標（デバイス座標）。ウインドウの上端がこの位置になります。</param>
		public static void AdjustWindowLocation( Window window, double x, double y )
		{
			// The transform's M11 and M22 convert DIPs to device pixels, so dividing by them
			// converts device coordinates back; at a 1.5 scale, x 600 and width 200 give Left 400
			// - 100 = 300.
			window.Left = x / matrix.Value.M11 - ( window.Width / 2.0 );
			window.Top = y / matrix.Value.M22;

			// 位置調整
			var rect = new System.Drawing.Rectangle( (int)( window.Left * matrix.Value.M11 ), (int)( window.Top * matrix.Value.M22 ), (int)( window.Width * matrix.Value.M11 ), (int)( window.Height * matrix.Value.M22 ) );
			// Clamping uses the working area of the screen that contains the window's device
			// rectangle.
			var screen = System.Windows.Forms.Screen.GetWorkingArea( rect );

			// Horizontal clamp: a window sticking out on the left but fitting is moved to the left
			// edge; one sticking out on the right is moved so its right edge meets the working
			// area's right edge.
			if( ( rect.Left + rect.Width < screen.Right ) && ( rect.Left < screen.Left ) ) {
				window.Left = screen.Left / matrix.Value.M11;
			}
			else if( ( rect.Left > screen.Left ) && ( rect.Left > ( screen.Right - rect.Width ) ) ) {
				window.Left = ( screen.Right - rect.Width ) / matrix.Value.M11;
			}

			// The vertical clamp follows the same rules with top and bottom.
			if( ( rect.Top + rect.Height < screen.Bottom ) && ( rect.Top < screen.Top ) ) {
				window.Top = screen.Top / matrix.Value.M22;
			}
			else if( ( rect.Top > screen.Top ) && ( rect.Top > ( screen.Bottom - rect.Height ) ) ) {
				window.Top = ( screen.Bottom - rect.Height ) / matrix.Value.M22;
			}
		}

		/// <summary>
		/// Built on the first ColorFrom call by reflecting over the static Colors properties, keyed
		/// by property name such as Red.
		/// </summary>
		private static readonly Lazy<Dictionary<string, Color>> regulatedColors = new Lazy<Dictionary<string, Color>>( () => {
			return typeof( Colors ).GetProperties( BindingFlags.Public | BindingFlags.Static ).Aggregate(
				 new Dictionary<string, Color>(), ( result, item ) => result.AddAndReturn( item.Name, (Color)item.GetValue( null, null ) ) );
		} );

		private static readonly Lazy<Matrix> matrix = new Lazy<Matrix>( () => {
			// Computed once from the main window's presentation source and never refreshed, so
			// first use must come after the main window is connected to one, and later DPI changes
			// are not reflected.
			return System.Windows.PresentationSource.FromVisual( System.Windows.Application.Current.MainWindow ).CompositionTarget.TransformToDevice;
		} );
	}
}
