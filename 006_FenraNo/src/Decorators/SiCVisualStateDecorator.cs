/*
 * Sets the decorator's own visual states through VisualStateManager, picking one state in each of
 * four groups: common, focus, check and selection. Each group's property either names a state
 * directly or, when left at Automatic, lets UpdateVisualStates derive it from a source element.
 * That element is StateSourceElement when it is a UIElement, otherwise the first logical child.
 * Handlers for mouse enter/leave, IsEnabled and Selector.IsSelected are attached only to the
 * StateSourceElement property value, while the decorator is loaded. Those events and any state
 * property change re-run UpdateVisualStates with transitions. Loading, unloading, source changes
 * and template application re-run it without transitions.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace FenraNo.Decorators
{
    /// <summary>
    /// This decorator calls <see cref="VisualStateManager.GoToState"/> using the indicated state properties
    /// or if the properties are set to automatic then if will try to determine the state automatically.
    /// The wrapped element must either directly have a ControlTemplate which contains a VisualStateGroup with the given
    /// name, as defined in the SiCVisualStateDecorator default style. Alternatively the StaticResource SiCVisualStateDecorator references
    /// a control template, which also can be used.
    /// </summary>
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Pressed", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Checked", GroupName = "CheckStates")]
    [TemplateVisualState(Name = "Unchecked", GroupName = "CheckStates")]
    [TemplateVisualState(Name = "Indeterminate", GroupName = "CheckStates")]
    [TemplateVisualState(Name = "Selected", GroupName = "SelectionStates")]
    [TemplateVisualState(Name = "Unselected", GroupName = "SelectionStates")]
    public class SiCVisualStateDecorator : ContentControl
    {
        /// <summary>
        /// Each of the four state properties defaults to Automatic, and any change re-applies all
        /// groups with transitions.
        /// </summary>
        public static readonly DependencyProperty CommonStateProperty =
            DependencyProperty.Register("CommonState", typeof(EVisualCommonStates), typeof(SiCVisualStateDecorator), new FrameworkPropertyMetadata(EVisualCommonStates.Automatic, VisualStatePropertyChanged));
        public static readonly DependencyProperty FocusStateProperty =
            DependencyProperty.Register("FocusState", typeof(EVisualFocusStates), typeof(SiCVisualStateDecorator), new FrameworkPropertyMetadata(EVisualFocusStates.Automatic, VisualStatePropertyChanged));
        public static readonly DependencyProperty CheckStateProperty =
            DependencyProperty.Register("CheckState", typeof(EVisualCheckStates), typeof(SiCVisualStateDecorator), new FrameworkPropertyMetadata(EVisualCheckStates.Automatic, VisualStatePropertyChanged));
        public static readonly DependencyProperty SelectionStateProperty =
            DependencyProperty.Register("SelectionState", typeof(EVisualSelectionStates), typeof(SiCVisualStateDecorator), new FrameworkPropertyMetadata(EVisualSelectionStates.Automatic, VisualStatePropertyChanged));
        /// <summary>
        /// Changing this moves the event subscriptions from the old element to the new one.
        /// </summary>
        public static readonly DependencyProperty StateSourceElementProperty =
            DependencyProperty.Register("StateSourceElement", typeof(DependencyObject), typeof(SiCVisualStateDecorator), new FrameworkPropertyMetadata(null, StateSourceElementPropertyChanged));

        /// <summary>
        /// IsSelected is an attached property with no changed event of its own, so this descriptor
        /// is how changes to it on the source element are observed.
        /// </summary>
        private DependencyPropertyDescriptor s_isSelectedDescriptor = DependencyPropertyDescriptor.FromProperty(Selector.IsSelectedProperty, typeof(Selector));

        static SiCVisualStateDecorator()
        {
            // Makes WPF look up the theme style keyed by this type, which supplies the template
            // holding the state groups.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCVisualStateDecorator), new FrameworkPropertyMetadata(typeof(SiCVisualStateDecorator)));
        }

        public SiCVisualStateDecorator()
        {
            // Subscriptions live only between Loaded and Unloaded, so the source element does not
            // keep handlers into a decorator that has left the tree.
            this.Loaded += new RoutedEventHandler(OnLoaded);
            this.Unloaded += new RoutedEventHandler(OnUnloaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            RegisterEvents(this.StateSourceElement);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnregisterEvents(this.StateSourceElement);
        }


        /// <summary>
        /// <see cref="Control"/> state.
        /// </summary>
        [Category("VisualStates")]
        public EVisualCommonStates CommonState
        {
            get { return (EVisualCommonStates)GetValue(CommonStateProperty); }
            set { SetValue(CommonStateProperty, value); }
        }

        /// <summary>
        /// <see cref="Control"/> state.
        /// </summary>
        [Category("VisualStates")]
        public EVisualFocusStates FocusState
        {
            get { return (EVisualFocusStates)GetValue(FocusStateProperty); }
            set { SetValue(FocusStateProperty, value); }
        }

        /// <summary>
        /// <see cref="ToggleButton"/> state.
        /// </summary>
        [Category("VisualStates")]
        public EVisualCheckStates CheckState
        {
            get { return (EVisualCheckStates)GetValue(CheckStateProperty); }
            set { SetValue(CheckStateProperty, value); }
        }

        /// <summary>
        /// <see cref="Selector"/> state.
        /// </summary>
        [Category("VisualStates")]
        public EVisualSelectionStates SelectionState
        {
            get { return (EVisualSelectionStates)GetValue(SelectionStateProperty); }
            set { SetValue(SelectionStateProperty, value); }
        }


        /// <summary>
        /// The source element for automatic evaluation of states, if null the child is used.
        /// </summary>
        [Description("Das Quellelement f\u00FCr die automatische Auswertung der States. Wenn null dann wird das logische Kind-Element genommen.")]
        [Category("VisualStates")]
        public DependencyObject StateSourceElement
        {
            get { return (DependencyObject)GetValue(StateSourceElementProperty); }
            set { SetValue(StateSourceElementProperty, value); }
        }

        private static void StateSourceElementPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((SiCVisualStateDecorator)sender).OnStateSourceElementChanged((DependencyObject)args.OldValue, (DependencyObject)args.NewValue);
        }

        private void OnStateSourceElementChanged(DependencyObject oldValue, DependencyObject newValue)
        {
            // The old element is unhooked before the new one is hooked, so at most one element
            // carries this decorator's handlers at a time.
            this.UnregisterEvents(oldValue);
            this.RegisterEvents(newValue);
        }

        protected void RegisterEvents(DependencyObject uie)
        {
            // Before Loaded nothing is hooked, because OnLoaded will hook the same element later;
            // hooking here too would attach every handler twice. The states are refreshed either
            // way.
            if (this.IsLoaded && uie is UIElement)
                RegisterEventsOverride((UIElement)uie);

            UpdateVisualStates(false);
        }

        protected void UnregisterEvents(DependencyObject uie)
        {
            // Runs whether or not the decorator is loaded; removing a C# event handler that was
            // never added has no effect.
            if (uie is UIElement)
                UnregisterEventsOverride((UIElement)uie);

            UpdateVisualStates(false);
        }

        protected virtual void RegisterEventsOverride(UIElement uie)
        {
            // Enter and leave share one handler because the state is re-read from IsMouseOver
            // rather than taken from the event.
            uie.MouseEnter += new MouseEventHandler(uie_MouseEnterLeave);
            uie.MouseLeave += new MouseEventHandler(uie_MouseEnterLeave);
            uie.IsEnabledChanged += new DependencyPropertyChangedEventHandler(uie_IsEnabledChanged);

            s_isSelectedDescriptor.AddValueChanged(uie, OnSelectedChanged);
        }

        protected virtual void UnregisterEventsOverride(UIElement uie)
        {
            uie.MouseEnter -= new MouseEventHandler(uie_MouseEnterLeave);
            uie.MouseLeave -= new MouseEventHandler(uie_MouseEnterLeave);
            uie.IsEnabledChanged -= new DependencyPropertyChangedEventHandler(uie_IsEnabledChanged);

            s_isSelectedDescriptor.RemoveValueChanged(uie, OnSelectedChanged);
        }

        private void uie_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateVisualStates(true);
        }

        private void uie_MouseEnterLeave(object sender, MouseEventArgs e)
        {
            UpdateVisualStates(true);
        }

        private void OnSelectedChanged(object sender, System.EventArgs e)
        {
            UpdateVisualStates(true);
        }

        private static void VisualStatePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((SiCVisualStateDecorator)sender).UpdateVisualStates(true);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.UpdateVisualStates(false);
        }

        /// <summary>
        /// The flag is passed to GoToState as its useTransitions argument. Each group is resolved
        /// independently and a GoToState call is made for every group, even those set explicitly.
        /// </summary>
        protected virtual void UpdateVisualStates(bool useTransactions)
        {
            UIElement child = null;
            // Caches the source lookup for the four groups: 0 means not looked up yet, 1 means
            // found (in child), 2 means none, so GetStateSourceElement() runs at most once per
            // update.
            int lookupState = 0;

            // Common states
            EVisualCommonStates commonState = this.CommonState;
            if (commonState == EVisualCommonStates.Automatic)
            {
                // Normal is the result when no source element exists.
                commonState = EVisualCommonStates.Normal;
                if (this.GetStateSourceElement(ref child, ref lookupState))
                {
                    // Precedence is Disabled, then Pressed (button bases only), then MouseOver; a
                    // disabled button under the mouse therefore gets Disabled.
                    if (!child.IsEnabled)
                        commonState = EVisualCommonStates.Disabled;
                    else if (child is ButtonBase && ((ButtonBase)child).IsPressed)
                        commonState = EVisualCommonStates.Pressed;
                    else if (child.IsMouseOver)
                        commonState = EVisualCommonStates.MouseOver;
                }
            }
            this.GotoState(commonState.ToString(), useTransactions);

            // Focus states
            EVisualFocusStates focusState = this.FocusState;
            if (focusState == EVisualFocusStates.Automatic)
            {
                focusState = EVisualFocusStates.Unfocused;
                if (this.GetStateSourceElement(ref child, ref lookupState))
                {
                    if (child.IsFocused)
                        focusState = EVisualFocusStates.Focused;
                }
            }
            this.GotoState(focusState.ToString(), useTransactions);

            // Check states
            EVisualCheckStates checkState = this.CheckState;
            // Unlike the other groups no default is assigned here, so when the source is not a
            // ToggleButton the value stays Automatic and that name is what gets requested.
            if (checkState == EVisualCheckStates.Automatic)
            {
                if (this.GetStateSourceElement(ref child, ref lookupState))
                {
                    ToggleButton tb = child as ToggleButton;
                    if (tb != null)
                    {
                        // A null IsChecked (three-state toggle) maps to Indeterminate, true to
                        // Checked, false to Unchecked.
                        if (!tb.IsChecked.HasValue)
                            checkState = EVisualCheckStates.Indeterminate;
                        else if (tb.IsChecked.Value)
                            checkState = EVisualCheckStates.Checked;
                        else
                            checkState = EVisualCheckStates.Unchecked;
                    }
                }
            }
            this.GotoState(checkState.ToString(), useTransactions);

            // Selection states
            EVisualSelectionStates selState = this.SelectionState;
            if (selState == EVisualSelectionStates.Automatic)
            {
                selState = EVisualSelectionStates.Unselected;
                if (this.GetStateSourceElement(ref child, ref lookupState))
                {
                    // GetIsSelected reads the attached property on any element, so items such as
                    // list items work without being Selectors.
                    if (Selector.GetIsSelected(child))
                        selState = EVisualSelectionStates.Selected;
                }
            }
            this.GotoState(selState.ToString(), useTransactions);
        }

        bool GetStateSourceElement(ref UIElement child, ref int lookupState)
        {
            if (lookupState == 0)
            {
                child = this.GetStateSourceElement();
                // For example, with no source element the first call stores 2 and returns false,
                // and later calls return false without searching again.
                lookupState = child != null ? 1 : 2;
            }
            return lookupState == 1;
        }

        protected virtual UIElement GetStateSourceElement()
        {
            // A StateSourceElement that is a DependencyObject but not a UIElement is ignored and
            // the logical child is used instead.
            UIElement child = this.StateSourceElement as UIElement;
            if (child != null)
                return child;

            // use the child directly,
            // because the logical children are assumed to have a parent.
            System.Collections.IEnumerator enumerator = this.LogicalChildren;
            // Only the first logical child is considered; content that is not a UIElement, such as
            // a plain string, yields null and the defaults apply.
            if (enumerator != null && enumerator.MoveNext())
            {
                return enumerator.Current as UIElement;
            }

            return null;
        }

        private void GotoState(string state, bool useTransitions)
        {
            // States are applied to the decorator itself, so its own template must define the
            // groups.
            VisualStateManager.GoToState(this, state, useTransitions);
        }
    }
}
