/*
 * Draws a centred white caption on a border and refreshes it on each render from the product
 * library. The DataContext's CastId picks a talk vocal source, and RelatedComponentName picks one
 * of that source's components, whose ShortTitle becomes Text. If either lookup finds nothing, the
 * previous Text is drawn, which is empty by default.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.UIs.Fragments.VoiceEditor
{
	internal class CorrelationBorder : Border
	{
		#region Text 依存関係プロパティ

		public String Text
		{
			get { return (String)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(String), typeof(CorrelationBorder), new FrameworkPropertyMetadata(""));

		#endregion
		#region RelatedComponentName プロパティ

		public String RelatedComponentName { get; set; }

		#endregion

		protected override void OnRender(DrawingContext drawingContext)
		{
			try
			{
				base.OnRender(drawingContext);

				// A DataContext that is not a TextVocalCircuit throws here, and the catch traces
				// it, so only the base border is drawn.
				var voiceComponent = Enumerable.FirstOrDefault((ObjectHolder.ProductLibrary.AvailableTalkVocalSources), item => item.Id == (DataContext as CytaVan.Editor.Adapters.TextVocalCircuit).CastId);
				if (voiceComponent != null)
				{
					var vocalComponent = Enumerable.FirstOrDefault((voiceComponent.Components), item => item.Name == RelatedComponentName);
					if (vocalComponent != null)
					{
						Text = vocalComponent.ShortTitle;
					}
				}

				if (ActualHeight > 0)
				{
					var formattedText = new FormattedText(Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, 12, Brushes.White);
					// The text is centred: a width of 100 and a text width of 40 give x = 30.
					drawingContext.DrawText(formattedText, new Point((ActualWidth - formattedText.Width) / 2, (ActualHeight - formattedText.Height) / 2));
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}
		private static Typeface typeface = new Typeface("メイリオ");
	}
}
