using System.Windows.Media;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Adapters
{
	/// <summary>
	/// The thumbnail of a portrait image for an image list (the appendix of its DisplayItem): read on
	/// first use, no wider than the given width.
	/// </summary>
	public sealed class PortraitImageLoadingServiceForImageSource
	{
		private readonly PortraitImageSetting setting;
		private readonly ThumbnailImageProvider provider;
		private ImageSource imageSource;

		public PortraitImageLoadingServiceForImageSource(PortraitImageSetting setting, int limitationWidth)
		{
			this.setting = setting;
			this.provider = new ThumbnailImageProvider(limitationWidth);
		}

		public ImageSource ImageSource => this.imageSource ?? (this.imageSource = this.provider.ImageFromSetting(this.setting));
	}
}
