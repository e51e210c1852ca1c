/*
 * Defines the container control for one step of a SiCStepMenu, whose look is driven by two derived
 * states: a three-valued expansion state mapped to visual states, and a step type (Single,
 * StartArrow, ContinuousArrow or StopArrow) chosen from the item's position among its siblings.
 * Changes to visibility, visual parent or expansion walk up the visual tree to the items-host
 * panel, reassign the type of every sibling and then ask the menu to invalidate item properties.
 * Each type change re-resolves the item's Style through the owning ItemsControl's
 * ItemContainerStyle or its style selector. Selection, press, enable and template changes only
 * refresh the visual state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace FenraNo.StepMenu
{
  /// <summary>
  /// Repräsentiert ein einzelnes Element eines SiCStepMenus.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Is okay.")]
  public class SiCStepMenuItem : ContentControl
  {
    /// <summary>
    /// Read-only key: IsExpanded can only be written inside this class, through
    /// SetOptionalExpanded. Its three values map to the Expanded (true), Shrinked (false) and
    /// Collapsed (null) visual states, and the default of true makes items start expanded.
    /// </summary>
    private static readonly DependencyPropertyKey IsExpandedPropertyKey = DependencyProperty.RegisterReadOnly(
        "IsExpanded", typeof(bool?), typeof(SiCStepMenuItem), new PropertyMetadata(true, IsExpandedPropertyChanged));
    /// <summary>
    /// Identifiziert den IsExpanded DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty IsExpandedProperty = IsExpandedPropertyKey.DependencyProperty;
    /// <summary>
    /// Identifiziert den IsConfirmVisibleProperty DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty IsConfirmVisibleProperty = DependencyProperty.Register(
        "IsConfirmVisible", typeof(bool), typeof(SiCStepMenuItem), new PropertyMetadata(false, IsConfirmVisiblePropertyChanged));
    /// <summary>
    /// Identifiziert den IsOptional DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty IsOptionalProperty = DependencyProperty.Register(
        "IsOptional", typeof(bool), typeof(SiCStepMenuItem), new PropertyMetadata(false, IsOptionalPropertyChanged));
    /// <summary>
    /// Identifiziert den IsTextCollapsed DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty IsTextCollapsedProperty = DependencyProperty.Register(
        "IsTextCollapsed", typeof(bool), typeof(SiCStepMenuItem), new FrameworkPropertyMetadata(false));
    /// <summary>
    /// Identifiziert den IsMouseOverEffectEnabled DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty IsMouseOverEffectEnabledProperty = DependencyProperty.Register(
        "IsMouseOverEffectEnabled", typeof(bool), typeof(SiCStepMenuItem), new FrameworkPropertyMetadata(false));

    /// <summary>
    /// Identifiziert den IsSelectedProperty DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
        "IsSelected", typeof(bool), typeof(SiCStepMenuItem), 
        new FrameworkPropertyMetadata(false, new PropertyChangedCallback(IsSelectedPropertyChanged)));

    /// <summary>
    /// Identifiziert den IsPressedProperty DependencyProperty.
    /// </summary>
    [Category("Evvovik"), Description("Liefert true wenn die maus auf das control drückt."), Browsable(true)]
    public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register(
        "IsPressed", typeof(bool), typeof(SiCStepMenuItem), new FrameworkPropertyMetadata(false, IsPressedPropertyChanged));

    /// <summary>
    /// Identifiziert den IsSelectionRequestedProperty DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty IsSelectionRequestedProperty = DependencyProperty.Register(
        "IsSelectionRequested", typeof(bool), typeof(SiCStepMenuItem), new FrameworkPropertyMetadata(false));

    /// <summary>
    /// Identifiziert den StepMenuItemTypeProperty DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty StepMenuItemTypeProperty = DependencyProperty.Register(
        "StepMenuItemType", typeof(SiEStepMenuItemType), typeof(SiCStepMenuItem), 
        new PropertyMetadata(SiEStepMenuItemType.Single, StepMenuItemTypePropertyChanged));


    /// <summary>
    /// Identifiziert den InnerMargin DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty InnerMarginProperty = DependencyProperty.RegisterAttached(
        "InnerMargin", typeof(Thickness), typeof(SiCStepMenuItem), new FrameworkPropertyMetadata((new Thickness())));

    /// <summary>
    /// Identifiziert den ContentMargin DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty ContentMarginProperty = DependencyProperty.Register(
            "ContentMargin", typeof(Thickness), typeof(SiCStepMenuItem), new FrameworkPropertyMetadata(new Thickness(0)));

    /// <summary>
    /// Identifiziert den ContentPresenterMargin DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty ContentPresenterMarginProperty = DependencyProperty.Register(
        "ContentPresenterMargin", typeof(Thickness), typeof(SiCStepMenuItem), new FrameworkPropertyMetadata(new Thickness(0)));

    /// <summary>
    /// Identifiziert den StateBarMargin DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty StateBarMarginProperty =  DependencyProperty.Register(
        "StateBarMargin", typeof(Thickness), typeof(SiCStepMenuItem), new FrameworkPropertyMetadata(new Thickness(0)));

    /// <summary>
    /// Identifiziert den ConfirmMargin DependencyProperty.
    /// </summary>
    public static readonly DependencyProperty ConfirmMarginProperty = DependencyProperty.Register(
        "ConfirmMargin", typeof(Thickness), typeof(SiCStepMenuItem), new FrameworkPropertyMetadata(new Thickness(0)));

    static SiCStepMenuItem()
    {
      // Points the default style key at this type, so the theme lookup finds a style defined for
      // SiCStepMenuItem instead of the one for ContentControl.
      DefaultStyleKeyProperty.OverrideMetadata(
          typeof(SiCStepMenuItem), new FrameworkPropertyMetadata(typeof(SiCStepMenuItem)));

      // Adds a change callback to the inherited Visibility property, so showing or hiding an item
      // reruns type assignment for its whole sibling group.
      VisibilityProperty.OverrideMetadata(typeof(SiCStepMenuItem), new FrameworkPropertyMetadata(VisibilityPropertyChanged));
    }

    /// <summary>
    /// Erzeugt eine neue SiCStepMenuItem-Instanz.
    /// </summary>
    public SiCStepMenuItem()
    {
      // Loaded and Unloaded can fire repeatedly as the item enters and leaves the tree; they are
      // routed to virtual methods so subclasses can extend them.
      Loaded += (sender, e) => OnLoaded(e);
      Unloaded += (sender, e) => OnUnloaded(e);
    }

    protected virtual void OnLoaded(RoutedEventArgs e)
    {
      // Instance handlers are attached here and removed in OnUnloaded, so they are active only
      // while the item is loaded.
      IsEnabledChanged += SiCStepMenuItem_IsEnabledChanged;
      LayoutUpdated += SiCStepMenuItem_LayoutUpdated;
      // Builds the template before the first state change, because VisualStateManager can only
      // find the named states once the template's state groups exist.
      ApplyTemplate();
      // The initial state is applied without transitions, so the item does not animate when first
      // shown.
      UpdateVisualStates(false);
    }

    protected virtual void OnUnloaded(RoutedEventArgs e)
    {
      IsEnabledChanged -= SiCStepMenuItem_IsEnabledChanged;
      LayoutUpdated -= SiCStepMenuItem_LayoutUpdated;
    }

    private void SiCStepMenuItem_LayoutUpdated(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Gibt an, ob das MenuItem expandiert ist.
    /// </summary>
    public bool? IsExpanded
    {
      get { return (bool?)GetValue(IsExpandedPropertyKey.DependencyProperty); }
      private set { SetValue(IsExpandedPropertyKey, value); }
    }
    private static void IsExpandedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      var obj = sender as SiCStepMenuItem;
      if (obj != null)
      {
        obj.OnIsExpandedChanged((bool?)args.OldValue, (bool?)args.NewValue);
      }
    }

    private void OnIsExpandedChanged(bool? oldValue, bool? newValue)
    {
      // Recomputes the step types of the sibling group and then switches to the matching visual
      // state with transitions.
      UpdateStepMenuItemTypes();
      UpdateVisualStates(true);
    }

    /// <summary>
    /// Checked by SetOptionalExpanded: while true, a request to expand the item is ignored and
    /// IsExpanded keeps its current value.
    /// </summary>
    public bool IsConfirmVisible
    {
      get { return (bool)GetValue(IsConfirmVisibleProperty); }
      set { SetValue(IsConfirmVisibleProperty, value); }
    }

    private static void IsConfirmVisiblePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      var obj = sender as SiCStepMenuItem;
      if (obj != null)
      {
      }
    }

    /// <summary>
    /// Property zum Komprimmieren und Expandieren eines optionalen menuItemSelectors
    /// </summary>
    public bool IsOptional
    {
      get { return (bool)GetValue(IsOptionalProperty); }
      set { SetValue(IsOptionalProperty, value); }
    }

    private static void IsOptionalPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      var item = sender as SiCStepMenuItem;
      if (item != null)
      {
        // Only items hosted as containers of a SiCStepMenu react; a standalone item or one in
        // another ItemsControl just stores the new value.
        var menu = ItemsControl.ItemsControlFromItemContainer(item) as SiCStepMenu;
        if(menu!=null)
        {
          // The menu recomputes whether it has optional items, then this item adopts the menu's
          // AreOptionalsExpanded; SetOptionalExpanded forces true for an item that is not
          // optional.
          menu.UpdateHasOptionalItems();
          item.SetOptionalExpanded(menu.AreOptionalsExpanded);
        }
      }
    }

    [Browsable(true), Category("Evvovik"), Description("Property die angibt, ob der text innerhalb des StepMenuItems collapsed ist")]
    public bool IsTextCollapsed
    {
      get { return (bool)GetValue(IsTextCollapsedProperty); }
      set { SetValue(IsTextCollapsedProperty, value); }
    }

    [Browsable(true), Category("Evvovik"), Description("Bestimmt ob der MouseOver-Effekt angezeigt werden soll oder nicht.")]
    public bool IsMouseOverEffectEnabled
    {
      get { return (bool)GetValue(IsMouseOverEffectEnabledProperty); }
      set { SetValue(IsMouseOverEffectEnabledProperty, value); }
    }

    /// <summary>
    /// Gibt an, ob das MenuItem ausgewählt ist.
    /// </summary>
    public bool IsSelected
    {
      get { return (bool)GetValue(IsSelectedProperty); }
      set { SetValue(IsSelectedProperty, value); }
    }

    private static void IsSelectedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      var obj = sender as SiCStepMenuItem;
      if (obj != null)
      {
        obj.UpdateVisualStates(true);
      }
    }

    /// <summary>
    /// Liefert true wenn die maus auf das control drückt.
    /// </summary>
    public bool IsPressed
    {
      get { return (bool)GetValue(IsPressedProperty); }
      set { SetValue(IsPressedProperty, value); }
    }

    private static void IsPressedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      var obj = sender as SiCStepMenuItem;
      if (obj != null)
      {
        obj.UpdateVisualStates(true);
      }
    }

    /// <summary>
    /// Gibt an, ob die Auswahl des MenuItems angefordert wurde.
    /// </summary>
    public bool IsSelectionRequested
    {
      get { return (bool)GetValue(IsSelectionRequestedProperty); }
      set { SetValue(IsSelectionRequestedProperty, value); }
    }

    /// <summary>
    /// Written only by SetStepMenuItemType during UpdateStepMenuItemTypes; each change runs
    /// UpdateStyle through the change callback.
    /// </summary>
    public SiEStepMenuItemType StepMenuItemType
    {
      get { return (SiEStepMenuItemType)GetValue(StepMenuItemTypeProperty); }
      private set { SetValue(StepMenuItemTypeProperty, value); }
    }

    private static void StepMenuItemTypePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      SiCStepMenuItem item = sender as SiCStepMenuItem;
      if (item != null)
      {
        item.UpdateStyle();
      }
    }

    /// <summary>
    /// Accessors for the attached InnerMargin property; because it is registered as attached, they
    /// accept any DependencyObject, not only step menu items.
    /// </summary>
    public static Thickness GetInnerMargin(DependencyObject obj)
    {
      return (Thickness)obj.GetValue(InnerMarginProperty);
    }

    public static void SetInnerMargin(DependencyObject obj, Thickness value)
    {
      obj.SetValue(InnerMarginProperty, value);
    }

    /// <summary>
    /// Enthaelt eine Margin um Contentelement je nach SiEStepMenuItemType einzuruecken
    /// </summary>
    [Category("Evvovik"), Description("Enthaelt eine Margin um Contentelement je nach SiEStepMenuItemType einzuruecken"), Browsable(true)]
    public Thickness ContentMargin
    {
      get { return (Thickness)GetValue(ContentMarginProperty); }
      set { SetValue(ContentMarginProperty, value); }
    }

    /// <summary>
    /// Enthaelt eine Margin um den ContentPresenter je nach SiEStepMenuItemType einzuruecken
    /// </summary>
    [Category("Evvovik"), Description("Enthaelt eine Margin um den ContentPresenter je nach SiEStepMenuItemType einzuruecken"), Browsable(true)]
    public Thickness ContentPresenterMargin
    {
      get { return (Thickness)GetValue(ContentPresenterMarginProperty); }
      set { SetValue(ContentPresenterMarginProperty, value); }
    }

    /// <summary>
    /// Enthaelt eine Margin um die StateBar je nach SiEStepMenuItemType einzuruecken
    /// </summary>
    [Category("Evvovik"), Description("Enthaelt eine Margin um die StateBar je nach SiEStepMenuItemType einzuruecken"), Browsable(true)]
    public Thickness StateBarMargin
    {
      get { return (Thickness)GetValue(StateBarMarginProperty); }
      set { SetValue(StateBarMarginProperty, value); }
    }

    /// <summary>
    /// Enthaelt eine Margin um den ConfirmButton / Frame je nach SiEStepMenuItemType einzuruecken
    /// </summary>
    [Category("Evvovik"), Description("Enthaelt eine Margin um den ConfirmButton / Frame je nach SiEStepMenuItemType einzuruecken"), Browsable(true)]
    public Thickness ConfirmMargin
    {
      get { return (Thickness)GetValue(ConfirmMarginProperty); }
      set { SetValue(ConfirmMarginProperty, value); }
    }

    private static void VisibilityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      var item = sender as SiCStepMenuItem;
      if (item != null)
      {
        item.UpdateStepMenuItemTypes();
      }
    }

    /// <summary>
    /// True when this item is the last child of every panel between it and its owning ItemsControl,
    /// so it is the visually last item even with nested panels; false when there is no owning
    /// ItemsControl.
    /// </summary>
    internal bool IsLastVisualItem
    {
      get
      {
        ItemsControl parent = ItemsControl.ItemsControlFromItemContainer(this);
        if (parent == null)
          return false;

        DependencyObject item = this;
        // Unlike UpdateStepMenuItemTypes, every Panel on the way is checked, not only items hosts.
        // If the walk reaches the root without meeting the ItemsControl, it ends on null and
        // returns true.
        while (item != null && item != parent)
        {
          DependencyObject parentElement = VisualTreeHelper.GetParent(item);
          Panel panel = parentElement as Panel;
          if (panel != null)
          {
            var childs = panel.Children;
            // Example: in a panel with children A, B and C, item B fails this test and the result
            // is false at once.
            if (childs[childs.Count - 1] != item)
              return false;
          }
          item = parentElement;
        }
        return true;
      }
    }

    /// <summary>
    /// Runs after StepMenuItemType changes, so that a selector keyed on the type can pick the
    /// matching style.
    /// </summary>
    private void UpdateStyle()
    {
      ItemsControl itemsControl = ItemsControl.ItemsControlFromItemContainer(this);
      if (itemsControl != null)
      {
        // A fixed ItemContainerStyle takes precedence; the selector is asked only when none is
        // set.
        Style style = itemsControl.ItemContainerStyle;
        if (style == null)
        {
          var selector = itemsControl.ItemContainerStyleSelector;
          if (selector != null)
          {
            // The selector gets the data item this container was generated for and the container
            // itself, from which SiCStepMenuItemStyleSelector reads StepMenuItemType.
            style = selector.SelectStyle(itemsControl.ItemContainerGenerator.ItemFromContainer(this), this);
    }
        }
        // A null result leaves the current Style in place instead of clearing it.
        if (style != null)
          Style = style;
      }
    }


    /// <summary>
    /// Applies the menu-wide optional expansion value to this item.
    /// </summary>
    internal void SetOptionalExpanded(bool? value)
    {
      // While the confirm part is visible, expand requests (true) are dropped; false and null are
      // still applied.
      if (value == true && IsConfirmVisible)
        return;
      // Items that are not optional are set to true whatever the menu passes, so they never shrink
      // or collapse through this path.
      if (!IsOptional)
        value = true;
      IsExpanded = value;
    }

    /// <summary>
    /// Called when a property on this object has been newly set to a new value.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      // Refreshes visual states for IsSelected before base.OnPropertyChanged, which dispatches the
      // registered change callbacks.
      if (e.Property == IsSelectedProperty)
      {
        UpdateVisualStates(true);
      }

      base.OnPropertyChanged(e);
    }

    private void UpdateVisualStates(bool useTransitions)
    {
      // Without a logical parent, states are set instantly instead of animated.
      if (useTransitions && LogicalTreeHelper.GetParent(this) == null)
        useTransitions = false;

      // IsExpanded is read once so every branch tests the same value: true goes to Expanded, false
      // to Shrinked, and null tries Collapsed, falling back to Shrinked when GoToState returns
      // false because the template has no Collapsed state.
      var isExpanded = IsExpanded;
      // Expanded
      if (isExpanded == true)
      VisualStateManager.GoToState(this, "Expanded", useTransitions);
      else
      {
        // Adjusting
        if (isExpanded == false)
          VisualStateManager.GoToState(this, "Shrinked", useTransitions);
        // Collapsed
        else
          if (!VisualStateManager.GoToState(this, "Collapsed", useTransitions))
            VisualStateManager.GoToState(this, "Shrinked", useTransitions);
      }
    }

    /// <summary>
    /// Applies the current expansion state as soon as the template's state groups exist; the
    /// ApplyTemplate call in OnLoaded reaches here only if the template was not yet applied.
    /// </summary>
    public override void OnApplyTemplate()
    {
     base.OnApplyTemplate();

     UpdateVisualStates(true);
    }

    protected override void OnVisualParentChanged(DependencyObject oldParent)
    {
      // Entering or leaving a parent changes the sibling group, so the types are recomputed before
      // the base handling.
      UpdateStepMenuItemTypes();

      base.OnVisualParentChanged(oldParent);
    }

    /// <summary>
    /// Assigns step types to every item in the nearest items-host panel above this item, then asks
    /// the menu to invalidate item properties.
    /// </summary>
    private void UpdateStepMenuItemTypes()
    {
      var menu = ItemsControl.ItemsControlFromItemContainer(this) as SiCStepMenu;
      // The menu's HasArrowEnd is the starting point; it stays true only if this item's branch is
      // the last child of every items-host panel further up to the menu.
      bool hasArrowEnd = menu != null && menu.HasArrowEnd;

      System.Windows.DependencyObject current = this;
      IList<DependencyObject> list = null;
      // Walks visual parents until the menu or the root; only panels with IsItemsHost count, and
      // other panels are passed through.
      while (current != null && current != menu)
      {
        DependencyObject parent = VisualTreeHelper.GetParent(current);
        var panel = parent as Panel;
        if (panel != null && panel.IsItemsHost)
        {
          var childs = panel.Children;
          if (list == null)
          {
            // The first items-host panel found holds this item's sibling group; its children are
            // listed through SiCWpfTools.ListNotCollapsed.
            list = SiCWpfTools.ListNotCollapsed(childs);
            // Without an arrow end nothing above needs checking, so the walk stops here.
            if (!hasArrowEnd)
            {
                break;
              }
            }
            else if (childs[childs.Count - 1] != current)
            {
              // In an outer host panel, a branch that is not the last child cannot end the menu,
              // so its group loses the arrow end.
              hasArrowEnd = false;
              break;
            }
          }
        current = parent;
        }
      // list stays null when no items-host panel lies between the item and the menu; then no types
      // change.
      if (list != null)
      {
        var length = list.Count;
        if (length == 1)
        {
          // A lone item is Single, or StartArrow when the group carries the arrow end.
          SetStepMenuItemType(list[0] as UIElement, hasArrowEnd ? SiEStepMenuItemType.StartArrow : SiEStepMenuItemType.Single);
        }
        else
        {
          // The first item is StartArrow, the last StopArrow and the rest ContinuousArrow; with an
          // arrow end the last is ContinuousArrow too. Example: three items give Start,
          // Continuous, Stop, or Start, Continuous, Continuous with an arrow end.
          for (int i = 0; i < length; i++)
            SetStepMenuItemType(list[i] as UIElement,
              (i == 0) ? SiEStepMenuItemType.StartArrow : ((hasArrowEnd || i + 1 != length) ? SiEStepMenuItemType.ContinuousArrow : SiEStepMenuItemType.StopArrow));
        }
          }

      // Runs even when no types were assigned, so the menu re-evaluates its item properties on
      // every call.
      if (menu != null)
      {
        menu.InvalidateItemProperties();
      }
    }

    private static void SetStepMenuItemType(UIElement uiElement, SiEStepMenuItemType itemType)
    {
      // Entries that are not SiCStepMenuItem are skipped.
      var item = uiElement as SiCStepMenuItem;
      if (item != null)
      item.StepMenuItemType = itemType;
    }


    internal void PrepareForItem(DependencyObject item)
    {
      Debug.WriteLine("SiCStepMenuItem.PrepareForItem");
      // Resets the visual state without transitions, after writing a debug trace.
      this.UpdateVisualStates(false);
    }

    void SiCStepMenuItem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Enable-state changes refresh the visual state; this handler is attached only between
      // OnLoaded and OnUnloaded.
      UpdateVisualStates(true);
    }
  }
}
