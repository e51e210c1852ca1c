using System.Windows;

namespace FenraNo.StepMenu
{
  /// <summary>
  /// Stands for a step of a step menu; values meant for the step's container, such as its corner
  /// radii, are set on the proxy.
  /// </summary>
  public class SiCStepMenuItemProxy : DependencyObject
  {
  }

  /// <summary>
  /// Step proxy for the function the step stands for.
  /// </summary>
  public class SiCStepMenuItemProxy<TItemKey> : SiCStepMenuItemProxy
  {
    public TItemKey MenuItemFunction { get; set; }
  }
}
