/*
 * Lays a borderless, transparent window over the client area of an owner window and keeps it
 * there. The constructor resolves the owner, caches the owner's effect-layer source id and the
 * ClipToBounds of its first visual child, then points both the owner and this window at one shared
 * id. It hooks the owner's location, size and WindowStyle changes so that RefreshOwnerToMargin and
 * RefreshBounds re-fit the window. The Unloaded handler removes those hooks and restores the
 * cached values. The static constructor creates the shared id and a class-wide CloseWindow
 * command.
 */
using FenraNo.Common.Extensions;
using SiEffects.Behavior;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Basisklasse für modale bzw. nicht-modale Popups mit optimiertem Host.
    /// Wird automatisch rund um das Owner-Fenster ausgerichtet, welches auch per Constructor
    /// gesetzt wird. Kann optional noch manuell gesetzt werden oder wird aber, falls nix
    /// anderes angegeben ist, automatisch im Constructor, via Application.Current.MainWindow gesetzt.
    /// </summary>
    public class SiCModalWindow : SiCWindow
    {
        #region Static Fields

        /// <summary>
        /// One GUID string per AppDomain, created in the static constructor and shared by every
        /// instance. It is written to the owner's EffectLayerSourceID and to this window's
        /// EffectSources, so both carry the same value.
        /// </summary>
        static private string BlurId;

        #endregion Static Fields

        #region Private Fields

        /// <summary>
        /// Owner's EffectLayerSourceID from before the constructor overwrote it. The Unloaded
        /// handler writes it back, and its restore block runs only while this value is non-null.
        /// </summary>
        private object _oldBlurIdCache;

        /// <summary>
        /// ClipToBounds of the owner's first visual child before the constructor forced it to true.
        /// It stays false when that child is not a FrameworkElement.
        /// </summary>
        private bool _oldClipToBoundsCache;

        /// <summary>
        /// Inset from the owner's bounds. RefreshOwnerToMargin derives it from the owner's
        /// WindowStyle, and RefreshBounds subtracts it.
        /// </summary>
        private Thickness _marginToOwner;

        #endregion Private Fields

        #region Public properties

        /// <summary>
        /// Created once in the static constructor and bound at class level. Executing it closes the
        /// window it is raised on, and it can execute only while that window IsLoaded.
        /// </summary>
        public static RoutedCommand CloseWindow { get; private set; }

        #endregion Public properties

        #region HasCloseButton DependencyProperty

        /// <summary>
        /// Bool property registered with a default of true; this class never reads it.
        /// </summary>
        [Browsable(true),
        Category("Evvovik"),
        Description("Gibt zurück oder setzt einen Wert, der festlegt, ob in der Bubble der Close-Button angezeigt werden soll. Der Default ist true")]
        public bool HasCloseButton
        {
            get { return (bool)GetValue(HasCloseButtonProperty); }
            set { SetValue(HasCloseButtonProperty, value); }
        }

        // Using a DependencyProperty as the backing store for HasCloseButton.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HasCloseButtonProperty =
            DependencyProperty.Register("HasCloseButton", typeof(bool), typeof(SiCModalWindow), new FrameworkPropertyMetadata(true));

        #endregion HasCloseButton DependencyProperty

        #region HasHeader DependencyProperty

        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt einen Wert, der festlegt, ob das Fenster bzw. die Bubble einen Header hat. Der Default ist true")]
        public bool HasHeader
        {
            get { return (bool)GetValue(HasHeaderProperty); }
            set { SetValue(HasHeaderProperty, value); }
        }

        /// <summary>
        /// Default true.
        /// </summary>
        public static readonly DependencyProperty HasHeaderProperty =
            DependencyProperty.Register("HasHeader", typeof(bool), typeof(SiCModalWindow), new FrameworkPropertyMetadata(true));

        #endregion HasHeader DependencyProperty

        #region ShowOnlyContent DependencyProperty

        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt einen Wert, der festlegt, ob die Bubble angezeigt werden soll. Der Default ist true")]
        public bool ShowOnlyContent
        {
            get { return (bool)GetValue(ShowOnlyContentProperty); }
            set { SetValue(ShowOnlyContentProperty, value); }
        }

        /// <summary>
        /// Default false, unlike HasHeader and HasCloseButton.
        /// </summary>
        public static readonly DependencyProperty ShowOnlyContentProperty =
            DependencyProperty.Register("ShowOnlyContent", typeof(bool), typeof(SiCModalWindow), new FrameworkPropertyMetadata(false));

        #endregion ShowOnlyContent DependencyProperty

        #region DimOpacity DependencyProperty

        /// <summary>
        /// The default is written as 0.0 because registration requires the default value to match
        /// the registered type double; an int literal would make Register throw.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt die Opacity zum Dimmen Hintergrundes. Der Default ist 0")]
        public double DimOpacity
        {
            get { return (double)GetValue(DimOpacityProperty); }
            set { SetValue(DimOpacityProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DimOpacity.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DimOpacityProperty =
            DependencyProperty.Register("DimOpacity", typeof(double), typeof(SiCModalWindow), new FrameworkPropertyMetadata(0.0));

        #endregion DimOpacity DependencyProperty

        #region ContentWidth DependencyProperty

        /// <summary>
        /// Defaults to NaN, meaning no fixed width. AffectsMeasure makes every change trigger a new
        /// measure pass.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt die Breite des Contents, der angezeigt werden soll.")]
        public double ContentWidth
        {
            get { return (double)GetValue(ContentWidthProperty); }
            set { SetValue(ContentWidthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ContentWidth.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ContentWidthProperty =
            DependencyProperty.Register("ContentWidth", typeof(double), typeof(SiCModalWindow), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure));

        #endregion ContentWidth DependencyProperty

        #region ContentHeight DependencyProperty

        /// <summary>
        /// Same NaN default and AffectsMeasure behaviour as ContentWidth.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt die Höhe des Contents, der angezeigt werden soll.")]
        public double ContentHeight
        {
            get { return (double)GetValue(ContentHeightProperty); }
            set { SetValue(ContentHeightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ContentHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ContentHeightProperty =
            DependencyProperty.Register("ContentHeight", typeof(double), typeof(SiCModalWindow), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure));

        #endregion ContentHeight DependencyProperty

        #region ContentMinWidth DependencyProperty

        /// <summary>
        /// NaN default, and AffectsMeasure makes each change re-measure.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt die minimale Breite des Contents, der angezeigt werden soll.")]
        public double ContentMinWidth
        {
            get { return (double)GetValue(ContentMinWidthProperty); }
            set { SetValue(ContentMinWidthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ContentMinWidth.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ContentMinWidthProperty =
            DependencyProperty.Register("ContentMinWidth", typeof(double), typeof(SiCModalWindow), new FrameworkPropertyMetadata(Double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure));

        #endregion ContentMinWidth DependencyProperty

        #region ContentMinHeight DependencyProperty

        /// <summary>
        /// NaN default, and AffectsMeasure makes each change re-measure.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt die minimale Höhe des Contents, der angezeigt werden soll.")]
        public double ContentMinHeight
        {
            get { return (double)GetValue(ContentMinHeightProperty); }
            set { SetValue(ContentMinHeightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ContentMinHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ContentMinHeightProperty =
            DependencyProperty.Register("ContentMinHeight", typeof(double), typeof(SiCModalWindow), new FrameworkPropertyMetadata(Double.NaN, FrameworkPropertyMetadataOptions.AffectsMeasure));

        #endregion ContentMinHeight DependencyProperty

        #region ContentMargin DependencyProperty

        /// <summary>
        /// Defaults to a uniform 10 on every side; changes trigger a measure pass.
        /// </summary>
        [Category("Evvovik"),
        Browsable(true),
        Description("Gibt zurück oder setzt die Margin des Contents, der angezeigt werden soll.")]
        public Thickness ContentMargin
        {
            get { return (Thickness)GetValue(ContentMarginProperty); }
            set { SetValue(ContentMarginProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ContentMargin.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ContentMarginProperty =
            DependencyProperty.Register("ContentMargin", typeof(Thickness), typeof(SiCModalWindow), new FrameworkPropertyMetadata(new Thickness(10), FrameworkPropertyMetadataOptions.AffectsMeasure));

        #endregion ContentMargin DependencyProperty

        #region HeaderBackground DependencyProperty

        /// <summary>
        /// Defaults to the shared Brushes.Transparent instance.
        /// </summary>
        [Browsable(true),
        Description("Gibt zurück oder setzt den Background des Headers."),
        Category("Evvovik")]
        public Brush HeaderBackground
        {
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }

        // Using a DependencyProperty as the backing store for HeaderBackground.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(SiCModalWindow),
            new FrameworkPropertyMetadata(Brushes.Transparent));
        #endregion HeaderBackground DependencyProperty

        #region Constructors

        /// <summary>
        /// Passing null makes the other constructor fall back to Application.Current.MainWindow.
        /// Only instances built through this constructor subscribe the visibility handler below.
        /// </summary>
        public SiCModalWindow() : this(null)
        {
            IsVisibleChanged += (s, e) =>
            {
                // While this window is visible, the window service hides its child windows, and it
                // unhides them once this window is hidden again.
                if (IsVisible)
                {
                    SiCWindowService.HideAllChildWindows(this);
                }
                else
                {
                    SiCWindowService.UnhideAllChildWindows(this);
                }
            };
        }

        /// <summary>
        /// Construcotr für eine <see cref="SiCModalWindow"/> Instanz für einen gegebenen
        /// Owner.
        /// </summary>
        /// <param name="owner"></param>
        public SiCModalWindow(Window owner)
        {
            // Without an explicit owner the main window is used. If that is also null, the else
            // branch below throws ArgumentNullException.
            if (owner == null)
            {
                owner = Application.Current.MainWindow;
            }

            if (owner != null)
            {
                // Set for the window's loaded lifetime; the Unloaded handler resets it to false.
                SetValue(SiCWindowService.SuppressesLockProperty, true);

                // Must be read before the owner's value is replaced with BlurId further down,
                // otherwise the original could not be restored.
                _oldBlurIdCache = owner.GetValue(SiCEffectLayerManager.EffectLayerSourceIDProperty);

                // This window receives the same id that the owner receives below, which links the
                // two through the effect-layer properties.
                SetValue(SiCManagedEffectLayerPresenter.EffectSourcesProperty, BlurId);

                // auf dem visuellen Tree des Owners muss man das ClipToBounds
                // auf TRUE setzen, da es sonst imageUsedAsBrushGenerator.TransformToVisual()
                // eine Exception beim BlurBehavior wirft.
                FrameworkElement rootOwner = VisualTreeHelper.GetChild(owner, 0) as FrameworkElement;
                // The owner's root is changed and its old value cached only when it is a
                // FrameworkElement.
                if (rootOwner != null)
                {
                    _oldClipToBoundsCache = rootOwner.ClipToBounds;
                    rootOwner.ClipToBounds = true;
                }

                // WPF refuses an Owner that has never been shown, so the owner must already have
                // been displayed. The following lines go through Owner rather than the local
                // variable.
                Owner = owner;

                // Each of these three subscriptions is matched by a removal in
                // SiCModalWindow_Unloaded.
                Owner.LocationChanged += new EventHandler(Owner_LocationChanged);
                Owner.SizeChanged += new SizeChangedEventHandler(Owner_SizeChanged);
                // Window has no change event for WindowStyle, so a property descriptor is used. It
                // holds the handler until RemoveValueChanged is called.
                DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(Window.WindowStyleProperty, typeof(Window));
                dpd.AddValueChanged(Owner, Owner_WindowStyleChanged);
                Owner.SetValue(SiCEffectLayerManager.EffectLayerSourceIDProperty, BlurId);

                // WindowStyle.None must be set before AllowsTransparency, because WPF rejects a
                // transparent window that has window chrome.
                WindowStyle = WindowStyle.None;
                AllowsTransparency = true;
                // Manual placement makes WPF use the Left and Top values that RefreshBounds
                // assigns.
                WindowStartupLocation = WindowStartupLocation.Manual;
                ResizeMode = System.Windows.ResizeMode.NoResize;
                WindowState = System.Windows.WindowState.Normal;
                ShowInTaskbar = false;

                // Only the Unloaded event undoes the owner changes made above.
                Unloaded += new RoutedEventHandler(SiCModalWindow_Unloaded);

                // RefreshBounds reads _marginToOwner, so the margin must be computed first.
                RefreshOwnerToMargin();
                RefreshBounds();
            }
            else
            {
                throw new ArgumentNullException("owner");
            }
        }

        #endregion Constructors

        #region RefreshBounds()

        /// <summary>
        /// Fits the window inside the owner's bounds minus _marginToOwner. For example, owner
        /// bounds X=100, Y=50, W=800, H=600 with margin (7,30,7,7) give Width 786, Height 563, Left
        /// 107 and Top 80.
        /// </summary>
        private void RefreshBounds()
        {
            Rect ownerBounds = Owner.GetBounds();

            double width = ownerBounds.Width - _marginToOwner.Left - _marginToOwner.Right;
            // A margin wider than the owner would give a negative size, which Width rejects, so
            // the width is clamped to 0.
            if (width < 0.0)
            {
                width = 0.0;
            }
            double height = ownerBounds.Height - _marginToOwner.Top - _marginToOwner.Bottom;
            // The height is clamped to 0 for the same reason as the width.
            if (height < 0.0)
            {
                height = 0.0;
            }
            Width = width;
            Height = height;
            Left = ownerBounds.X + _marginToOwner.Left;
            Top = ownerBounds.Y + _marginToOwner.Top;
        }

        #endregion RefreshBounds()

        #region RefreshOwnerToMargin()

        /// <summary>
        /// Chooses the inset from the owner's WindowStyle. The three bordered styles get
        /// (7,30,7,7), while None and any other value get zero.
        /// </summary>
        private void RefreshOwnerToMargin()
        {
            // Without an owner the previous margin is kept.
            if (Owner != null)
            {
                switch (Owner.WindowStyle)
                {
                    case WindowStyle.None:
                        _marginToOwner = new Thickness(0, 0, 0, 0);
                        break;

                    case WindowStyle.SingleBorderWindow:
                        _marginToOwner = new Thickness(7, 30, 7, 7);
                        break;

                    case WindowStyle.ThreeDBorderWindow:
                        _marginToOwner = new Thickness(7, 30, 7, 7);
                        break;

                    case WindowStyle.ToolWindow:
                        _marginToOwner = new Thickness(7, 30, 7, 7);
                        break;

                    default:
                        _marginToOwner = new Thickness(0, 0, 0, 0);
                        break;
                }
            }
        }

        #endregion RefreshOwnerToMargin()

        /// <summary>
        /// Class handler, so sender is the window the command reached. A sender of any other type
        /// is ignored.
        /// </summary>
        private static void OnCloseWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            SiCModalWindow modalWindow = sender as SiCModalWindow;

            if (modalWindow != null)
            {
                modalWindow.Close();
            }
        }

        /// <summary>
        /// The command is disabled before the window loads and again after it unloads.
        /// </summary>
        private static void OnCanCloseWindowCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;

            SiCModalWindow modalWindow = sender as SiCModalWindow;
            if (modalWindow != null)
            {
                canExecute = modalWindow.IsLoaded;
            }

            e.CanExecute = canExecute;
        }

        /// <summary>
        /// Reverses the constructor. The lock flag is reset unconditionally, but unhooking and
        /// restoring happen only when Owner is set and a cached id exists.
        /// </summary>
        private void SiCModalWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            SetValue(SiCWindowService.SuppressesLockProperty, false);

            if ((Owner != null) && (_oldBlurIdCache != null))
            {
                Owner.LocationChanged -= new EventHandler(Owner_LocationChanged);
                Owner.SizeChanged -= new SizeChangedEventHandler(Owner_SizeChanged);
                DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(Window.WindowStyleProperty, typeof(Window));
                dpd.RemoveValueChanged(Owner, Owner_WindowStyleChanged);
                Owner.SetValue(SiCEffectLayerManager.EffectLayerSourceIDProperty, _oldBlurIdCache);

                // Looks up the same first visual child that the constructor modified.
                FrameworkElement rootOwner = VisualTreeHelper.GetChild(Owner, 0) as FrameworkElement;
                if (rootOwner != null)
                {
                    rootOwner.ClipToBounds = _oldClipToBoundsCache;
                }
            }
        }

        /// <summary>
        /// A style change alters the margin, so the margin is recomputed before the bounds, in that
        /// order.
        /// </summary>
        private void Owner_WindowStyleChanged(object sender, EventArgs args)
        {
            RefreshOwnerToMargin();
            RefreshBounds();
        }

        /// <summary>
        /// The subscription is on Owner.SizeChanged, so sender is the owner. The cast succeeds only
        /// when the owner is itself a SiCModalWindow, and then that window's own owner is brought
        /// into view.
        /// </summary>
        private void Owner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SiCModalWindow window = sender as SiCModalWindow;
            if (window != null)
            {
                if (window.Owner != null)
                {
                    window.Owner.BringIntoView();
                }
            }

            // Runs in every case.
            RefreshBounds();
        }

        /// <summary>
        /// Keeps the window tracking the owner when the owner moves.
        /// </summary>
        private void Owner_LocationChanged(object sender, EventArgs e)
        {
            RefreshBounds();
        }

        #region Konstruktor

        /// <summary>
        /// Registers SiCModalWindow as its own default style key and gives AllowClosingWithAltF4 a
        /// default of false for this type.
        /// </summary>
        static SiCModalWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCModalWindow), new FrameworkPropertyMetadata(typeof(SiCModalWindow)));
            AllowClosingWithAltF4Property.OverrideMetadata(typeof(SiCModalWindow), new FrameworkPropertyMetadata(false));

            // Runs once, so all instances share this id.
            BlurId = Guid.NewGuid().ToString();

            // Routed commands definieren
            CloseWindow = new RoutedCommand("CloseWindow", typeof(SiCModalWindow));
            // Class binding, so every instance handles CloseWindow without its own
            // CommandBindings.
            CommandManager.RegisterClassCommandBinding(
            typeof(SiCModalWindow), new CommandBinding(
                        CloseWindow, OnCloseWindowCommand,
                        OnCanCloseWindowCommand));
        }

        #endregion Konstruktor
    }
}
