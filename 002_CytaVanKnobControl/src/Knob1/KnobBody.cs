/*
 * Draws the knob face as one of four shared bitmaps at a fixed 21 by 21 size. IsVolume picks the
 * volume or pan artwork, and IsActive picks the active or inactive variant. The owning control
 * binds all three properties one way. Percent and IsActive are registered as affecting rendering,
 * so a change to either makes WPF call OnRender again.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.KnobControl.Knob1
{
	class KnobBody : Canvas
	{
		/// <summary>
		/// Each image is loaded once from a pack URI into the assembly's resources and held in a
		/// static field, so every instance draws the same bitmap objects.
		/// </summary>
		private static BitmapImage volumeInactiveImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.KnobControl;component/Knob1/Resources/volume_inactive.png"));
		private static BitmapImage volumeActiveImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.KnobControl;component/Knob1/Resources/volume_active.png"));
		private static BitmapImage panInactiveImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.KnobControl;component/Knob1/Resources/pan_inactive.png"));
		private static BitmapImage panActiveImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.KnobControl;component/Knob1/Resources/pan_active.png"));
		
		public static readonly DependencyProperty PercentProperty =
			DependencyProperty.Register("Percent", typeof(double), typeof(KnobBody), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
		public double Percent
		{
			get { return (double)this.GetValue(PercentProperty); }
			set { this.SetValue(PercentProperty, value); }
		}

		public static readonly DependencyProperty IsActiveProperty =
			DependencyProperty.Register("IsActive", typeof(bool), typeof(KnobBody), new FrameworkPropertyMetadata((bool)false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
		public bool IsActive
		{
			get { return (bool)this.GetValue(IsActiveProperty); }
			set { this.SetValue(IsActiveProperty, value); }
		}

		public static readonly DependencyProperty IsVolumeProperty =
			DependencyProperty.Register("IsVolume", typeof(bool), typeof(KnobBody), new FrameworkPropertyMetadata((bool)false));
		public bool IsVolume
		{
			get { return (bool)this.GetValue(IsVolumeProperty); }
			set { this.SetValue(IsVolumeProperty, value); }
		}

		/// <summary>
		/// Freezing makes each bitmap immutable, so the one shared copy can serve every instance
		/// without change tracking.
		/// </summary>
		static KnobBody()
		{
			volumeInactiveImage.Freeze();
			volumeActiveImage.Freeze();
			panInactiveImage.Freeze();
			panActiveImage.Freeze();
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			try
			{
				// This is a nested conditional. For example, IsVolume true with IsActive true
				// picks volumeActiveImage, and IsVolume false with IsActive false picks
				// panInactiveImage.
				var bitmap = IsVolume ? IsActive ? volumeActiveImage : volumeInactiveImage : IsActive ? panActiveImage : panInactiveImage;
				drawingContext.DrawImage(bitmap, new Rect(0, 0, 21, 21));
			}
			catch (Exception ex)
			{
				// A drawing failure is written to trace output instead of propagating out of the
				// render pass.
				Trace.WriteLine(ex);
			}
		}
	}
}
