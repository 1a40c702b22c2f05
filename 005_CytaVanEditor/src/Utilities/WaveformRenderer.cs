/*
 * Draws a WAVE file's sample data as a waveform, one pixel column at a time, through a pluggable
 * IRenderingToolbox. Every public Render overload ends in RenderCore. The file and header-stream
 * forms parse up to the first 10 KiB with RIFFHeaderAssistant and seek to the sample data; the
 * third takes a stream already at the data. RenderCore clamps the horizontal span and picks a
 * per-format method that reads a slice of bytes per column, finds its lowest and highest converted
 * sample, and hands both to DrawingHelper2 to scale into the column. The static
 * WaveFileToWaveImage methods use this to produce images through a DrawingVisual or a
 * System.Drawing bitmap.
 */
using CytaVan.Audio;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.Editor.Utilities
{
    /// <summary>
    /// WAVEファイルの波形を描画します。
    /// </summary>
    /// <remarks>
    /// ウィンドウメッセージベースの動画制作ソフトを参考に動作を確認しながら作りました。
    /// </remarks>
    public sealed class WaveformRenderer
    {
        /// <summary>
        /// Static and shared by every renderer as the default toolbox until a caller assigns
        /// RenderingToolbox.
        /// </summary>
        private static readonly NullRendering nullRendering = new NullRendering();

        /// <summary>
        /// ペンやブラシのない nullオブジェクト で初期化します。
        /// </summary>
        public WaveformRenderer()
        {
            // A one-pixel black pen is the default. In this class's drawing only its Brush is
            // passed on, since DrawingHelper2 fills pixels and rectangles rather than stroking
            // lines.
            this.pen = new Pen(Brushes.Black, 1);
            this.RenderingToolbox = nullRendering;
        }

        /// <summary>
        /// 波形を描画するツールを取得または設定します。
        /// </summary>
        /// <value>波形を描画するツール。</value>
        public IRenderingToolbox RenderingToolbox { get; set; }

        /// <summary>
        /// Write-only through the Color and Pen setters, so whichever setter runs last decides the
        /// pen used.
        /// </summary>
        private Pen pen;
        /// <summary>
        /// 波形の描画に使う色を設定します。
        /// </summary>
        /// <value>波形の描画に使う色。</value>
        /// <remarks>
        /// 今後のバージョンで脱<see cref="Color"/>に向けて設計されています。代わりに<see cref="Pen"/>を設定ください。
        /// </remarks>
        public Color Color
        {
            // Builds a new frozen brush and one-pixel pen from the color. Frozen WPF objects can
            // no longer change and may be used from other threads.
            set
            {
                var aBrush = new SolidColorBrush(value);
                aBrush.Freeze();
                this.pen = new Pen(aBrush, 1);
                this.pen.Freeze();
            }
        }

        /// <summary>
        /// 波形の描画に使うペンを設定します。
        /// </summary>
        /// <value>波形の描画に使うペン。</value>
        public Pen Pen
        {
            // Freezes the caller's pen and its brush in place, so the caller can no longer change
            // them. Both value and its Brush must be non-null, or a NullReferenceException is
            // thrown here.
            set
            {
                this.pen = value;
                if (!this.pen.Brush.IsFrozen) this.pen.Brush.Freeze();
                if (!this.pen.IsFrozen) this.pen.Freeze();
            }
        }

        /// <summary>
        /// WAVEファイルを波形としてレンダリングします。
        /// </summary>
        /// <param name="filePath">WAVEファイルのパス。</param>
        /// <param name="canvasSize">出力された画像のサイズ。</param>
        /// <param name="offset">波形を描画する開始位置。既定値はゼロ。</param>
        /// <param name="range"><paramref name="offset"/> から波形を描画する範囲。既定値は出力された画像のサイズ。
        /// 「offset + range」が出力画像の幅を超える場合、出力画像の幅まで描画されます。</param>
        public void Render(string filePath, Size canvasSize, double offset = 0, double range = 0)
        {
            // A null, empty or missing path draws nothing and logs nothing; only errors after this
            // point reach the log.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) return;

            try
            {
                using (var fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var reader = new BinaryReader(fs))
                {
                    // The header is parsed from at most the first 10240 bytes, or the whole file
                    // if it is shorter. Math.Min caps the count before the cast to int.
                    var assistant = new RIFFHeaderAssistant(reader.ReadBytes((int)Math.Min(fs.Length, 10 * 1024)));
                    if (!assistant.IsValid) return;

                    // BitsOffset is applied as an absolute position, so RenderCore starts at the
                    // first sample byte and its helpers take that position as sample zero.
                    reader.BaseStream.Position = assistant.BitsOffset;
                    this.RenderCore(reader.BaseStream, (int)assistant.BitsLength, assistant.Format.BitsPerSample, assistant.Format.Channels, canvasSize, offset, range);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "波形描画時のエラー");
            }
        }

        /// <summary>
        /// ヘッダー付き波形データのストリームを波形としてレンダリングします。
        /// </summary>
        /// <param name="stream">ヘッダー付き波形データのストリーム。</param>
        /// <param name="canvasSize">出力される画像のサイズ。</param>
        /// <param name="offset">波形を描画する開始位置。既定値はゼロ。</param>
        /// <param name="range"><paramref name="offset"/> から波形を描画する範囲。既定値は出力された画像のサイズ。
        /// 「offset + range」が出力画像の幅を超える場合、出力画像の幅まで描画されます。</param>
        public void Render(Stream stream, Size canvasSize, double offset = 0, double range = 0)
        {
            try
            {
                // Disposing the BinaryReader also closes the caller's stream, so the stream cannot
                // be used after this call.
                using (var reader = new BinaryReader(stream))
                {
                    // The header is read from the current position, while BitsOffset below is set
                    // as an absolute position; the two agree when the stream starts at position
                    // zero.
                    var assistant = new RIFFHeaderAssistant(reader.ReadBytes((int)Math.Min(reader.BaseStream.Length, 10 * 1024)));
                    if (!assistant.IsValid) return;

                    reader.BaseStream.Position = assistant.BitsOffset;
                    this.RenderCore(reader.BaseStream, (int)assistant.BitsLength, assistant.Format.BitsPerSample, assistant.Format.Channels, canvasSize, offset, range);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "波形描画時のエラー");
            }
        }

        /// <summary>
        /// PCM（ビット列）データのストリームを波形としてレンダリングします。
        /// </summary>
        /// <param name="stream">PCMデータのストリーム。</param>
        /// <param name="bitsLength">PCMデータの長さ（ストリームの長さと一致する必要があります）。</param>
        /// <param name="bitsPerSample">1サンプルあたりのビット数。</param>
        /// <param name="channels">チャンネル数。</param>
        /// <param name="canvasSize">出力された画像のサイズ</param>
        /// <param name="offset">波形を描画する開始位置。既定値はゼロ。</param>
        /// <param name="range"><paramref name="offset"/> から波形を描画する範囲。既定値は出力された画像のサイズ。
        /// 「offset + range」が出力画像の幅を超える場合、出力画像の幅まで描画されます。</param>
        public void Render(Stream stream, int bitsLength, int bitsPerSample, int channels, Size canvasSize, double offset = 0, double range = 0)
        {
            try
            {
                // The stream must already sit at the first sample byte, because each per-format
                // method takes stream.Position as the start of the data. bitsLength is the byte
                // count used to size each column's slice.
                this.RenderCore(stream, bitsLength, bitsPerSample, channels, canvasSize, offset, range);
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "波形描画時のエラー");
            }
        }

        private void RenderCore(Stream stream, int bitsLength, int bitsPerSample, int channels, Size canvasSize, double offset, double range)
        {
            // Negative offsets start at column zero; an offset at or past the canvas width leaves
            // nothing to draw.
            if (offset < 0)
            {
                offset = 0;
            }
            else if (offset >= canvasSize.Width)
            {
                // そんな遠くを描画要求するなよ。。
                return;
            }

            // A zero or negative range means up to the right edge, and afterwards range is reused
            // as the exclusive end column, capped at the width. With width 400 and offset 100,
            // range 0 becomes 300 and then min(400, 100 + 300) = 400, so columns 100 to 399 are
            // drawn. A range of 500 also ends at 400.
            if (range <= 0)
            {
                range = canvasSize.Width - offset;
            }
            // キャンバスサイズの幅を超えないよう調整
            range = Math.Min(canvasSize.Width, offset + range);



            // Only mono or stereo with 8 or 16 bits per sample is drawn; any other combination
            // returns with no output. The last argument is data bytes per pixel column, so 88200
            // bytes over a 441-pixel canvas gives 200. It is sized against the full canvas width,
            // not the drawn span, so a partial span lines up with a full render.
            switch (channels)
            {
                case 1:
                    switch (bitsPerSample)
                    {
                        case 8:
                            this.Render2_8bit_1ch(stream, canvasSize, offset, range, (bitsLength / canvasSize.Width));
                            break;
                        case 16:
                            this.Render2_16bit_1ch(stream, canvasSize, offset, range, (bitsLength / canvasSize.Width));
                            break;
                    }
                    break;
                case 2:
                    switch (bitsPerSample)
                    {
                        case 8:
                            this.Render2_8bit_2ch(stream, canvasSize, offset, range, (bitsLength / canvasSize.Width));
                            break;
                        case 16:
                            this.Render2_16bit_2ch(stream, canvasSize, offset, range, (bitsLength / canvasSize.Width));
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws 8-bit mono: each column reads its slice of unsigned bytes and plots the span
        /// between the lowest and highest converted sample.
        /// </summary>
        private void Render2_8bit_1ch(Stream stream, Size canvasSize, double offset, double range, double bitsPerPixel)
        {
            // The whole canvas height is one field centred at half height, and 255 is the span of
            // converted values from -128 to 127. With height 100, -128 gives round(-50.2 + 50) = 0
            // and 127 gives round(49.8 + 50) = 100.
            var drawer = new DrawingHelper2(RenderingToolbox, this.pen, canvasSize.Height, canvasSize.Height / 2, 255);

            // The slice length is truncated to whole bytes. When the data has fewer bytes than the
            // canvas has columns it becomes zero, buffer[0] below throws, and the calling Render
            // logs it.
            var buffer = new byte[(int)bitsPerPixel];
            // 一番先頭がヘッダー情報を除いたオフセットになります
            var bitsOffset = (int)stream.Position;
            // 横軸ピクセル
            for (double x = offset; x < range; x++)
            {
                // オーディオバッファデータの位置をシーク
                stream.Position = bitsOffset + (int)(x * bitsPerPixel);
                // Each column seeks to its own slice start, x times the bytes per column past the
                // first sample, so columns are read independently. read can be shorter than the
                // buffer at the end of the data.
                var read = stream.Read(buffer, 0, buffer.Length);

                // Unsigned samples are centred by subtracting 128 and then bit-inverted, which
                // negates and subtracts one: 255 becomes ~127 = -128 and 0 becomes ~(-128) = 127.
                // High samples thus get small values and plot nearer the top, since y grows
                // downward.
                sbyte minimumPeak = (sbyte)~((buffer[0] - 128));
                sbyte maximumPeak = minimumPeak;
                // The first byte seeds both peaks, so comparison starts at index 1 and covers only
                // bytes actually read. Because the minimum never exceeds the maximum, a value
                // cannot need both updates, so else-if misses nothing.
                for (int i = 1; i < read; i++)
                {
                    var aByte = (sbyte)~((buffer[i] - 128));
                    if (minimumPeak > aByte)
                        minimumPeak = aByte;
                    else if (maximumPeak < aByte)
                        maximumPeak = aByte;
                }
                // x is the column's left edge; equal peaks give one pixel, differing peaks a
                // one-pixel-wide bar.
                drawer.Draw(x, (minimumPeak), (maximumPeak));
            }
        }
        private void Render2_16bit_1ch(Stream stream, Size canvasSize, double offset, double range, double bitsPerPixel)
        {
            // For 16-bit samples the logical range is 65535, the full span of a short.
            var drawer = new DrawingHelper2(RenderingToolbox, this.pen, canvasSize.Height, canvasSize.Height / 2, short.MaxValue - short.MinValue);

            var buffer = new byte[(int)bitsPerPixel];
            // 一番先頭がヘッダー情報を除いたオフセットになります
            var bitsOffset = (int)stream.Position;
            // 横軸ピクセル
            for (double x = offset; x < range; x++)
            {
                // オーディオバッファデータの位置をシーク
                stream.Position = bitsOffset + ((int)(x * bitsPerPixel) & ~1);
                // The seek just above clears the lowest bit of the slice offset, so reading starts
                // on a 2-byte sample boundary; an offset of 605 becomes 604.
                var read = stream.Read(buffer, 0, buffer.Length);
                // Samples are little-endian, low byte first, with the high byte shifted into bits
                // 8 to 15, then inverted and cut to a short. So 0x0010 (16) becomes -17 and 0x8000
                // (-32768) becomes 32767, flipping the waveform as in the 8-bit case.
                short minimumPeak = (short)(~(((buffer[0] & 0x00FF) | ((buffer[1] << 8) & 0xFF00))));
                short maximumPeak = minimumPeak;
                // Steps one sample at a time from the second; the i + 1 < read test ignores a
                // trailing lone byte.
                for (int i = 2; i + 1 < read; i += 2)
                {
                    var sample = (short)(~(((buffer[i] & 0x00FF) | ((buffer[i + 1] << 8) & 0xFF00))));
                    if (minimumPeak > sample)
                        minimumPeak = sample;
                    else if (maximumPeak < sample)
                        maximumPeak = sample;
                }
                drawer.Draw(x, (minimumPeak), (maximumPeak));
            }
        }
        private void Render2_8bit_2ch(Stream stream, Size canvasSize, double offset, double range, double bitsPerPixel)
        {
            // Each channel gets a field of height/2 - 1 centred within it. The first channel is
            // drawn in the upper half and the second channel in the lower half.
            var drawer = new DrawingHelper2(RenderingToolbox, this.pen, canvasSize.Height / 2 - 1, (canvasSize.Height / 2 - 1) / 2, 255);
            // With height 100 each field is 49 pixels. The first centre is 24.5 and the second 50
            // + 24.5 = 74.5, so the two channels fill rows 0 to 49 and 50 to 99.
            var drawer2 = new DrawingHelper2(RenderingToolbox, this.pen, canvasSize.Height / 2 - 1, canvasSize.Height / 2 + (canvasSize.Height / 2 - 1) / 2, 255);

            var buffer = new byte[(int)bitsPerPixel];
            // 一番先頭がヘッダー情報を除いたオフセットになります
            var bitsOffset = (int)stream.Position;
            // 横軸ピクセル
            for (double x = offset; x < range; x++)
            {
                // オーディオバッファデータの位置をシーク
                stream.Position = bitsOffset + ((int)(x * bitsPerPixel) & ~1);
                // Stereo 8-bit frames are two bytes, first channel then second. The seek above
                // clears the lowest bit so reading starts on a whole frame and the channels never
                // swap.
                var read = stream.Read(buffer, 0, buffer.Length);

                sbyte minimumPeak1 = (sbyte)~((buffer[0] - 128));
                sbyte maximumPeak1 = minimumPeak1;

                sbyte minimumPeak2 = (sbyte)~((buffer[1] - 128));
                sbyte maximumPeak2 = minimumPeak2;

                // Walks one frame per step from the second frame, splitting each into the two
                // channels' peaks; an odd trailing byte is ignored.
                for (int i = 2; i + 1 < read; i += 2)
                {
                    var aByte1 = (sbyte)~(buffer[i] - 128);
                    if (minimumPeak1 > aByte1)
                        minimumPeak1 = aByte1;
                    else if (maximumPeak1 < aByte1)
                        maximumPeak1 = aByte1;

                    var aByte2 = (sbyte)~((buffer[i + 1] - 128));
                    if (minimumPeak2 > aByte2)
                        minimumPeak2 = aByte2;
                    else if (maximumPeak2 < aByte2)
                        maximumPeak2 = aByte2;
                }
                drawer.Draw(x, (minimumPeak1), (maximumPeak1));
                drawer2.Draw(x, (minimumPeak2), (maximumPeak2));
            }
        }
        private void Render2_16bit_2ch(Stream stream, Size canvasSize, double offset, double range, double bitsPerPixel)
        {
            // Same field layout as 8-bit stereo, with 65535 as each field's logical range.
            var drawer = new DrawingHelper2(RenderingToolbox, this.pen, canvasSize.Height / 2 - 1, (canvasSize.Height / 2 - 1) / 2, short.MaxValue - short.MinValue);
            var drawer2 = new DrawingHelper2(RenderingToolbox, this.pen, canvasSize.Height / 2 - 1, canvasSize.Height / 2 + (canvasSize.Height / 2 - 1) / 2, short.MaxValue - short.MinValue);

            var buffer = new byte[(int)bitsPerPixel];
            // 一番先頭がヘッダー情報を除いたオフセットになります
            var bitsOffset = (int)stream.Position;
            // 横軸ピクセル
            for (double x = offset; x < range; x++)
            {
                // オーディオバッファデータの位置をシーク
                stream.Position = bitsOffset + ((int)(x * bitsPerPixel) & ~3);
                // 16-bit stereo frames are four bytes, two per channel, so the seek above clears
                // the two lowest bits; an offset of 807 becomes 804.
                var read = stream.Read(buffer, 0, buffer.Length);

                // Bytes 0 and 1 seed the first channel and bytes 2 and 3 the second, assembled and
                // inverted as in the mono 16-bit case.
                short minimumPeak1 = (short)(~(((buffer[0] & 0x00FF) | ((buffer[1] << 8) & 0xFF00))));
                short maximumPeak1 = minimumPeak1;

                short minimumPeak2 = (short)(~(((buffer[2] & 0x00FF) | ((buffer[3] << 8) & 0xFF00))));
                short maximumPeak2 = minimumPeak2;

                // The i + 3 < read test keeps only complete frames.
                for (int i = 4; i + 3 < read; i += 4)
                {
                    var sample1 = (short)(~(((buffer[i] & 0x00FF) | ((buffer[i + 1] << 8) & 0xFF00))));
                    if (minimumPeak1 > sample1)
                        minimumPeak1 = sample1;
                    else if (maximumPeak1 < sample1)
                        maximumPeak1 = sample1;

                    var sample2 = (short)(~(((buffer[i + 2] & 0x00FF) | ((buffer[i + 3] << 8) & 0xFF00))));
                    if (minimumPeak2 > sample2)
                        minimumPeak2 = sample2;
                    else if (maximumPeak2 < sample2)
                        maximumPeak2 = sample2;
                }
                drawer.Draw(x, (minimumPeak1), (maximumPeak1));
                drawer2.Draw(x, (minimumPeak2), (maximumPeak2));
            }
        }

        /// <summary>
        /// Renders the file into a DrawingVisual and rasterizes it to a frozen bitmap of
        /// desiredSize at 96 DPI, returning null after logging any failure here. Read errors inside
        /// Render are logged there instead, so a bad file yields a blank bitmap rather than null.
        /// </summary>
        public static BitmapSource WaveFileToWaveImage(string path, System.Windows.Size desiredSize, Pen pen, PixelFormat pixelFormat = default(PixelFormat))
        {
            try
            {
                var visual = new DrawingVisual();
                var context = visual.RenderOpen();
                try
                {
                    var r = new WaveformRenderer() { Pen = pen, RenderingToolbox = new DrawingContextRendering(context) };
                    r.Render(path, desiredSize);
                }
                finally
                {
                    // The drawing becomes the visual's content only once the context is closed, so
                    // it is closed in finally before RenderTargetBitmap renders the visual.
                    context.Close();
                }

                // A default PixelFormat argument selects Pbgra32; the size is truncated to whole
                // pixels.
                var bitmap = new RenderTargetBitmap((int)desiredSize.Width, (int)desiredSize.Height, 96, 96, pixelFormat == default(PixelFormat) ? PixelFormats.Pbgra32 : pixelFormat);
                bitmap.Render(visual);
                // Freezing lets the bitmap be used from threads other than the one that created
                // it.
                bitmap.Freeze();
                return bitmap;
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex);
            }

            return null;
        }

        /// <summary>
        /// Writes the rendered image to outputPath, creating or overwriting the file, as BMP when
        /// no encoder is given. A supplied encoder gets one more frame each call. Any failure,
        /// including a null bitmap from the rendering step, is logged rather than thrown.
        /// </summary>
        public static void WaveFileToWaveImage(string inputPath, string outputPath, System.Windows.Size imageSize, Pen pen, PixelFormat pixelFormat = default(PixelFormat), BitmapEncoder encoder = null)
        {
            try
            {
                var bitmap = WaveFileToWaveImage(inputPath, imageSize, pen, pixelFormat);
                using (var outStream2 = File.Open(outputPath, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    if (encoder == null)
                        encoder = new BmpBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bitmap));
                    encoder.Save(outStream2);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Gives the same kind of image as WaveFileToWaveImage, drawn with GDI+ onto a
        /// System.Drawing bitmap. The Graphics is disposed before the bitmap is converted.
        /// </summary>
        public static BitmapSource WaveFileToWaveImageByGDIp(string path, System.Windows.Size desiredSize, Pen pen, PixelFormat pixelFormat = default(PixelFormat))
        {
            try
            {
                using (var bitmap = new System.Drawing.Bitmap((int)desiredSize.Width, (int)desiredSize.Height))
                {
                    using (var g = System.Drawing.Graphics.FromImage(bitmap))
                    {
                        var r = new WaveformRenderer() { Pen = pen, RenderingToolbox = new GDIpGraphicsRendering(pen, g) };
                        r.Render(path, desiredSize);
                    }

                    return Utility.GDIpBitmapToBitmapSource(bitmap, true);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex);
            }
            return null;
        }

        /// <summary>
        /// 波形の行描画に必要な値を管理します。
        /// </summary>
        private struct DrawingHelper
        {
            public DrawingHelper(IRenderingToolbox renderingTool, Pen pen, double center)
                : this()
            {
                this.renderingTool = renderingTool;
                this.pen = pen;
                this.Center = center;
                this.CurrentPoint = this.PreviousPoint = new System.Windows.Point(0, this.Center);
                this.MinimumPeak = this.MaximumPeak = this.Center;
            }
            public System.Windows.Point CurrentPoint { get; private set; }
            public System.Windows.Point PreviousPoint { get; private set; }
            public double Center { get; private set; }
            public double MinimumPeak { get; private set; }
            public double MaximumPeak { get; private set; }
            IRenderingToolbox renderingTool;
            Pen pen;

            public void Draw(System.Windows.Point currentPoint)
            {
                this.CurrentPoint = currentPoint;
                if ((int)this.PreviousPoint.X == (int)this.CurrentPoint.X)
                {
                    if (this.CurrentPoint.Y < this.Center && this.CurrentPoint.Y < this.MinimumPeak)
                    {
                        this.renderingTool.DrawLine(this.pen, this.PreviousPoint, this.CurrentPoint);

                        this.PreviousPoint = this.CurrentPoint;
                        this.MinimumPeak = this.CurrentPoint.Y;
                    }
                    if (this.CurrentPoint.Y >= this.Center && this.CurrentPoint.Y > this.MaximumPeak)
                    {
                        this.renderingTool.DrawLine(this.pen, this.PreviousPoint, this.CurrentPoint);

                        this.PreviousPoint = this.CurrentPoint;
                        this.MaximumPeak = this.CurrentPoint.Y;
                    }
                }
                else
                {
                    this.renderingTool.DrawLine(this.pen, this.PreviousPoint, this.CurrentPoint);

                    this.PreviousPoint = this.CurrentPoint;
                    this.MinimumPeak = this.CurrentPoint.Y;
                    this.MaximumPeak = this.CurrentPoint.Y;
                }
            }
        }

        /// <summary>
        /// Maps a column's lowest and highest converted sample into pixel rows of one field as
        /// round(peak * FieldHeight / LogicalRange + Center). It keeps no per-column state, so one
        /// instance serves every column of a channel.
        /// </summary>
        private struct DrawingHelper2
        {
            public DrawingHelper2(IRenderingToolbox renderingTool, Pen pen, double fieldHeight, double center, double logicalRange)
                : this()
            {
                this.renderingTool = renderingTool;
                this.pen = pen;
                this.FieldHeight = fieldHeight;
                this.Center = center;
                this.LogicalRange = logicalRange;
            }
            public double FieldHeight { get; private set; }
            public double Center { get; private set; }
            public double LogicalRange { get; private set; }

            IRenderingToolbox renderingTool;
            Pen pen;
            public void Draw(double x, double minimumPeak, double maximumPeak)
            {
                // Equal peaks, as in silence or a one-sample slice, draw a single pixel.
                if (minimumPeak == maximumPeak)
                {
                    this.renderingTool.DrawPixel(this.pen.Brush, new System.Windows.Point(x, Math.Round(minimumPeak * this.FieldHeight / this.LogicalRange + this.Center)));
                }
                else
                {
                    var min = Math.Round(minimumPeak * this.FieldHeight / this.LogicalRange + this.Center);
                    var max = Math.Round(maximumPeak * this.FieldHeight / this.LogicalRange + this.Center);
                    // The bar is at least one pixel tall. For 8-bit mono at height 100, peaks -10
                    // and 20 map to round(46.08) = 46 and round(57.84) = 58, giving a 12-pixel
                    // bar.
                    this.renderingTool.FillRectangle(this.pen.Brush, new System.Windows.Rect(x, min, 1, Math.Max(max - min, 1)));
                }
            }
        }
    }
}
