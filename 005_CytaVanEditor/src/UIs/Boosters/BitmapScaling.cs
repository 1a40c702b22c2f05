/*
 * Switches elements to pixel-exact rendering when the main window's device transform is 1, which
 * is 96 DPI. The rendering is nearest-neighbour bitmap scaling, aliased edges and layout rounding.
 * Setting the attached property to true hooks the element's Loaded event. On load the element is
 * configured from the main window's current transform, kept in a static list, and subscribed for
 * unload and DPI changes. A later DPI change of the main window switches every listed element to
 * pixel-exact rendering or back to WPF defaults. Unloading drops the element from the list.
 */
#region using

using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

#endregion

namespace CytaVan.Editor.UIs.Boosters
{
  public static class BitmapScaling
  {
    /// <summary>
    /// Default false; the change callback only acts when the value becomes true, so setting false
    /// afterwards does not undo settings already applied to the element.
    /// </summary>
    public static readonly DependencyProperty AllowsAliasOn96DPIProperty =
      DependencyProperty.RegisterAttached("AllowsAliasOn96DPI",
        typeof(bool), typeof(BitmapScaling), new UIPropertyMetadata(false, OnDependencyPropertyChanged));

    public static bool GetAllowsAliasOn96DPI(DependencyObject obj)
    {
      return (bool)obj.GetValue(AllowsAliasOn96DPIProperty);
    }

    public static void SetAllowsAliasOn96DPI(DependencyObject obj, bool value)
    {
      obj.SetValue(AllowsAliasOn96DPIProperty, value);
    }

    private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      if (DesignerProperties.GetIsInDesignMode(o))
      {
        return; // デザインモードなら実行しない
      }

      if (o is FrameworkElement element)
      {
        if ((bool)e.NewValue)
        {
          element.Loaded += element_Loaded;
        }
      }
    }

    /// <summary>
    /// Shared by every element that uses the property; MainWindow_DpiChanged walks this list, so it
    /// should hold exactly the elements between their Loaded and Unloaded.
    /// </summary>
    private static readonly List<FrameworkElement> attachedElements = new List<FrameworkElement>();

    private static void element_Loaded(object sender, RoutedEventArgs e)
    {
      var element = sender as FrameworkElement;
      element.Loaded -= element_Loaded;

      // TransformToDevice scales device-independent units to pixels; 1 on both axes means 96 DPI,
      // while for example 120 DPI gives 1.25 and leaves the element's settings untouched.
      var matrix = PresentationSource.FromVisual(App.Current.MainWindow).CompositionTarget.TransformToDevice;
      if (matrix.M11 == 1 && matrix.M22 == 1)
      {
        RenderOptions.SetBitmapScalingMode(element, BitmapScalingMode.NearestNeighbor);
        RenderOptions.SetEdgeMode(element, EdgeMode.Aliased);
        element.UseLayoutRounding = true;
      }

      // The All check keeps an element from being listed twice if it is loaded again.
      if (attachedElements.All(item => item != element))
      {
        attachedElements.Add(element);
      }

      element.Unloaded += element_Unloaded;
      // The handler is static, so each loaded element adds one more subscription of the same
      // delegate and each unload removes one.
      App.Current.MainWindow.DpiChanged += MainWindow_DpiChanged;
    }

    private static void element_Unloaded(object sender, RoutedEventArgs e)
    {
      var element = sender as FrameworkElement;
      element.Unloaded -= element_Unloaded;

      App.Current.MainWindow.DpiChanged -= MainWindow_DpiChanged;

      attachedElements.Remove(element);
    }

    private static void MainWindow_DpiChanged(object sender, DpiChangedEventArgs e)
    {
      // Only a real change of pixels per DIP does anything; a new value of exactly 1 is the same
      // 96 DPI test used on load.
      if (e.NewDpi.PixelsPerDip != e.OldDpi.PixelsPerDip)
      {
        if (e.NewDpi.PixelsPerDip == 1)
        {
          foreach (var item in attachedElements)
          {
            RenderOptions.SetBitmapScalingMode(item, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetEdgeMode(item, EdgeMode.Aliased);
            item.UseLayoutRounding = true;
          }
        }
        else
        {
          // Any other scale resets all three settings to their defaults so bitmaps and edges are
          // smoothed again.
          foreach (var item in attachedElements)
          {
            RenderOptions.SetBitmapScalingMode(item, BitmapScalingMode.Unspecified);
            RenderOptions.SetEdgeMode(item, EdgeMode.Unspecified);
            item.UseLayoutRounding = false;
          }
        }
      }
    }
  }
}
