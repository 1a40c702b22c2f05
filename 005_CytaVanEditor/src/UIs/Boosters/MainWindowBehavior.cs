/*
 * Attached to the main window, this behavior mirrors the window's placement to and from its
 * DataContext. It can also let a left-button press anywhere drag the window. On the first Loaded
 * it two-way binds position, size, state, style and topmost flag to same-named DataContext
 * properties, then unsubscribes so this happens once. DraggableAnywhere adds or removes a
 * MouseLeftButtonDown handler that calls DragMove. Its change callback acts only once the behavior
 * is attached, and OnAttached applies a value that was set earlier.
 */
#region using

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;

#endregion

namespace CytaVan.Editor.UIs.Boosters
{
  public sealed class MainWindowBehavior : Behavior<MainWindow>
  {
    # region public dependency properties

    /// <summary>
    /// The callback does nothing before attachment; OnAttached picks up a value set in XAML before
    /// that point.
    /// </summary>
    public static readonly DependencyProperty DraggableAnywhereProperty =
      DependencyProperty.Register("DraggableAnywhere", typeof(bool), typeof(MainWindowBehavior),
      new PropertyMetadata(false,
      (o, e) =>
      {
        var behavior = o as MainWindowBehavior;
        if (behavior.AssociatedObject != null) behavior.DraggingAnywhere((bool)e.NewValue);
      }));

    public bool DraggableAnywhere
    {
      get { return (bool)GetValue(DraggableAnywhereProperty); }
      set { SetValue(DraggableAnywhereProperty, value); }
    }

    #endregion

    protected override void OnAttached()
    {
      base.OnAttached();
      AssociatedObject.Loaded += AssociatedObject_Loaded;
      if (DraggableAnywhere) DraggingAnywhere(true);
    }

    private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
    {
      // Source is the DataContext object as it is now, not a path through DataContext, so
      // replacing DataContext later does not retarget these bindings.
      AssociatedObject.SetBinding(Window.LeftProperty, new Binding("Left") { Source = AssociatedObject.DataContext, Mode = BindingMode.TwoWay });
      AssociatedObject.SetBinding(Window.TopProperty, new Binding("Top") { Source = AssociatedObject.DataContext, Mode = BindingMode.TwoWay });
      AssociatedObject.SetBinding(Window.WidthProperty, new Binding("Width") { Source = AssociatedObject.DataContext, Mode = BindingMode.TwoWay });
      AssociatedObject.SetBinding(Window.HeightProperty, new Binding("Height") { Source = AssociatedObject.DataContext, Mode = BindingMode.TwoWay });
      AssociatedObject.SetBinding(Window.WindowStateProperty, new Binding("WindowState") { Source = AssociatedObject.DataContext, Mode = BindingMode.TwoWay });
      AssociatedObject.SetBinding(Window.WindowStyleProperty, new Binding("WindowStyle") { Source = AssociatedObject.DataContext, Mode = BindingMode.TwoWay });
      AssociatedObject.SetBinding(Window.TopmostProperty, new Binding("Topmost") { Source = AssociatedObject.DataContext, Mode = BindingMode.TwoWay });

      // Unsubscribing after binding keeps the bindings from being created again if the window
      // raises Loaded a second time.
      AssociatedObject.Loaded -= AssociatedObject_Loaded;
    }

    private void DraggingAnywhere(bool on)
    {
      if (on)
      {
        // The callback fires only on an actual change of value, so each add here is matched by a
        // later remove when the value turns false.
        AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
      }
      else
      {
        AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
      }
    }

    private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // DragMove moves the window with the mouse until the button is released; it is only reached
      // from this left-button handler, while the button is down.
      AssociatedObject.DragMove();
    }

  }
}
