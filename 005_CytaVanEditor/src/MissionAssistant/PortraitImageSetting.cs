/*
 * Describes one portrait image for the character window: where the image lives, its id, title,
 * keywords, comment, focus point, closeup and preview rectangles, related product codes and use. A
 * setting is filled either from an XML element or, through ResetBy, from a SimpleSetting whose
 * keys have other names, and missing or unparsable values fall back to defaults. ImageSource loads
 * the image on first read, cropped to CloseupRange, and caches it until Discard, which ResetBy
 * calls. PreviewRange falls back to CloseupRange, and EstimatePreviewBox fits it to an actual
 * image size.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant {
    /// <summary>
    /// 座標軸にのみ意味を持たせるための識別型。値は最小が0、最大が1として実数値を指定するか絶対座標指定とするかを切り替えて用いる
    /// </summary>
    [DebuggerDisplay("X={X.Value} Y={Y.Value}")]
    public struct FocusPoint {
        /// <summary>
        /// 切り替え可能な座標情報。ダブル型として絶対座標値か、0から1の間の割合を定義する。
        /// </summary>
        public struct Unit {
            public double Value {
                get; private set;
            }

            public bool IsAbsolute {
                get; private set;
            }

            /// <summary>
            /// A ratio is clamped to 0..1, while an absolute value is kept as given: new Unit(1.7)
            /// holds 1.0, new Unit(-0.2) holds 0, and new Unit(300, true) holds 300.
            /// </summary>
            public Unit
                (double value, bool isAbsolute = false) : this() {
                Value = isAbsolute ? value : Math.Min(1.0, Math.Max(0, value));
                IsAbsolute = isAbsolute;
            }

            /// <summary>
            /// Doubles convert as ratios, so FocusPoint(double, double) and FocusPoint(Point) clamp
            /// both axes; a Point of (120, 40) becomes (1, 1).
            /// </summary>
            public static implicit operator Unit
                (double value) {
                return new Unit(value);
            }
        }

        public Unit X {
            get; set;
        }

        public Unit Y {
            get; set;
        }

        public FocusPoint
            (Unit x, Unit y) : this() {
            X = x;
            Y = y;
        }

        public FocusPoint
            (double x, double y) : this() {
            X = x;
            Y = y;
        }

        public FocusPoint
            (Point source) : this() {
            X = source.X;
            Y = source.Y;
        }

        public static Unit MakeUnit
            (double value, bool isAbsolute = false) {
            return new Unit(value, isAbsolute);
        }
    }

    /// <summary>
    /// キャラ窓の定型イメージの情報1個分を定義する
    /// </summary>
    [DebuggerDisplay("{Title} ({ImagePath})")]
    public sealed class PortraitImageSetting {
        #region static/const 
        /// <summary>
        /// Built from an empty path and no setting, so it takes every default: Id Null, Title
        /// Resources.Fragment_None, the keywords auto-tag and unofficial, focus (0.5, 0) and
        /// Reducible true.
        /// </summary>
        public static readonly PortraitImageSetting Null = new PortraitImageSetting(string.Empty, null);

        /// <summary>
        /// Prefix of embedded-resource pack URIs, which PreservableImagePath swaps with the
        /// storable prefix on the next line.
        /// </summary>
        private const string innerProtocol = "pack://application:,,,/Resources/";
        private const string outerProtocol = "app://Images/";

        /// <summary>
        /// Fallback preview rectangles that ResetBy uses when Preview is missing or unparsable. The
        /// first entry sharing any code with RelatedPackages wins, so the order of entries decides
        /// overlaps.
        /// </summary>
        private static readonly IEnumerable<ViewRangeSource> defaultViewRangeDefinitions = new ViewRangeSource[]
        {
            new ViewRangeSource(new Int32Rect(22, 26, 212, 212), new Guid("01b54a3e-cb58-4418-a435-2bac87450350"),
                new Guid("8a5e4622-8dbe-4f92-81f4-76eedf996526"), new Guid("4f486d70-cec1-4526-ae13-00f8477ef2c6"),
                new Guid("aff1631c-7702-4a08-aa16-0497f88be3fa"), new Guid("f19c3b91-7b4e-488b-abf9-9b3b0bd43433")),
            new ViewRangeSource(new Int32Rect(0, 27, 200, 200), new Guid("01b54a3e-cb58-4418-a435-2bac87450350"),
                new Guid("8a5e4622-8dbe-4f92-81f4-76eedf996526"), new Guid("4f486d70-cec1-4526-ae13-00f8477ef2c6"),
                new Guid("aff1631c-7702-4a08-aa16-0497f88be3fa"), new Guid("f19c3b91-7b4e-488b-abf9-9b3b0bd43433")),
            new ViewRangeSource(new Int32Rect(22, 18, 212, 212), new Guid("4cf13e09-f8d5-4d1d-bb00-ea277498a8bb"), new Guid("c3d823ef-6fcb-49fe-8f15-7d75df289550")),
            new ViewRangeSource(new Int32Rect(47, 6, 158, 158), new Guid("326e56c5-e004-4dce-bf33-1f088fc0020a"), new Guid("64e3d9ea-ea18-4d40-bb84-62a2c4369865")),
            new ViewRangeSource(new Int32Rect(83, 0, 212, 212), new Guid("203bc6fd-ae5b-48ef-a1e3-36f1890858c8"), new Guid("7792c2de-9c6b-4d35-b5a2-7e5aabe93dc5"), new Guid("f975b5e7-7fa5-4252-809b-f91f970ef13e")),
            new ViewRangeSource(new Int32Rect(0, 0, 200, 200), new Guid("BF61D608-F6D3-4658-AD17-73931CC4FF37")),
            new ViewRangeSource(new Int32Rect(0, 0, 200, 200), new Guid("21D769E3-133C-488E-8CEB-FCCB416ECCF3")),
            new ViewRangeSource(new Int32Rect(0, 56, 200, 200), new Guid("34D240F6-4CC4-4555-A75C-08307DE11CC9")),
            new ViewRangeSource(new Int32Rect(20, 0, 164, 164), new Guid("8607D75F-074C-463F-878A-D3E6C70D5219")),
            new ViewRangeSource(new Int32Rect(0, 0, 200, 200), new Guid("FF6C73E2-984C-4A6D-8F6C-6CE3A14CC892")),
            new ViewRangeSource(new Int32Rect(0, 0, 200, 200), new Guid("C76C1E3D-D81E-43AD-9C48-453E3709BC1C")),
            new ViewRangeSource(new Int32Rect(0, 0, 200, 200), new Guid("7413204B-8C13-4359-A361-654B80D7D696")),
        };
        #endregion

        private Int32Rect previewRange;

        #region Public properties
        public string ImagePath { get; private set; }

        internal string PreservableImagePath {
            get { return this.IsOfficial ? this.ImagePath.Replace(innerProtocol, outerProtocol) : Path.GetFileName(this.ImagePath); }
            set {
                // Blank values are ignored. The setter also sets IsOfficial, and a non-official
                // name is always resolved in PortraitImageServer.UserFolderPath, whatever folder
                // the image came from.
                if (!string.IsNullOrWhiteSpace(value)) {
                    this.IsOfficial = value.StartsWith(outerProtocol);
                    this.ImagePath = this.IsOfficial ? value.Replace(outerProtocol, innerProtocol) : Path.Combine(PortraitImageServer.UserFolderPath, value);
                }
            }
        }

        private BitmapSource imageSource;

        public string Id { get; private set; }

        public string Title { get; private set; }

        public string[] Keywords { get; private set; }

        public string Comment { get; private set; }

        /// <summary>
        /// イメージの焦点を拡大表示した時の画面中央(UIにおける中央位置)とするにあたっての座標。
        /// よって画面で表示中の座標そのものを示すわけではない。
        /// </summary>
        public FocusPoint Focus { get; private set; }

        public bool Reducible { get; private set; }

        /// <summary>
        /// イメージから切り出して表示する範囲
        /// </summary>
        public Int32Rect CloseupRange { get; private set; }

        /// <summary>
        /// プレビュー表示に使う範囲。未指定の場合はCloseupRangeを用いる
        /// </summary>
        public Int32Rect PreviewRange {
            get { return this.previewRange.IsEmpty ? this.CloseupRange : this.previewRange; }
        }

        /// <summary>
        /// 当該キャラ窓に関連する製品パッケージのコード一覧
        /// </summary>
        public IEnumerable<Guid> RelatedPackages { get; private set; }

        /// <summary>
        /// 指定があればその値、なければRelatedPackagesが1個以上ある場合にtrueとする。
        /// </summary>
        public bool IsTypical { get; private set; }

        /// <summary>
        /// 埋め込みリソースのイメージであればtrue。
        /// </summary>
        public bool IsOfficial { get; private set; }

        public bool IsSecondaryOfficial { get; private set; }

        public PortraitImageUse Use { get; private set; }

        public bool HasExistingImage {
            // An official image counts as existing without the resource being checked.
            get { return this.IsOfficial || File.Exists(this.ImagePath); }
        }

        public BitmapSource ImageSource {
            get {
                // The bitmap is loaded once and kept until Discard; a failed load leaves it null,
                // so the next read tries again.
                if ((this.imageSource == null) && this.HasExistingImage) {
                    try {
                        // An existing file is preferred; otherwise the path is read as an
                        // application resource URI.
                        using (var stream = (File.Exists(this.ImagePath) ? File.Open(this.ImagePath, FileMode.Open, FileAccess.Read, FileShare.Read) : Application.GetResourceStream(new Uri(this.ImagePath)).Stream)) {
                            var temporary = new BitmapImage();
                            temporary.BeginInit();
                            temporary.CreateOptions = BitmapCreateOptions.None;
                            // OnLoad decodes the whole stream during EndInit, so the using block
                            // can close the stream afterwards.
                            temporary.CacheOption = BitmapCacheOption.OnLoad;
                            temporary.StreamSource = stream;
                            // Crops to CloseupRange; an empty rectangle keeps the whole image.
                            temporary.SourceRect = this.CloseupRange;
                            temporary.EndInit();
                            // Freezing makes the bitmap read-only and usable from other threads.
                            temporary.Freeze();
                            this.imageSource = temporary;
                        }
                    } catch (Exception exception) {
                        Logger.WriteErrorLog(exception, "キャラ窓イメージロード時");
                    }
                }
                return this.imageSource;
            }
        }
        #endregion

        #region Constructors
        public PortraitImageSetting
            (string imagePath, XElement settingSource, bool isOfficial = false) {
            // Without a setting element, the image is treated as an unofficial, auto-tagged one.
            if (settingSource == null) {
                settingSource = new XElement("Image", new XAttribute("Keywords", "auto-tag,unofficial"));
            }

            this.ImagePath = imagePath;

            var id = settingSource.AttributeOf("Id");
            // Id and Title fall back to the file name, and when there is no path, to Null and
            // Resources.Fragment_None.
            this.Id = string.IsNullOrWhiteSpace(id) ? (string.IsNullOrWhiteSpace(this.ImagePath) ? "Null" : Path.GetFileName(this.ImagePath)) : id;

            var title = settingSource.AttributeOf("Title");
            this.Title = string.IsNullOrWhiteSpace(title) ? (string.IsNullOrWhiteSpace(this.ImagePath) ? Resources.Fragment_None : Path.GetFileName(this.ImagePath)) : title;

            // RemoveEmptyEntries runs before the trim, so "a, b" gives a and b, but a piece of
            // only spaces survives as an empty keyword.
            this.Keywords = settingSource.AttributeOf("Keywords").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(token => token.Trim()).ToArray();
            // Each Package element's Code must be a GUID string; otherwise new Guid throws and the
            // exception leaves the constructor.
            this.RelatedPackages = settingSource.ElementOf("RelatedPackages").Elements("Package").Select(item => new Guid(item.AttributeOf("Code"))).ToArray();

            var typical = false;
            // An explicit Typical value wins; without one, a setting with any related package is
            // typical.
            this.IsTypical = bool.TryParse(settingSource.AttributeOf("Typical"), out typical) ? typical : this.RelatedPackages.Any();

            var message = settingSource.ElementOf("Comment");
            this.Comment = message.IsNullElement() ? this.Title : message.Value;

            try {
                // A number without a fraction becomes an absolute coordinate, and one with a
                // fraction becomes a clamped ratio. So "120, 0.35" gives X absolute 120 and Y
                // ratio 0.35, and "1.5, 2" gives X ratio 1.0 and Y absolute 2. A failed match
                // throws only to reach the default below.
                var match = settingSource.AttributeOf("Focus").Match(@"(?<x>\d+(?<xf>\.\d+)?)\s*,\s*(?<y>\d+(?<yf>\.\d+)?)");
                if (!match.Success) {
                    throw new Exception();
                }
                this.Focus = new FocusPoint(FocusPoint.MakeUnit(double.Parse(match.Groups["x"].Value), !match.Groups["xf"].Success), FocusPoint.MakeUnit(double.Parse(match.Groups["y"].Value), !match.Groups["yf"].Success));
            } catch {
                // Default focus is the horizontal centre at the top edge, both given as ratios.
                this.Focus = new FocusPoint(0.5, 0.0);
            }

            var reducible = false;
            // Reducible is true unless the attribute parses as a boolean.
            this.Reducible = bool.TryParse(settingSource.AttributeOf("Reducible"), out reducible) ? reducible : true;

            try {
                // A missing or unparsable value leaves CloseupRange empty on this new instance,
                // which means the whole image.
                this.CloseupRange = Int32Rect.Parse(settingSource.AttributeOf("CloseupRange"));
            } catch {
            }

            try {
                // A missing value leaves previewRange empty, so PreviewRange returns CloseupRange.
                this.previewRange = Int32Rect.Parse(settingSource.AttributeOf("PreviewRange"));
            } catch {
            }

            // This TryParse is case-sensitive and leaves the default PortraitImageUse value when
            // parsing fails.
            Enum.TryParse(settingSource.AttributeOf("Use"), out PortraitImageUse use);
            this.Use = use;
            // Of the two constructors, only this one sets IsOfficial; ResetBy does not change it.
            this.IsOfficial = isOfficial;
        }

        public PortraitImageSetting
            (string imagePath, SimpleSetting settingSource, bool isSecondaryOfficial) {
            this.ResetBy(imagePath, settingSource);

            this.IsSecondaryOfficial = isSecondaryOfficial;
        }

        public void ResetBy
            (string imagePath, SimpleSetting settingSource) {
            if ((settingSource == null) || !settingSource.IsValid) {
                // A missing or invalid setting is replaced with a one-section default that marks
                // the image as auto-tagged and unofficial.
                settingSource = SimpleSetting.Parse(null, "[Image]\r\nKeywords=auto-tag,unofficial");
            }

            this.ImagePath = imagePath;
            // Only the first section is read, and its keys differ from the XML form: Message,
            // Center, View and Preview.
            settingSource = settingSource.First() as SimpleSetting;

            var id = settingSource["Id"];
            this.Id = string.IsNullOrWhiteSpace(id) ? Path.GetFileName(this.ImagePath) : id;

            var title = settingSource["Title"];
            this.Title = string.IsNullOrWhiteSpace(title) ? Path.GetFileName(this.ImagePath) : title;

            this.Keywords = settingSource["Keywords"].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(token => token.Trim()).ToArray();

            // Images whose directory equals the user folder, compared ignoring case, get no
            // related packages, so they are typical only when Typical says so. Elsewhere, codes
            // may be separated by commas or semicolons, and a code that is not a GUID throws out
            // of ResetBy.
            this.RelatedPackages = (string.Compare(Path.GetDirectoryName(imagePath), PortraitImageServer.UserFolderPath, true) != 0) ? settingSource["RelatedPackages"].Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(item => new Guid(item)).ToArray() : Enumerable.Empty<Guid>();

            var isTypical = false;
            this.IsTypical = bool.TryParse(settingSource["Typical"], out isTypical) ? isTypical : this.RelatedPackages.Any();

            var message = settingSource["Message"];
            this.Comment = string.IsNullOrWhiteSpace(message) ? this.Title : message;

            try {
                var match = settingSource["Center"].Match(@"(?<x>\d+(?<xf>\.\d+)?)\s*,\s*(?<y>\d+(?<yf>\.\d+)?)");
                if (!match.Success) {
                    throw new Exception();
                }
                this.Focus = new FocusPoint(FocusPoint.MakeUnit(double.Parse(match.Groups["x"].Value), !match.Groups["xf"].Success), FocusPoint.MakeUnit(double.Parse(match.Groups["y"].Value), !match.Groups["yf"].Success));
            } catch {
                this.Focus = new FocusPoint(0.5, 0.0);
            }

            var reducible = false;
            this.Reducible = bool.TryParse(settingSource["Reducible"], out reducible) ? reducible : true;

            try {
                // Because ResetBy can run on an existing instance, a View that fails to parse
                // keeps the previous CloseupRange.
                this.CloseupRange = Int32Rect.Parse(settingSource["View"]);
            } catch {
            }

            try {
                this.previewRange = Int32Rect.Parse(settingSource["Preview"]);
            } catch {
                // Without a Preview value, the rectangle of the first table entry sharing a
                // product code is used; with no match, previewRange keeps its earlier value, which
                // is empty on a new instance.
                if (!this.RelatedPackages.IsNullOrEmpty()) {
                    var closedFrame = defaultViewRangeDefinitions.FirstOrDefault(item => !this.RelatedPackages.Intersect(item.ProductCodes).IsNullOrEmpty());
                    if (closedFrame != null) {
                        this.previewRange = closedFrame.Range;
                    }
                }
            }

            Enum.TryParse(settingSource["Use"], out PortraitImageUse use);
            this.Use = use;

            // Drops the cached bitmap so the next ImageSource read uses the new path and
            // CloseupRange.
            this.Discard();
        }
        #endregion

        #region Public methods
        public void Discard() {
            this.imageSource = null;
        }

        public Int32Rect EstimatePreviewBox
            (int imageWidth, int imageHeight) {
            if (this.PreviewRange.IsEmpty) {
                return new Int32Rect(0, 0, imageWidth, imageHeight);
            }

            // The origin is clamped into the image and the size trimmed to fit: PreviewRange (30,
            // 40, 200, 200) on a 180 by 150 image gives (30, 40, 150, 110).
            var actualX = Math.Min(imageWidth, Math.Max(0, this.PreviewRange.X));
            var actualY = Math.Min(imageHeight, Math.Max(0, this.PreviewRange.Y));

            return new Int32Rect(actualX, actualY, (actualX + this.PreviewRange.Width > imageWidth) ? (imageWidth - actualX) : this.PreviewRange.Width, (actualY + this.PreviewRange.Height > imageHeight) ? (imageHeight - actualY) : this.PreviewRange.Height);
        }

        public Int32Rect EstimatePreviewBox
            (Size sourceSize) {
            // The int casts drop any fractional part of the size.
            return this.EstimatePreviewBox((int)sourceSize.Width, (int)sourceSize.Height);
        }

        public Size GetImageDimensions() {
            // A cached bitmap reports the full image size only when it was not cropped; otherwise
            // the image is opened again to read its full dimensions.
            if ((this.imageSource != null) && this.CloseupRange.IsEmpty) {
                return new Size(this.imageSource.PixelWidth, this.imageSource.PixelHeight);
            }

            try {
                // Unlike ImageSource, this picks the source by IsOfficial rather than by whether
                // the file exists.
                using (var stream = (this.IsOfficial) ? Application.GetResourceStream(new Uri(this.ImagePath)).Stream : File.OpenRead(this.ImagePath)) {
                    using (var image = System.Drawing.Image.FromStream(stream)) {
                        return new Size(image.Width, image.Height);
                    }
                }
            } catch (Exception exception) {
                // A failure is logged and reported as Size.Empty.
                Logger.WriteErrorLog(exception);
            }

            return Size.Empty;
        }
        #endregion

        #region Nested
        /// <summary>
        /// One fallback preview rectangle and the product codes it applies to.
        /// </summary>
        private sealed class ViewRangeSource {
            public Int32Rect Range { get; private set; }

            public Guid[] ProductCodes { get; private set; }

            public ViewRangeSource
                (Int32Rect range, params Guid[] productCodes) {
                this.Range = range;
                this.ProductCodes = productCodes;
            }
        }
        #endregion

    }
}
