/*
 * Chooses an item container style from a SiCStepMenuItem's StepMenuItemType, with one settable
 * style per type; SiCStepMenuItem.UpdateStyle calls it whenever the type changes and the
 * ItemsControl has no fixed ItemContainerStyle.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace FenraNo.StepMenu
{
  public class SiCStepMenuItemStyleSelector : StyleSelector
  {
    private Style _singleStyle;
    public Style SingleStyle
    {
      get { return _singleStyle; }
      set { _singleStyle = value; }
    }

    private Style _startArrowStyle;
    public Style StartArrowStyle
    {
      get { return _startArrowStyle; }
      set { _startArrowStyle = value; }
    }

    private Style _continuousArrowStyle;
    public Style ContinuousArrowStyle
    {
      get { return _continuousArrowStyle; }
      set { _continuousArrowStyle = value; }
    }

    private Style _StopArrowStyle;
    public Style StopArrowStyle
    {
      get { return _StopArrowStyle; }
      set { _StopArrowStyle = value; }
    }

    public override Style SelectStyle(object item, DependencyObject container)
    {
      var menuItem = container as SiCStepMenuItem;
      if (menuItem != null)
      {
        // A style property left unset yields null here, which UpdateStyle treats as keeping the
        // current Style.
        switch (menuItem.StepMenuItemType)
        {
        case SiEStepMenuItemType.Single:
          return SingleStyle;
        case SiEStepMenuItemType.StartArrow:
          return StartArrowStyle;
        case SiEStepMenuItemType.ContinuousArrow:
          return ContinuousArrowStyle;
        case SiEStepMenuItemType.StopArrow:
          return StopArrowStyle;
        }
      }

      // Other containers and type values not listed fall back to the base selector, which returns
      // null.
      return base.SelectStyle(item, container);
    }
  }
}
