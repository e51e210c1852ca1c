/*
 * Stores step menu settings (position offset, optional collapse and expansion, arrow end, pinning,
 * primary visibility) as dependency properties on an item collection of SiCStepMenuItemProxy
 * entries keyed by SiIPositionKey. GetItem looks up an entry by its MenuItemFunction, and ToString
 * shows the proxy by its GuiElementKey.
 */
using System;
using System.Windows;
using FenraNo.Base;
using FenraNo.Position;
using System.Windows.Controls;

namespace FenraNo.StepMenu
{
  public class SiCStepMenuProxy<TItemKey> : SiCItemsDependencyObject<SiIPositionKey, SiCStepMenuItemProxy<TItemKey>>
  {
    /// <summary>
    /// Bottom offsets: 90.5 by default and 150 (90 + 60) for the acquire-field layout. Thickness is
    /// a struct, so PositionOffsetProperty captures the value of DefaultPositionOffset at
    /// registration, and reassigning the field later does not change that default.
    /// </summary>
    public static Thickness DefaultPositionOffset = new Thickness(0, 0, 0, 90.5);
    public static Thickness AcquireFieldPositionOffset = new Thickness(0, 0, 0, 90 + 60);
    public static readonly DependencyProperty PositionOffsetProperty = DependencyProperty.Register(
        "PositionOffset", typeof(Thickness), typeof(SiCStepMenuProxy<TItemKey>), new FrameworkPropertyMetadata(DefaultPositionOffset));
    public Thickness PositionOffset
    {
      get { return (Thickness)GetValue(PositionOffsetProperty); }
      set { SetValue(PositionOffsetProperty, value); }
    }

    public static readonly DependencyProperty CanOptionalsCollapseProperty = DependencyProperty.Register(
      "CanOptionalsCollapse", typeof(bool), typeof(SiCStepMenuProxy<TItemKey>), new FrameworkPropertyMetadata(TrueBox));
    public bool CanOptionalsCollapse
    {
      get { return (bool)GetValue(CanOptionalsCollapseProperty); }
      set { SetValue(CanOptionalsCollapseProperty, value); }
    }

    public static readonly DependencyProperty AreOptionalsExpandedProperty = DependencyProperty.Register(
      "AreOptionalsExpanded", typeof(bool), typeof(SiCStepMenuProxy<TItemKey>), new FrameworkPropertyMetadata(TrueBox));
    public bool AreOptionalsExpanded
    {
      get { return (bool)GetValue(AreOptionalsExpandedProperty); }
      set { SetValue(AreOptionalsExpandedProperty, value); }
    }

    public static readonly DependencyProperty HasArrowEndProperty = DependencyProperty.Register(
      "HasArrowEnd", typeof(bool), typeof(SiCStepMenuProxy<TItemKey>), new FrameworkPropertyMetadata(FalseBox));
    public bool HasArrowEnd
    {
      get { return (bool)GetValue(HasArrowEndProperty); }
      set { SetValue(HasArrowEndProperty, value); }
    }

    public static readonly DependencyProperty IsPinableProperty = DependencyProperty.Register(
      "IsPinable", typeof(bool), typeof(SiCStepMenuProxy<TItemKey>), new FrameworkPropertyMetadata(FalseBox));
    public bool IsPinable
    {
      get { return (bool)GetValue(IsPinableProperty); }
      set { SetValue(IsPinableProperty, value); }
    }

    public static readonly DependencyProperty IsPrimaryVisibilityProperty = DependencyProperty.Register(
      "IsPrimaryVisibility", typeof(bool), typeof(SiCStepMenuProxy<TItemKey>), new FrameworkPropertyMetadata(TrueBox));
    public bool IsPrimaryVisibility
    {
      get { return (bool)GetValue(IsPrimaryVisibilityProperty); }
      set { SetValue(IsPrimaryVisibilityProperty, value); }
    }

    public SiCStepMenuItemProxy<TItemKey> GetItem(TItemKey function)
    {
      // Linear search in Items order using object.Equals, which uses the key's own Equals and also
      // matches two null keys; the first match wins, and null is returned when nothing matches.
      foreach (SiCStepMenuItemProxy<TItemKey> item in this.Items)
        if (object.Equals(item.MenuItemFunction, function))
          return item;
      return null;
    }

    public override string ToString()
    {
      // Represents the proxy by the string form of its GuiElementKey.
      return Convert.ToString(GuiElementKey);
    }
  }
}
