/*
 * Builds a frozen, cropped bitmap from a portrait setting so a view can bind an image to it. It
 * first reads the image's pixel size, from an application resource when the setting is official
 * and from a file otherwise. It then asks the setting for the preview rectangle at that size and
 * decodes only that area. A null or Null setting, or one without an existing image, gives null,
 * and any failure is logged and also gives null; converting back returns null.
 */
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.Editor.Converters
{
    [ValueConversion(typeof(PortraitImageSetting), typeof(ImageSource))]
    public sealed class PortraitImageSettingToImageSource : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var setting = value as PortraitImageSetting;
            if ((setting == null) || ((object)setting == (object)PortraitImageSetting.Null) || !(setting.HasExistingImage))
            {
                return null;
            }

            try
            {
                System.Drawing.Size size;

                if (setting.IsOfficial)
                {
                    using (var stream = Application.GetResourceStream(new Uri(setting.ImagePath)).Stream)
                    {
                        using (var image = System.Drawing.Image.FromStream(stream))
                        {
                            size = image.Size;
                        }
                    }
                }
                else
                {
                    using (var image = System.Drawing.Image.FromFile(setting.ImagePath))
                    {
                        size = image.Size;
                    }
                }

                var i = new BitmapImage();
                i.BeginInit();
                i.CreateOptions = BitmapCreateOptions.None;
                // OnLoad reads all pixels during EndInit, so the image source is not held open
                // after conversion.
                i.CacheOption = BitmapCacheOption.OnLoad;
                i.UriSource = new Uri(setting.ImagePath);
                // The crop box depends on the real image size, which is why the image is opened
                // once just to measure it before the bitmap is built.
                i.SourceRect = setting.EstimatePreviewBox(size.Width, size.Height);

                {
                    int decodeWidth;
                    // The converter parameter is an optional decode width; text that isn't an
                    // integer keeps full resolution, and a width at least as large as the image is
                    // ignored, so decoding never upscales.
                    if (Int32.TryParse(parameter.ToString(), out decodeWidth))
                    {
                        if (decodeWidth < size.Width)
                        {
                            i.DecodePixelWidth = decodeWidth;
                        }
                    }
                }

                i.EndInit();
                // Freezing makes the bitmap read-only and usable from threads other than the one
                // that created it.
                i.Freeze();
                return i;
            }
            catch (Exception e)
            {
                Logger.WriteErrorLog(e);
                return null;
            }
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
