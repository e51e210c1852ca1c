/*
 * Attached properties that drive VisualStateManager from a bound value. When Value changes, the
 * TargetElement goes, with transitions, to the state named by the value's ToString().
 * TargetElement and FallbackValue have no change callbacks, so they must already be set when Value
 * changes.
 */
using System.Windows;

namespace FenraNo.Behaviors
{
  /// <summary>
  ///   Proxy-Beahvior für GotoState-Ansteuerung
  /// </summary>
  public class SiCVisualStateProxy
  {
    public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached("Value", typeof(object), typeof(SiCVisualStateProxy), new FrameworkPropertyMetadata(null, ValuePropertyChanged));

    public static object GetValue(DependencyObject obj)
    {
      return obj.GetValue(ValueProperty);
    }

    public static void SetValue(DependencyObject obj, object value)
    {
      obj.SetValue(ValueProperty, value);
    }

    private static void ValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      // A null value is replaced by FallbackValue, and if that is null too, no state change
      // happens. Example: clearing Value with FallbackValue "Normal" goes to state Normal.
      object newValue = args.NewValue ?? GetFallbackValue(sender);

      if ((newValue != null))
      {
        FrameworkElement targetElement;
        if ((targetElement = GetTargetElement(sender)) != null)
        {
          VisualStateManager.GoToState(targetElement, newValue.ToString(), true);
        }
      }
    }

    public static readonly DependencyProperty TargetElementProperty = DependencyProperty.RegisterAttached("TargetElement", typeof(FrameworkElement), typeof(SiCVisualStateProxy), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

    public static FrameworkElement GetTargetElement(DependencyObject obj)
    {
      return (FrameworkElement)obj.GetValue(TargetElementProperty);
    }

    public static void SetTargetElement(DependencyObject obj, FrameworkElement value)
    {
      obj.SetValue(TargetElementProperty, value);
    }

    public static readonly DependencyProperty FallbackValueProperty = DependencyProperty.RegisterAttached("FallbackValue", typeof(object), typeof(SiCVisualStateProxy), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

    public static object GetFallbackValue(DependencyObject obj)
    {
      return obj.GetValue(FallbackValueProperty);
    }

    public static void SetFallbackValue(DependencyObject obj, object value)
    {
      obj.SetValue(FallbackValueProperty, value);
    }
  }
}
