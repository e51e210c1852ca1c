/*
 * Button subclass that only overrides the default style key, so the theme lookup finds a style
 * defined for this type instead of Button's.
 */
using System.Windows;
using System.Windows.Controls;

namespace FenraNo.StepMenu
{
  public class SiCStepMenuLevelUpButton : Button
  {
    static SiCStepMenuLevelUpButton()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCStepMenuLevelUpButton), new FrameworkPropertyMetadata(typeof(SiCStepMenuLevelUpButton)));
    }
  }
}
