using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using FenraNo.Automation;
using FenraNo.CustomControls;
using FenraNo.CustomControls.Shapes;
using System.Collections.Specialized;


namespace FenraNo.StepMenu
{
    /// <summary>
    /// Represents a Windows SiCStepMenu and a collection of items.
    /// </summary>
    public class SiCStepMenu : ItemsControl
    {     
        /// <summary>
        /// The default items panel: a horizontal stack panel.
        /// </summary>
        private static readonly ItemsPanelTemplate defaultItemsPanelTemplate;

        #region Construction
        /// <summary>
        /// Initializes the static fields of the <see cref="SiCStepMenu"/>.
        /// </summary>
        static SiCStepMenu()
        {
            
            // The attached property is shared with SiCBubble, so values and metadata come from
            // that registration.
            ConnectorPointProperty = SiCBubble.ConnectorPointProperty.AddOwner(typeof(SiCStepMenu));

            // Register a metadata for the CanOptionalsCollapse dependency property
            FrameworkPropertyMetadata canOptionalsCollapseMetadata = new FrameworkPropertyMetadata(true);
            canOptionalsCollapseMetadata.PropertyChangedCallback += new PropertyChangedCallback(CanOptionalsCollapsePropertyChanged);
            // The type is bool? while the default is true, so a null value is allowed and must be
            // handled by every reader of the property.
            CanOptionalsCollapseProperty = DependencyProperty.Register("CanOptionalsCollapse", typeof(bool?), typeof(SiCStepMenu), canOptionalsCollapseMetadata);

            // Register a metadata for AreOptionalsExpanded dependency property
            FrameworkPropertyMetadata areOptionalsExpandedMetadata = new FrameworkPropertyMetadata(true);
            areOptionalsExpandedMetadata.PropertyChangedCallback += new PropertyChangedCallback(AreOptionalsExpandedPropertyChanged);
            AreOptionalsExpandedProperty = DependencyProperty.Register("AreOptionalsExpanded", typeof(bool?), typeof(SiCStepMenu), areOptionalsExpandedMetadata);

            // Register a metadata for the HasOptionalItems dependency property
            HasOptionalItemsPropertyKey = DependencyProperty.RegisterReadOnly(
                    "HasOptionalItems",
                    typeof(bool),
                    typeof(SiCStepMenu),
                    new PropertyMetadata(false));

            // The public identifier is exposed for binding and reading only; writes need the
            // private key, so only this class can set it.
            HasOptionalItemsProperty = HasOptionalItemsPropertyKey.DependencyProperty;

            // Register a metadata for ShowOptionalsExpander dependency property.
            ShowOptionalsExpanderProperty = DependencyProperty.Register("ShowOptionalsExpander",
                                                    typeof(bool),
                                                    typeof(SiCStepMenu),
                                                    new FrameworkPropertyMetadata(false));


            // Register a metadata for the HasArrowEnd dependency property
            FrameworkPropertyMetadata hasArrowEndMetadata = new FrameworkPropertyMetadata(false);
            hasArrowEndMetadata.PropertyChangedCallback += new PropertyChangedCallback(HasArrowEndPropertyChanged);
            HasArrowEndProperty = DependencyProperty.Register(
                                            "HasArrowEnd",
                                            typeof(bool),
                                            typeof(SiCStepMenu),
                                            hasArrowEndMetadata);



            FrameworkPropertyMetadata cornerRadiusMetadata = new FrameworkPropertyMetadata((double)0, new PropertyChangedCallback(CornerRadiusPropertyChanged));
            CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(double), typeof(SiCStepMenu), cornerRadiusMetadata);



            // Register a metadata for the DefaultStyleKey dependency property
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SiCStepMenu),
                new FrameworkPropertyMetadata(typeof(SiCStepMenu)));

            // The default panel lays out the steps left to right in one row.
            var factory = new FrameworkElementFactory(typeof(StackPanel));
            factory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            // The panel is named PART_StepMenuItemsPanel so a template can find it by name.
            factory.SetValue(FrameworkElement.NameProperty, "PART_StepMenuItemsPanel");

            defaultItemsPanelTemplate = new ItemsPanelTemplate(factory);

            // Register a metadata for the ItemsPanel dependency property
            ItemsPanelProperty.OverrideMetadata(
                typeof(SiCStepMenu),
                new FrameworkPropertyMetadata(defaultItemsPanelTemplate));

        }


        #endregion

        #region Overrides

        /// <summary>
        /// Returns the class-specific <see cref="AutomationPeer"/> implementation used by the WPF
        /// automation infrastructure.
        /// </summary>
        /// <returns>The class-specific <see cref="AutomationPeer"/> implementation.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SiCStepMenuAutomationPeer(this);
        }

        /// <summary>
        /// Creates or identifies the element that is used to display the given item.
        /// </summary>
        /// <returns>The element that is used to display the given item.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new SiCStepMenuItem();
        }

        /// <summary>
        /// Determines if the specified item is (or is eligible to be) its own container.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <returns>True if the item is (or is eligible to be) its own container</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is SiCStepMenuItem;
        }

        /// <summary>
        /// Prepares the specified element to display the specified item.
        /// </summary>
        /// <param name="element">The element used to display the specified item.</param>
        /// <param name="item">The item to display.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            SiCStepMenuItem menuItem = element as SiCStepMenuItem;
            // To prepare a StepmenuItem container, first, the style optional expander flag is set to the
            // value of the stepmenu AreOptionalsExpanded property
            if (menuItem != null)
            {

                // The container takes the menu's current expanded state before it is prepared, so
                // a step generated after AreOptionalsExpanded changed still starts out matching
                // it.
                menuItem.SetOptionalExpanded(this.AreOptionalsExpanded);
                // Then set the StepMenuItem UI properties from the dependency properties of the source item.
                DependencyObject dependencyItem = item as DependencyObject;
                if (dependencyItem != null)
                {
                    // The radii copied below are the values InvalidateItemProperties stored on the
                    // source item, which lets a newly generated container pick up the rounded
                    // corner the item was given before it had a container.
                    menuItem.PrepareForItem(dependencyItem);
                    menuItem.SetValue(SiCArrowButtonShape.EndCornerRadiusProperty, dependencyItem.GetValue(SiCArrowButtonShape.EndCornerRadiusProperty));
                    menuItem.SetValue(SiCArrowButtonShape.StartCornerRadiusProperty, dependencyItem.GetValue(SiCArrowButtonShape.StartCornerRadiusProperty));
                   
                }
            }

            // The base preparation runs last, after the menu-specific values are set on the
            // container.
            base.PrepareContainerForItemOverride(element, item);
        }

        /// <summary>
        /// Recomputed after every collection change, because adding, removing or reordering steps
        /// can change which step is first and last and whether any optional step remains.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // Corner radii must be redistributed before the optional flag is recomputed; each pass
            // reads only what the collection and the generator hold at this moment.
            InvalidateItemProperties();
            // Only realized SiCStepMenuItem containers are inspected, so a container the generator
            // has not produced yet does not count as optional until the next collection change.
            UpdateHasOptionalItems();
        }

        /// <summary>
        /// Returns the string representation of this instance.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }

        #endregion

        #region Internal Methods
        /// <summary>
        /// Due to the custom shape used for the stepmenu visual, which the starting and ending corner each
        /// have a radius value.
        /// This method takes care of setting all the child items starting corner radius to zero except the
        /// first visible item.
        /// It also takes care of setting all ending corner to zero except the last visible item.
        /// 
        /// This method does not need to be called in the Prepare method because the Prepare method is called
        /// everytime an item is created and the update method is called when the StepMenu items change.
        /// </summary>
        internal void InvalidateItemProperties()
        {
            // The first pass gives the start radius to the first visible step and zeroes every end
            // radius; the second pass then gives the end radius to the last visible step.
            // Reversing the passes would let the first pass wipe the end radius just set.
            bool isFirstVisibleFound = false;
            int i;
            // Loop from the first to the last item to find the first visible item
            for (i = 0; i < Items.Count; i++)
            {

                object item = Items[i];
                // Try to retrieve the keyedproxy item
                SiCStepMenuItemProxy itemProxy = item as SiCStepMenuItemProxy;

                // A step supplied directly as a SiCStepMenuItem is its own container; any other
                // item is looked up through the generator, which returns null for a container not
                // yet created.
                SiCStepMenuItem menuItem = item as SiCStepMenuItem;
                if (menuItem == null)
                {
                    // if the item is not an instance of SiCStepMenuItem,
                    // try to retrieve a SiCStepMenuItem from the containerGenerator 
                    DependencyObject container = this.ItemContainerGenerator.ContainerFromItem(item);
                    menuItem = container as SiCStepMenuItem;
                }

                if (menuItem != null)
                {
                    // A collapsed or hidden step never takes the start radius, so hiding the first
                    // optional step moves the rounded corner to the next visible one. Example:
                    // steps A (collapsed), B, C with CornerRadius 8 give B a start radius of 8 and
                    // A and C a start radius of 0.
                    if (menuItem.Visibility == System.Windows.Visibility.Visible && !isFirstVisibleFound)
                    {
                        menuItem.SetValue(SiCArrowButtonShape.StartCornerRadiusProperty, this.CornerRadius);
                        isFirstVisibleFound = true;
                    }
                    else
                    {
                        menuItem.SetValue(SiCArrowButtonShape.StartCornerRadiusProperty, 0.0);
                    }

                    // Always set the ending corner to zero for all items
                    menuItem.SetValue(SiCArrowButtonShape.EndCornerRadiusProperty, 0.0);
                }
                else if (itemProxy != null)
                {
                    // A proxy has no Visibility of its own, so the first proxy met before any
                    // visible container is treated as the first visible step.
                    if (!isFirstVisibleFound)
                    {
                        // The radius is stored on the proxy so that
                        // PrepareContainerForItemOverride can copy it onto the container once one
                        // is generated.
                        itemProxy.SetValue(SiCArrowButtonShape.StartCornerRadiusProperty, this.CornerRadius);
                        isFirstVisibleFound = true;
                    }
                    else
                    {
                        itemProxy.SetValue(SiCArrowButtonShape.StartCornerRadiusProperty, 0.0);
                    }

                    // Always set the ending corner radius to zero for all items
                    itemProxy.SetValue(SiCArrowButtonShape.EndCornerRadiusProperty, 0.0);
                }
            }

            // Loop from the end to the start item to find the last visible item
            for (i = Items.Count - 1; i >= 0; i--)
            {
                // With an empty collection neither pass runs and nothing is changed.
                object item = Items[i];
                SiCStepMenuItem menuItem = item as SiCStepMenuItem;
                SiCStepMenuItemProxy itemProxy = item as SiCStepMenuItemProxy;

                if (menuItem == null)
                {
                    // if the item is not an instance of SiCStepMenuItem,
                    // try to retrieve a SiCStepMenuItem from the containerGenerator 
                    menuItem = this.ItemContainerGenerator.ContainerFromIndex(i) as SiCStepMenuItem;
                }

                if (menuItem != null)
                {
                    if (menuItem.Visibility == System.Windows.Visibility.Visible)
                    {
                        menuItem.SetValue(SiCArrowButtonShape.EndCornerRadiusProperty, this.CornerRadius);
                        // Returning stops the pass, so only the last visible step keeps a non-zero
                        // end radius; every earlier step keeps the zero set by the first pass.
                        return;
                    }
                }
                else if (itemProxy != null)
                {
                    // A trailing proxy always receives the end radius, even when a visible
                    // container comes before it in the collection.
                    itemProxy.SetValue(SiCArrowButtonShape.EndCornerRadiusProperty, this.CornerRadius);
                    return;
                }

            }
        }


        /// <summary>
        /// Determines according to the HasOptionalItems and CanOptionalsCollapse property values, if the optionals expander is shown
        /// or not.
        /// </summary>
        internal void UpdateShowOptionalsExpander()
        {
            // CanOptionalsCollapse is nullable; a null value hides the expander exactly like
            // false, because only an explicit true passes the comparison.
            this.ShowOptionalsExpander = this.HasOptionalItems && CanOptionalsCollapse == true;
        }
        #endregion

        #region ConnectorPoint Attached Property

        /// <summary>
        /// Identifies the SiCStepMenu.ConnectorPoint XAML attached property.
        /// This attached property is actually attached to the <see cref="SiCStepMenuItem"/> type.
        /// It is redefined in the <see cref="SiCStepMenu"/> context to represent the <see cref="SiCStepMenuItem"/> fragment.
        /// </summary>        
        public static readonly DependencyProperty ConnectorPointProperty;
        /// <summary>
        /// Gets or sets the SiCStepMenu.ConnectorPoint XAML attached property value on the specified
        /// SiCStepMenuItem.
        /// This attached property is actually attached to the <see cref="SiCStepMenuItem"/> type.
        /// It is redefined in the <see cref="SiCStepMenu"/> context to represent the <see cref="SiCStepMenuItem"/> fragment.
        /// </summary>
        public Point ConnectorPoint
        {
            get
            {
                return (Point)GetValue(ConnectorPointProperty);
            }
            set
            {
                SetValue(ConnectorPointProperty, value);
            }
        }
        #endregion // End of ConnectorPoint

        #region Optionals Properties
        /// <summary>
        /// Identifies the CanOptionalsCollapse dependency property.
        /// </summary>
        public static readonly DependencyProperty CanOptionalsCollapseProperty;

        /// <summary>
        /// Gets or sets a value indicating whether the optional items can be collapsed.
        /// </summary>
        public bool? CanOptionalsCollapse
        {
            get { return (bool?)GetValue(CanOptionalsCollapseProperty); }
            set { SetValue(CanOptionalsCollapseProperty, value); }
        }

        private static void CanOptionalsCollapsePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiCStepMenu stepMenu = sender as SiCStepMenu;
            if (stepMenu != null)
            {
                stepMenu.OnCanOptionalsCollapsePropertyChanged((bool?)args.OldValue, (bool?)args.NewValue);
            }
        }

        private void OnCanOptionalsCollapsePropertyChanged(bool? oldValue, bool? newValue)
        {
            this.UpdateShowOptionalsExpander();
        }

        /// <summary>
        /// The dependency property for the Boolean type called AreOptionalsExpanded. This field is read-only.
        /// </summary>
        public static readonly DependencyProperty AreOptionalsExpandedProperty;

        /// <summary>
        /// Gets or sets, a nullable boolean indicating whether the optionals items are expanded or not.
        /// </summary>
        public bool? AreOptionalsExpanded
        {
            get { return (bool?)GetValue(AreOptionalsExpandedProperty); }
            set { SetValue(AreOptionalsExpandedProperty, value); }
        }

        private static void AreOptionalsExpandedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiCStepMenu stepMenu = sender as SiCStepMenu;
            if (stepMenu != null)
            {
                stepMenu.OnAreOptionalsExpandedPropertyChanged((bool?)args.OldValue, (bool?)args.NewValue);
            }
        }

        private void OnAreOptionalsExpandedPropertyChanged(bool? oldValue, bool? newValue)
        {
            // The method SetAreOptionalsExpanded is equivalent to call SetOptionalExpanded on all child items
            this.SetAreOptionalsExpanded(0, this.Items.Count, newValue);
        }

        private void SetAreOptionalsExpanded(int startIndex, int count, bool? value)
        {
            for (int i = 0; i < count; i++)
            {
                // A null container, which the generator returns for a step not yet realized, is
                // skipped rather than treated as an error.
                SiCStepMenuItem menuItem = ItemContainerGenerator.ContainerFromIndex(startIndex + i) as SiCStepMenuItem;
                if (menuItem != null)
                    menuItem.SetOptionalExpanded(value);
            }
        }

        /// <summary>
        /// The dependency property for the Boolean type called HasOptionalItems. This field is read-only.
        /// </summary>
        private static readonly DependencyPropertyKey HasOptionalItemsPropertyKey;

        /// <summary>
        /// Identifies the SiCStepMenu.HasOptionalItems XAML attached property.        
        /// </summary>        
        public static readonly DependencyProperty HasOptionalItemsProperty;

        /// <summary>
        /// Gets a value indicating whether the collection input contains at least one item which contains optional content.
        /// </summary>
        public bool HasOptionalItems
        {
            // The value is read through the key's property, which is the same identifier as
            // HasOptionalItemsProperty.
            get { return (bool)GetValue(HasOptionalItemsPropertyKey.DependencyProperty); }
            private set { SetValue(HasOptionalItemsPropertyKey, value); }
        }

        /// <summary>
        /// The dependency property for the Boolean type called ShowOptionalsExpander. This field is read-only.
        /// </summary>
        public static readonly DependencyProperty ShowOptionalsExpanderProperty;

        /// <summary>
        /// Gets a value indicating whether the collection input shows or not the expander button.
        /// </summary>
        public bool ShowOptionalsExpander
        {
            get { return (bool)GetValue(ShowOptionalsExpanderProperty); }
            set { SetValue(ShowOptionalsExpanderProperty, value); }
        }

        /// <summary>
        /// Identifies the SiCStepMenu.HasArrowEnd XAML attached property.
        /// This attached property is actually attached to the <see cref="SiCStepMenuItem"/> type.
        /// It is redefined in the <see cref="SiCStepMenu"/> context to represent the <see cref="SiCStepMenuItem"/> fragment.
        /// </summary>                
        public static readonly DependencyProperty HasArrowEndProperty;

        /// <summary>
        /// Gets or sets a boolean which value defines whether the stepmenu will draw a last arrow or not.
        /// </summary>
        public bool HasArrowEnd
        {
            get
            {
                return (bool)GetValue(HasArrowEndProperty);
            }
            set
            {
                SetValue(HasArrowEndProperty, value);
            }
        }

        /// <summary>
        /// Called when the HasArrowEnd dependency property has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void HasArrowEndPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiCStepMenu stepMenu = sender as SiCStepMenu;
            if (stepMenu != null)
            {
                bool hasArrowEnd = (bool)args.NewValue;
            }

        }

        /// <summary>
        /// Identifies the CornerRadius dependency property.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty;
 
        /// <summary>
        /// Gets or sets the corner radius of the starting corner and ending corners of the SiCStepMenu
        /// control.
        /// </summary>
        public double CornerRadius
        {
            get
            {
                return (double)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }


        private static void CornerRadiusPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiCStepMenu stepMenu = sender as SiCStepMenu;
            if (stepMenu != null)
            {
                // A new radius only affects the first and last visible steps, so the whole
                // distribution is redone rather than patching a single step.
                stepMenu.InvalidateItemProperties();
            }

        }
        #endregion


        #region Private Methods

        internal void UpdateHasOptionalItems()
        {
            bool hasOptionalItems = false;
            // The scan stops at the first optional step found; with no items or no realized
            // containers the result is false.
            for (int i = 0; i < this.Items.Count; i++)
            {
                var stepMenuItem = this.ItemContainerGenerator.ContainerFromIndex(i) as SiCStepMenuItem;

                if (stepMenuItem != null)
                {
                    if (stepMenuItem.IsOptional)
                    {
                        hasOptionalItems = true;
                        break;
                    }
                }
            }

            // The expander is refreshed here too, because ShowOptionalsExpander depends on
            // HasOptionalItems and the read-only property has no change callback of its own.
            this.HasOptionalItems = hasOptionalItems;
            this.UpdateShowOptionalsExpander();
        }



        #endregion

		#region CustumStyle

        /// <summary>
        /// These keys forward shared styles so that XAML can reference them through the step menu
        /// type.
        /// </summary>
        public static ComponentResourceKey ControlButtonStyleResourceKey
        {
            get { return SiCResourceKeys.StepMenuControlButtonStyleResourceKey; }
        }

        public static ComponentResourceKey NextButtonStyleResourceKey
        {
            get
            {
                return SiCResourceKeys.StepMenuNextButtonStyleResourceKey;
            }
        }

        public static ComponentResourceKey NextContentButtonStyleResourceKey
        {
            get
            {
                return SiCResourceKeys.StepMenuNextContentButtonStyleResourceKey;
            }
        }

        public static ComponentResourceKey BackButtonStyleResourceKey
        {
            get
            {
                return SiCResourceKeys.StepMenuBackButtonStyleResourceKey;
            }
        }

        public static ComponentResourceKey BackContentButtonStyleResourceKey
        {
            get
            {
                return SiCResourceKeys.StepMenuBackContentButtonStyleResourceKey;
            }
        }

        public static ComponentResourceKey ContentButtonStyleResourceKey
        {
            get
            {
                return SiCResourceKeys.StepMenuContentButtonStyleResourceKey;
            }
        }

        public static ComponentResourceKey ContentOkCancelFrameStyleResourceKey
        {
            get
            {
                return SiCResourceKeys.StepMenuContentOkCancelFrameStyleResourceKey;
            }
        }

        public static ComponentResourceKey ContentOkCancelStyleResourceKey
        {
            get
            {
                return SiCResourceKeys.StepMenuContentOkCancelStyleResourceKey;
            }
        }

        public static ComponentResourceKey ContentDynamicUpBottomStyleResourceKey
        {
            get
            {
                return SiCResourceKeys.ContentDynamicUpBottomStyleResourceKey;
            }
        }

        public static ComponentResourceKey TemplateSelectorResourceKey
        {
            get
            {
                return SiCResourceKeys.StepMenuItemTemplateSelectorResourceKey;
            }
        }

        #endregion

    }
}
