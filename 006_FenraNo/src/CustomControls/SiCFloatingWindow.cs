using NLog;
using FenraNo.Helpers;
using SiEffects;
using SiEffects.Behavior;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using ScrS = System.Windows.Forms.Screen;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// OnApplyTemplate looks both parts up by name; when PART_BlurLayer is absent,
    /// RefreshBackgroundBlurring leaves the window alone.
    /// </summary>
    [TemplatePart(Name = "PART_BlurLayer", Type = typeof(SiCManagedEffectLayerPresenterCrystalBlurEffect))]
    [TemplatePart(Name = "PART_TransparentContent", Type = typeof(Grid))]
    public class SiCFloatingWindow : SiCWindow
    {
        /// <summary>
        /// Chooses how a rectangle is brought inside limiting bounds: Move shifts it and keeps its
        /// size, while Resize trims the edges that stick out and keeps the edges that are already
        /// inside.
        /// </summary>
        private enum SiEValidBoundsStrategy
        {
            Move,
            Resize
        }
        #region [Private fields]
        /// <summary>
        /// Win32 message identifiers, written in decimal, that WndProc reacts to.
        /// </summary>
        private const int WM_CAPTURECHANGED = 533;
        private const int WM_ENTERSIZEMOVE = 561;
        private const int WM_EXITSIZEMOVE = 562;
        private const int WM_MOVING = 534;

        /// <summary>
        /// Filled from the template by GetResizeThumbAndRegisterEvents; ResizeThumb_DragDelta
        /// compares its sender against each field to decide which edges move.
        /// </summary>
        private Thumb _topLeftResizeThumb;
        private Thumb _topResizeThumb;
        private Thumb _topRightResizeThumb;
        private Thumb _leftResizeThumb;
        private Thumb _rightResizeThumb;
        private Thumb _bottomLeftResizeThumb;
        private Thumb _bottomResizeThumb;
        private Thumb _bottomRightResizeThumb;
        /// <summary>
        /// Other floating windows add this grid as a blur source when they come before this window
        /// in the sorted window list.
        /// </summary>
        private Grid _partTransparentContent;
        private SiCManagedEffectLayerPresenterCrystalBlurEffect _partBlurLayer;
        /// <summary>
        /// A System.Timers.Timer, so Elapsed is raised off the UI thread; its interval is
        /// FadedOutDuration in milliseconds.
        /// </summary>
        private Timer _fadedOutTimer;
        /// <summary>
        /// Shared by all floating windows and recomputed by every EndFadeOut call, so it only
        /// reflects the most recent check.
        /// </summary>
        private static bool _isMouseCaptureWithinAnyFloatingWindow;
        /// <summary>
        /// Elements registered through IsDockAreaDropElementFor, shared by all floating windows.
        /// The references are weak, so registration does not keep an element alive; a dead entry is
        /// skipped by TryGetTarget but is not taken out of the list.
        /// </summary>
        private static List<WeakReference<FrameworkElement>> _dockAreaDropElements = new List<WeakReference<FrameworkElement>>();
        /// <summary>
        /// Owner top-left recorded when the window loads and after each owner move while the window
        /// is confined; Owner_LocationChanged subtracts it to find how far the owner moved.
        /// </summary>
        private Point _lastOwnerLocation;
        /// <summary>
        /// Set while the window is dragged and cleared by the next mouse move after the release,
        /// so only the end of a drag can dock the window.
        /// </summary>
        private bool _wasDragged;

        #region [Dependency properties]
        #region [IsMoving attached and readonly]
        /// <summary>
        /// True between WM_ENTERSIZEMOVE and WM_EXITSIZEMOVE, or until capture is lost during the
        /// move. The setter is private because only WndProc changes it.
        /// </summary>
        public bool IsMoving
        {
            get { return GetIsMoving(this); }
            private set { SetIsMoving(this, value); }
        }

        [AttachedPropertyBrowsableForChildren]
        public static bool GetIsMoving(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMovingProperty);
        }

        private static void SetIsMoving(DependencyObject obj, bool value)
        {
            obj.SetValue(_IsMovingPropertyKey, value);
        }

        /// <summary>
        /// Read-only attached property that is inherited down the tree, so elements inside the
        /// window can read it through GetIsMoving; only this class holds the key that sets it.
        /// </summary>
        private static readonly DependencyPropertyKey _IsMovingPropertyKey
            = DependencyProperty.RegisterAttachedReadOnly("IsMoving", typeof(bool), typeof(SiCFloatingWindow),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty IsMovingProperty = _IsMovingPropertyKey.DependencyProperty;
        #endregion

        #region [IsOverOwnerWindow attached and readonly]
        /// <summary>
        /// Holds whether the owner's bounds fully contain this window's bounds. It is true by
        /// default, but after the first update it becomes false for a window without an owner,
        /// because an empty Rect contains nothing.
        /// </summary>
        public static bool GetIsOverOwnerWindow(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsOverOwnerWindowProperty);
        }

        private static void SetIsOverOwnerWindow(DependencyObject obj, bool value)
        {
            obj.SetValue(_IsOverOwnerWindowPropertyKey, value);
        }

        private static readonly DependencyPropertyKey _IsOverOwnerWindowPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("IsOverOwnerWindow", typeof(bool), typeof(SiCFloatingWindow),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty IsOverOwnerWindowProperty = _IsOverOwnerWindowPropertyKey.DependencyProperty;
        #endregion

        #region [CanBeMoved]
        /// <summary>
        /// When false, WndProc overwrites every proposed drag rectangle with the current Bounds, so
        /// dragging leaves the window where it is.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt, ob dieses Fenster verschoben werden kann.")]
        public bool CanBeMoved
        {
            get { return (bool)GetValue(CanBeMovedProperty); }
            set { SetValue(CanBeMovedProperty, value); }
        }

        public static readonly DependencyProperty CanBeMovedProperty
            = DependencyProperty.Register("CanBeMoved", typeof(bool), typeof(SiCFloatingWindow),
                new FrameworkPropertyMetadata(true));
        #endregion

        #region [CanBeMovedOutsideOwnerWindow]
        /// <summary>
        /// When false, the drag rectangle is clamped to the owner in WndProc, Loaded and size
        /// changes push the window back over the owner, and owner moves carry the window along by
        /// the same offset.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt, ob dieses Fenster außerhalb des Hauptfensters verschoben werden darf.")]
        public bool CanBeMovedOutsideOwnerWindow
        {
            get { return (bool)GetValue(CanBeMovedOutsideOwnerWindowProperty); }
            set { SetValue(CanBeMovedOutsideOwnerWindowProperty, value); }
        }

        public static readonly DependencyProperty CanBeMovedOutsideOwnerWindowProperty
            = DependencyProperty.Register("CanBeMovedOutsideOwnerWindow", typeof(bool), typeof(SiCFloatingWindow),
                new FrameworkPropertyMetadata(true));
        #endregion

        #region [PossibleDockAreas]
        /// <summary>
        /// Identifiers separated by commas, semicolons or spaces. They are compared exactly against
        /// the IsDockAreaDropElementFor value of each drop element; for example "Left; Bottom"
        /// matches an element marked "Bottom" but not one marked "bottom".
        /// </summary>
        public string PossibleDockAreas
        {
            get { return (string)GetValue(PossibleDockAreasProperty); }
            set { SetValue(PossibleDockAreasProperty, value); }
        }

        public static readonly DependencyProperty PossibleDockAreasProperty
            = DependencyProperty.Register("PossibleDockAreas", typeof(string), typeof(SiCFloatingWindow),
                new FrameworkPropertyMetadata(null));
        #endregion

        #region [IsDockAreaDropElementFor]
        /// <summary>
        /// The identifier a drop element accepts. A non-blank value registers the element in the
        /// shared static list that every floating window scans.
        /// </summary>
        public static string GetIsDockAreaDropElementFor(DependencyObject obj)
        {
            return (string)obj.GetValue(IsDockAreaDropElementForProperty);
        }

        public static void SetIsDockAreaDropElementFor(DependencyObject obj, string value)
        {
            obj.SetValue(IsDockAreaDropElementForProperty, value);
        }

        /// <summary>
        /// A non-blank value adds a weak reference, and a null or blank value removes the first
        /// live reference to this element. Changing one non-blank identifier to another adds
        /// another entry for the same element. When nothing is found, Remove receives null and the
        /// list stays unchanged.
        /// </summary>
        private static void IsDockAreaDropElementForPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null)
            {
                string identifier = args.NewValue as string;
                if (!string.IsNullOrWhiteSpace(identifier))
                {
                    _dockAreaDropElements.Add(new WeakReference<FrameworkElement>(fe));
                }
                else
                {
                    WeakReference<FrameworkElement> weakReferenceToContent = null;
                    FrameworkElement target;
                    foreach (WeakReference<FrameworkElement> weakReference in _dockAreaDropElements)
                    {
                        if (weakReference.TryGetTarget(out target) && target == fe)
                        {
                            weakReferenceToContent = weakReference;
                            break;
                        }
                    }
                    _dockAreaDropElements.Remove(weakReferenceToContent);
                }
            }
        }

        public static readonly DependencyProperty IsDockAreaDropElementForProperty
            = DependencyProperty.RegisterAttached("IsDockAreaDropElementFor", typeof(string), typeof(SiCFloatingWindow),
                new FrameworkPropertyMetadata(null, IsDockAreaDropElementForPropertyChanged));
        #endregion

        #region [IsDockableFloatingWindowOver attached and readonly]
        /// <summary>
        /// Set on a drop element by UpdateDropElements while a floating window overlaps it and
        /// lists its identifier; the non-dockable variant is set when the window overlaps the
        /// element but does not list it. Neither property is inherited.
        /// </summary>
        public static bool GetIsDockableFloatingWindowOver(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDockableFloatingWindowOverProperty);
        }

        private static void SetIsDockableFloatingWindowOver(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDockableFloatingWindowOverPropertyKey, value);
        }

        private static readonly DependencyPropertyKey IsDockableFloatingWindowOverPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("IsDockableFloatingWindowOver", typeof(bool), typeof(SiCFloatingWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty IsDockableFloatingWindowOverProperty = IsDockableFloatingWindowOverPropertyKey.DependencyProperty;
        #endregion

        #region [IsNonDockableFloatingWindowOver attached and readonly]
        public static bool GetIsNonDockableFloatingWindowOver(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsNonDockableFloatingWindowOverProperty);
        }

        private static void SetIsNonDockableFloatingWindowOver(DependencyObject obj, bool value)
        {
            obj.SetValue(_IsNonDockableFloatingWindowOverPropertyKey, value);
        }

        private static readonly DependencyPropertyKey _IsNonDockableFloatingWindowOverPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("IsNonDockableFloatingWindowOver", typeof(bool), typeof(SiCFloatingWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty IsNonDockableFloatingWindowOverProperty = _IsNonDockableFloatingWindowOverPropertyKey.DependencyProperty;
        #endregion

        #region [Bounds]
        /// <summary>
        /// Window rectangle as computed by GetBounds; every placement, overlap and containment test
        /// in this class uses it.
        /// </summary>
        public Rect Bounds
        {
            get { return SiCFloatingWindow.GetBounds(this); }
        }
        #endregion

        #region [HasBlurredBackground]
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Bestimmt, ob das  Fenster seinen Hintergrund weichzeichnen soll oder nicht.")]
        public bool HasBlurredBackground
        {
            get { return (bool)GetValue(HasBlurredBackgroundProperty); }
            set { SetValue(HasBlurredBackgroundProperty, value); }
        }
        /// <summary>
        /// A requested true becomes false unless the crystal blur effect is enabled, and the
        /// default follows the same flag, so the property is only true when blurring can actually
        /// be rendered.
        /// </summary>
        private static object HasBlurredBackgroundCoerceValue(DependencyObject sender, object baseValue)
        {
            bool value = true;

            if (baseValue != null)
            {
                value = (bool)baseValue && SiCManagedEffectLayerPresenterCrystalBlurEffect.IsCrystalBlurEffectEnabled == true;
            }

            return value;
        }
        public static readonly DependencyProperty HasBlurredBackgroundProperty
            = DependencyProperty.Register("HasBlurredBackground", typeof(bool), typeof(SiCFloatingWindow),
                new FrameworkPropertyMetadata(SiCManagedEffectLayerPresenterCrystalBlurEffect.IsCrystalBlurEffectEnabled == true, null,
                    HasBlurredBackgroundCoerceValue));
        #endregion

        #region [IsFadedOut]
        /// <summary>
        /// StartFadeOut sets this to true and EndFadeOut sets it back to false; while it is true,
        /// the mouse entering the window activates it.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Bestimmt, ob das Fenster nur als Rahmen angezeigt werden soll oder der komplette Inhalt gezeigt wird.")]
        public bool IsFadedOut
        {
            get { return (bool)GetValue(IsFadedOutProperty); }
            set { SetValue(IsFadedOutProperty, value); }
        }

        public static readonly DependencyProperty IsFadedOutProperty
            = DependencyProperty.Register("IsFadedOut", typeof(bool), typeof(SiCFloatingWindow),
                new FrameworkPropertyMetadata(false));
        #endregion

        #region [IsFadeOutEnabled]
        /// <summary>
        /// Checked together with HasBlurredBackground when a region behind the window reports
        /// itself dirty; both must be true for the window to fade.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Bestimmt, ob dieses Fenster bei Änderungen am Hintergrund (siehe Attached DP InfluencesVisibility) ausgeblendet werden soll oder nicht. ")]
        public bool IsFadeOutEnabled
        {
            get { return (bool)GetValue(IsFadeOutEnabledProperty); }
            set { SetValue(IsFadeOutEnabledProperty, value); }
        }

        public static readonly DependencyProperty IsFadeOutEnabledProperty
            = DependencyProperty.Register("IsFadeOutEnabled", typeof(bool), typeof(SiCFloatingWindow),
                new FrameworkPropertyMetadata(true));
        #endregion

        #region [InfluencesVisibility]
        /// <summary>
        /// Attached to elements that implement SiIObservableRegion. While true, the element's Dirty
        /// rectangle is checked against every floating window, and the windows it overlaps fade
        /// out.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(SiIObservableRegion))]
        public static bool GetInfluencesVisibility(DependencyObject obj)
        {
            return (bool)obj.GetValue(InfluencesVisibilityProperty);
        }

        public static void SetInfluencesVisibility(DependencyObject obj, bool value)
        {
            obj.SetValue(InfluencesVisibilityProperty, value);
        }
        /// <summary>
        /// Subscribes on true and unsubscribes only when the old value was true, so the same
        /// handler is not removed without having been added. The handlers are static, so no
        /// floating window instance is kept alive by the subscription. Unloading the element also
        /// unsubscribes it.
        /// </summary>
        private static void InfluencesVisibilityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SiIObservableRegion observableRegion = sender as SiIObservableRegion;
            bool value = (bool)args.NewValue;

            if (observableRegion != null && args.NewValue != null && sender is FrameworkElement)
            {
                if (value == true)
                {
                    observableRegion.Dirty += OnElementInfluencingFloatingWindowVisibilityDirty;
                    (sender as FrameworkElement).Unloaded += OnUnLoadFrameworkElementInfluencingFloatingWindowVisibility;
                }
                else if ((bool)(args.OldValue))
                {
                    observableRegion.Dirty -= OnElementInfluencingFloatingWindowVisibilityDirty;
                    (sender as FrameworkElement).Unloaded -= OnUnLoadFrameworkElementInfluencingFloatingWindowVisibility;
                }
            }
        }

        public static readonly DependencyProperty InfluencesVisibilityProperty
                = DependencyProperty.RegisterAttached("InfluencesVisibility", typeof(bool), typeof(SiCFloatingWindow),
                    new FrameworkPropertyMetadata(false, InfluencesVisibilityPropertyChanged));
        #endregion

        #region [FadedOutDuration]

        /// <summary>
        /// Read once when the window is constructed and again on each StartFadeOut, so a changed
        /// value applies from the next fade-out onwards.
        /// </summary>
        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Dauer in ms, für die das Fenster ausgeblendet werden soll, wenn an einem sich Überschneidenden SiIObservableRegion das Dirty-Event ausgelöst wird. ")]
        public double FadedOutDuration
        {
            get { return (double)GetValue(FadedOutDurationProperty); }
            set { SetValue(FadedOutDurationProperty, value); }
        }

        public static readonly DependencyProperty FadedOutDurationProperty
                = DependencyProperty.Register("FadedOutDuration", typeof(double), typeof(SiCFloatingWindow),
                    new FrameworkPropertyMetadata(250.0d));
        #endregion

        #region [IsAutoHidingEnabled]

        [Browsable(true)]
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt, ob für dieses Fenster das automatische Ausblenden aktiviert ist (z.B. wenn die Glasscheibe sichtbar wird).")]
        public bool IsAutoHidingEnabled
        {
            get { return (bool)GetValue(IsAutoHidingEnabledProperty); }
            set { SetValue(IsAutoHidingEnabledProperty, value); }
        }

        public static readonly DependencyProperty IsAutoHidingEnabledProperty
                = DependencyProperty.Register("IsAutoHidingEnabled", typeof(bool), typeof(SiCFloatingWindow),
                    new FrameworkPropertyMetadata(false));
        #endregion
        #endregion
        #endregion
        #region [Constructor]
        /// <summary>
        /// Makes the theme style keyed on this type apply, and turns Alt+F4 closing off by default
        /// for floating windows.
        /// </summary>
        static SiCFloatingWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCFloatingWindow), new FrameworkPropertyMetadata(typeof(SiCFloatingWindow)));
            AllowClosingWithAltF4Property.OverrideMetadata(typeof(SiCFloatingWindow), new FrameworkPropertyMetadata(false));
        }
        /// <summary>
        /// The lifetime handlers drive placement, flag updates and blurring. The timer starts with
        /// the current duration, which StartFadeOut reads again every time.
        /// </summary>
        public SiCFloatingWindow()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            SizeChanged += OnSizeChanged;
            Activated += OnActivated;

            _fadedOutTimer = new Timer(FadedOutDuration);
            _fadedOutTimer.Elapsed += OnFadedOutTimerElapsed;
        }
        #endregion
        #region [Private static methods]
        /// <summary>
        /// Returns Rect.Empty for null, which makes the later Contains and IntersectsWith tests
        /// false. In Normal state, the WPF position and actual size are used; in any other state,
        /// the rectangle comes from SiCWin32Helper.
        /// </summary>
        private static Rect GetBounds(Window window)
        {
            if (window == null)
            {
                return Rect.Empty;
            }

            Rect result;

            // Get the correct bounds if the window is maximized or minimized:

            if (window.WindowState == WindowState.Normal)
            {
                result = new Rect(window.Left, window.Top,
                          window.ActualWidth, window.ActualHeight);
            }
            else
            {
                result = SiCWin32Helper.GetWindowRect(window);
            }

            return result;
        }
        /// <summary>
        /// Unsubscribes from both events when the element unloads, ending its influence on floating
        /// windows.
        /// </summary>
        private static void OnUnLoadFrameworkElementInfluencingFloatingWindowVisibility(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement && sender is SiIObservableRegion)
            {
                (sender as FrameworkElement).Unloaded -= OnUnLoadFrameworkElementInfluencingFloatingWindowVisibility;
                (sender as SiIObservableRegion).Dirty -= OnElementInfluencingFloatingWindowVisibilityDirty;
            }
        }
        /// <summary>
        /// e.Data is the dirty rectangle. Every open application window is checked; for example, a
        /// dirty rect (0,0,200,100) overlaps a floating window at (150,50,300,200), so that window
        /// fades for FadedOutDuration milliseconds if blurring and fading are both enabled.
        /// </summary>
        private static void OnElementInfluencingFloatingWindowVisibilityDirty(object sender, SiCEventArgs<Rect> e)
        {
            List<SiCFloatingWindow> intersectingFloatingWindows = FindFloatingWindowsIntersectingWithRect(e.Data, Application.Current.Windows.Cast<Window>());

            foreach (SiCFloatingWindow floatingWindow in intersectingFloatingWindows)
            {
                if (floatingWindow.HasBlurredBackground && floatingWindow.IsFadeOutEnabled)
                {
                    floatingWindow.StartFadeOut();
                }
            }
        }
        /// <summary>
        /// Shifts the rectangle without changing its size, and does nothing when the bounds are
        /// empty, for example when there is no owner. With bounds (0,0,1920,1080) and rect
        /// (1800,100,300,200), Right is 2100, so X becomes 1620. When the rect is wider than the
        /// bounds, the left check wins and the rect still sticks out on the right.
        /// </summary>
        private static void MoveRectIntoValidBounds(ref Rect rect, Rect validBounds)
        {
            if (!validBounds.IsEmpty)
            {
                if (rect.Left < validBounds.Left)
                {
                    rect.X = validBounds.Left;
                }
                else if (rect.Right > validBounds.Right)
                {
                    rect.X = validBounds.Right - rect.Width;
                }

                if (rect.Top < validBounds.Top)
                {
                    rect.Y = validBounds.Top;
                }
                else if (rect.Bottom > validBounds.Bottom)
                {
                    rect.Y = validBounds.Bottom - rect.Height;
                }
            }
        }
        /// <summary>
        /// Trims each side that lies outside the bounds and keeps the opposite edge in place. With
        /// bounds (0,0,1920,1080) and rect (1800,100,300,200), delta = 1920 - 1800 = 120, so the
        /// width becomes 120. A side whose delta is zero or negative, meaning the rect lies wholly
        /// beyond it, is left untouched.
        /// </summary>
        private void ResizeRectIntoValidBounds(ref Rect rect, Rect validBounds)
        {
            if (!validBounds.IsEmpty)
            {
                double delta;

                //  Left
                if (rect.Left < validBounds.Left)
                {
                    //  left of rect is out of bounds
                    delta = rect.Right - validBounds.Left;
                    if (delta > 0)
                    {
                        rect.X = validBounds.Left;
                        rect.Width = delta;
                    }
                }

                //  RIGHT
                if (rect.Right > validBounds.Right)
                {
                    //  right of rect is out of bounds
                    delta = validBounds.Right - rect.Left;
                    if (delta > 0)
                    {
                        rect.Width = delta;
                    }
                }

                //  TOP
                if (rect.Top < validBounds.Top)
                {
                    //  top of rect is out of bounds
                    delta = rect.Bottom - validBounds.Top;
                    if (delta > 0)
                    {
                        rect.Y = validBounds.Top;
                        rect.Height = delta;
                    }
                }

                //  BOTTOM
                if (rect.Bottom > validBounds.Bottom)
                {
                    //  bottom of rect is out of bounds
                    delta = validBounds.Bottom - rect.Top;
                    if (delta > 0)
                    {
                        rect.Height = delta;
                    }
                }
            }
        }
        #endregion
        #region [Private methods]
        /// <summary>
        /// Elapsed is raised on a pool thread, and dependency properties may only be changed on the
        /// window's dispatcher thread, so the work is queued there.
        /// </summary>
        private void OnFadedOutTimerElapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() => { EndFadeOut(); }));
        }
        /// <summary>
        /// If any floating window still has mouse capture within it, the fade is started again, so
        /// the window stays faded while, for example, a button is held in a floating window. Only
        /// then, or when none has capture, is IsFadedOut cleared. The search stops at the first
        /// capturing window.
        /// </summary>
        private void EndFadeOut()
        {
            if (this.IsFadedOut)
            {
                _isMouseCaptureWithinAnyFloatingWindow = false;

                foreach (Window window in Application.Current.Windows)
                {
                    if (window is SiCFloatingWindow && window.IsMouseCaptureWithin)
                    {
                        _isMouseCaptureWithinAnyFloatingWindow = window.IsMouseCaptureWithin;
                        break;
                    }
                }

                if (_isMouseCaptureWithinAnyFloatingWindow)
                {
                    StartFadeOut();
                }
                else
                {
                    this.SetCurrentValue(IsFadedOutProperty, false);
                }
            }
        }

        /// <summary>
        /// Restarts the countdown, so repeated dirty events keep pushing the end of the fade out.
        /// SetCurrentValue changes the effective value while leaving any binding on IsFadedOut in
        /// place.
        /// </summary>
        private void StartFadeOut()
        {
            if (_fadedOutTimer.Enabled)
            {
                _fadedOutTimer.Stop();
            }

            _fadedOutTimer.Interval = FadedOutDuration;
            this.SetCurrentValue(IsFadedOutProperty, true);
            _fadedOutTimer.Start();
        }
        /// <summary>
        /// Activating a faded window raises Activated, and OnActivated then refreshes the blurring.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (this.IsFadedOut)
            {
                this.Activate();
            }
        }
        /// <summary>
        /// The screen constraint is applied first and the owner constraint after it, so the owner
        /// wins when the two conflict. The owner's position is then stored as the baseline that
        /// Owner_LocationChanged compares against.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            EnsureCompletelyOnOneScreen(SiEValidBoundsStrategy.Move);
            if (CanBeMovedOutsideOwnerWindow == false)
            {
                EnsureOverOwnerWindow(SiEValidBoundsStrategy.Move);
            }
            UpdateIsOverOwnerWindow();

            if (this.Owner != null)
            {
                this.Owner.LocationChanged += Owner_LocationChanged;
                this.Owner.SizeChanged += Owner_SizeChanged;

                _lastOwnerLocation = GetOwnerBounds().TopLeft;
            }
        }
        /// <summary>
        /// Detaches everything the window attached to, then lets the remaining floating windows
        /// rebuild their blur sources.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (this.Owner != null)
            {
                this.Owner.LocationChanged -= Owner_LocationChanged;
                this.Owner.SizeChanged -= Owner_SizeChanged;
            }
            _fadedOutTimer.Elapsed -= OnFadedOutTimerElapsed;

            RefreshAllBackgroundBlurring();
        }
        /// <summary>
        /// An owner resize can leave a confined window sticking out, so it is moved back over the
        /// owner, never shrunk, and the flags are refreshed.
        /// </summary>
        private void Owner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (CanBeMovedOutsideOwnerWindow == false)
            {
                EnsureOverOwnerWindow(SiEValidBoundsStrategy.Move);
            }
            UpdateIsOverOwnerWindow();
            UpdateDropElements();
        }

        /// <summary>
        /// Keeps a confined window at the same offset from its owner. If the owner moves from
        /// (100,100) to (130,90), the delta is (30,-10), so Left grows by 30 and Top shrinks by 10.
        /// Each change raises this window's own LocationChanged.
        /// </summary>
        private void Owner_LocationChanged(object sender, EventArgs e)
        {
            if (CanBeMovedOutsideOwnerWindow == false)
            {
                Point actOwnerLocation = GetOwnerBounds().TopLeft;
                Vector delta = actOwnerLocation - _lastOwnerLocation;
                if (delta.LengthSquared > 0)
                {
                    if (delta.X != 0)
                    {
                        Left += delta.X;
                    }
                    if (delta.Y != 0)
                    {
                        Top += delta.Y;
                    }
                }
                _lastOwnerLocation = actOwnerLocation;
            }
            UpdateIsOverOwnerWindow();
            UpdateDropElements();
        }
        /// <summary>
        /// A change from size (0,0) is the first layout, so the window is moved whole instead of
        /// trimmed; later size changes trim the overhanging edges. Here the screen check runs last,
        /// so it wins over the owner check, which is the opposite of OnLoaded.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            SiEValidBoundsStrategy strategy = SiEValidBoundsStrategy.Resize;
            if (e.PreviousSize.Equals(new Size(0, 0)))
            {
                strategy = SiEValidBoundsStrategy.Move;
            }
            if (CanBeMovedOutsideOwnerWindow == false)
            {
                EnsureOverOwnerWindow(strategy);
            }
            EnsureCompletelyOnOneScreen(strategy);
            UpdateIsOverOwnerWindow();
            UpdateDropElements();
        }
        /// <summary>
        /// Activation changes the stacking order, and the stacking order decides which windows feed
        /// each blur layer.
        /// </summary>
        private void OnActivated(object sender, EventArgs e)
        {
            if (HasBlurredBackground)
            {
                RefreshAllBackgroundBlurring();
            }
        }
        /// <summary>
        /// Hooked into the window procedure. It never sets handled and always returns zero, so
        /// default processing still runs; for WM_MOVING, the rectangle written back to lParam is
        /// where Windows then places the window.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
                               IntPtr lParam, ref bool handled)
        {
            if (msg == WM_ENTERSIZEMOVE)
            {
                IsMoving = true;
            }
            else if (msg == WM_EXITSIZEMOVE)
            {
                // At the end of a move or size loop, the window is pushed fully onto one monitor
                // before IsMoving is cleared.
                EnsureCompletelyOnOneScreen(SiEValidBoundsStrategy.Move);
                IsMoving = false;
            }
            else if (IsMoving && msg == WM_CAPTURECHANGED)
            {
                IsMoving = false;
            }
            else if (msg == WM_MOVING)
            {
                // Consumed by OnMouseMove, which allows docking only after a drag.
                _wasDragged = true;
                if (!CanBeMoved || !CanBeMovedOutsideOwnerWindow)
                {
                    var rect = (SiCWin32Helper.Types.RECT)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(SiCWin32Helper.Types.RECT));
                    Rect targetRect = rect.ToSystemWindowsRect();

                    if (!CanBeMoved)
                    {
                        // Replacing the proposed rectangle with the current bounds cancels the
                        // drag step.
                        targetRect = Bounds;
                    }
                    else if (!CanBeMovedOutsideOwnerWindow)
                    {
                        Rect validBounds = GetOwnerBounds();
                        MoveRectIntoValidBounds(ref targetRect, validBounds);
                    }

                    // The adjusted rectangle is converted back and written over the structure that
                    // lParam points to.
                    SiCWin32Helper.Types.RECT targetRectStruct = SiCWin32Helper.Types.RECT.FromSystemWindowsRect(targetRect);

                    System.Runtime.InteropServices.Marshal.StructureToPtr(targetRectStruct, lParam, false);
                }
            }

            return IntPtr.Zero;
        }
        /// <summary>
        /// Returns Rect.Empty when there is no owner; Move and Resize treat empty bounds as no
        /// limit.
        /// </summary>
        private Rect GetOwnerBounds()
        {
            Rect result = Rect.Empty;

            Window owner = this.Owner;

            if (owner != null)
            {
                result = GetBounds(owner);
            }

            return result;
        }
        /// <summary>
        /// Requires full containment, so a window that only partly overlaps its owner gets false.
        /// </summary>
        private void UpdateIsOverOwnerWindow()
        {
            Rect owner = GetOwnerBounds();
            SetIsOverOwnerWindow(this, owner.Contains(Bounds));
        }
        /// <summary>
        /// The flag is refreshed first so that the decision uses the current bounds. Without an
        /// owner, the flag is false but the move uses an empty rect, so nothing changes.
        /// </summary>
        private void EnsureOverOwnerWindow(SiEValidBoundsStrategy strategy)
        {
            UpdateIsOverOwnerWindow();
            bool isOverOwner = GetIsOverOwnerWindow(this);
            if (!isOverOwner)
            {
                MoveOverOwnerWindow(strategy);
            }
        }
        private void MoveOverOwnerWindow(SiEValidBoundsStrategy strategy)
        {
            Rect owner = GetOwnerBounds();
            MoveWithinScreenRect(owner, strategy);
        }
        private void EnsureCompletelyOnOneScreen(SiEValidBoundsStrategy strategy)
        {
            if (!IsCompletelyOnOneScreen())
            {
                MoveCompletelyOnOneScreen(strategy);
            }
        }
        /// <summary>
        /// A window spanning two monitors returns false even if the monitors together cover it,
        /// because it must fit inside a single screen's bounds.
        /// </summary>
        private bool IsCompletelyOnOneScreen()
        {
            foreach (var screen in ScrS.AllScreens)
            {
                Rect screenRect = ConvertToRect(screen.Bounds);
                if (screenRect.Contains(Bounds))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Target screen: the only one if there is one, the only intersecting one, the one with the
        /// largest overlap, or the one with the nearest centre when nothing overlaps. For example,
        /// a window with 300 pixels of its width on one monitor and 100 on the next goes to the
        /// first. Screen stays null only when no overlap has a positive area, and then nothing
        /// moves.
        /// </summary>
        private void MoveCompletelyOnOneScreen(SiEValidBoundsStrategy strategy)
        {
            ScrS screen;

            if (ScrS.AllScreens.Count() == 1)
            {
                screen = ScrS.AllScreens.First();
            }
            else
            {
                var intersectingScreens = FindIntersectingScreens(ScrS.AllScreens);
                int intersectCount = intersectingScreens.Count();

                if (intersectCount == 0)
                {
                    screen = FindClosestScreen(ScrS.AllScreens);
                }
                else if (intersectCount == 1)
                {
                    screen = intersectingScreens.First();
                }
                else
                {
                    screen = FindScreenWithMaxIntersection(intersectingScreens);
                }
            }

            if (screen != null)
            {
                Rect screenRect = ConvertToRect(screen.Bounds);
                MoveWithinScreenRect(screenRect, strategy);
            }
        }
        /// <summary>
        /// Serves both screen and owner limits. Only properties whose value differs are written, so
        /// unchanged ones raise no change events; a new Width or Height raises SizeChanged, which
        /// runs OnSizeChanged again.
        /// </summary>
        private void MoveWithinScreenRect(Rect targetRect, SiEValidBoundsStrategy strategy = SiEValidBoundsStrategy.Move)
        {
            Rect actualRect = Bounds;
            Rect newRect = actualRect;

            if (strategy == SiEValidBoundsStrategy.Move)
            {
                MoveRectIntoValidBounds(ref newRect, targetRect);
            }
            else if (strategy == SiEValidBoundsStrategy.Resize)
            {
                ResizeRectIntoValidBounds(ref newRect, targetRect);
            }

            if (newRect.Left != actualRect.Left)
            {
                Left = newRect.Left;
            }
            if (newRect.Top != actualRect.Top)
            {
                Top = newRect.Top;
            }
            if (newRect.Width != actualRect.Width)
            {
                Width = newRect.Width;
            }
            if (newRect.Height != actualRect.Height)
            {
                Height = newRect.Height;
            }
        }

        /// <summary>
        /// WPF IntersectsWith counts rectangles that only touch at an edge, so such a screen is
        /// included with an overlap area of zero.
        /// </summary>
        private IEnumerable<ScrS> FindIntersectingScreens(IEnumerable<ScrS> screens)
        {
            List<System.Windows.Forms.Screen> result = new List<System.Windows.Forms.Screen>();

            foreach (var screen in screens)
            {
                Rect screenRect = ConvertToRect(screen.Bounds);
                if (screenRect.IntersectsWith(Bounds))
                {
                    result.Add(screen);
                }
            }

            return result;
        }

        /// <summary>
        /// Intersect turns the screen rectangle copy into the overlap. Only a strictly larger area
        /// replaces the current choice, so ties keep the first screen, and if every overlap has
        /// zero area the result is null.
        /// </summary>
        private ScrS FindScreenWithMaxIntersection(IEnumerable<ScrS> screens)
        {
            ScrS result = null;
            double maxArea = 0.0;
            foreach (ScrS screen in screens)
            {
                Rect screenRect = ConvertToRect(screen.Bounds);
                screenRect.Intersect(Bounds);
                double actArea = screenRect.Size.Width * screenRect.Size.Height;
                if (actArea > maxArea)
                {
                    maxArea = actArea;
                    result = screen;
                }
            }

            return result;
        }
        /// <summary>
        /// Compares the straight-line distance between centres. A window centred at (2500,500),
        /// with screens centred at (960,540) and (2880,540), is about 382 from the second screen,
        /// so the second is chosen.
        /// </summary>
        private ScrS FindClosestScreen(IEnumerable<ScrS> screens)
        {
            ScrS result = null;
            double minDistance = Double.MaxValue;
            Point center = GetCenter(Bounds);
            foreach (ScrS screen in screens)
            {
                Point sCenter = GetCenter(ConvertToRect(screen.Bounds));
                Vector diff = center - sCenter;
                double actDistance = diff.Length;
                if (actDistance < minDistance)
                {
                    minDistance = actDistance;
                    result = screen;
                }
            }

            return result;
        }

        static private Point GetCenter(Rect rect)
        {
            return new Point(rect.Left + rect.Width / 2.0, rect.Top + rect.Height / 2.0);
        }
        static private Rect ConvertToRect(System.Drawing.Rectangle rectangle)
        {
            return new Rect(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// The template can be applied again, so the previous thumb is unhooked before the new one
        /// is looked up; if the part is missing, the field ends up null and that edge cannot be
        /// dragged.
        /// </summary>
        private void GetResizeThumbAndRegisterEvents(string templatePart, ref Thumb resizeThumbField)
        {
            if (resizeThumbField != null)
            {
                resizeThumbField.DragDelta -= ResizeThumb_DragDelta;
                resizeThumbField.MouseDoubleClick -= ResizeThumb_MouseDoubleClick;
            }
            resizeThumbField = this.GetTemplateChild(templatePart) as Thumb;
            if (resizeThumbField != null)
            {
                resizeThumbField.DragDelta += ResizeThumb_DragDelta;
                resizeThumbField.MouseDoubleClick += ResizeThumb_MouseDoubleClick;
            }
        }

        /// <summary>
        /// SizeToContent is set to Manual so the explicit sizes stick. Top and left edges negate
        /// the change so that dragging outward grows the window. The growth is clamped to the Min
        /// and Max sizes. For left and top drags, the window is then shifted by the change read
        /// back from ActualWidth or ActualHeight, keeping the opposite edge still. For example, the
        /// left thumb dragged by -20 makes the width go from 300 to 320 and Left decrease by 20.
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (ResizeMode == ResizeMode.NoResize || ResizeMode == ResizeMode.CanMinimize)
            {
                return;
            }
            SizeToContent = SizeToContent.Manual;

            double? dHorizontal = null;
            double? dVertical = null;
            bool changeTop = false;
            bool changeLeft = false;
            if (sender == _topLeftResizeThumb)
            {
                dHorizontal = -e.HorizontalChange;
                dVertical = -e.VerticalChange;
                changeTop = true;
                changeLeft = true;
            }
            else if (sender == _topResizeThumb)
            {
                dVertical = -e.VerticalChange;
                changeTop = true;
            }
            else if (sender == _topRightResizeThumb)
            {
                dHorizontal = e.HorizontalChange;
                dVertical = -e.VerticalChange;
                changeTop = true;
            }
            else if (sender == _leftResizeThumb)
            {
                dHorizontal = -e.HorizontalChange;
                changeLeft = true;
            }
            else if (sender == _rightResizeThumb)
            {
                dHorizontal = e.HorizontalChange;
            }
            else if (sender == _bottomLeftResizeThumb)
            {
                dHorizontal = -e.HorizontalChange;
                dVertical = e.VerticalChange;
                changeLeft = true;
            }
            else if (sender == _bottomResizeThumb)
            {
                dVertical = e.VerticalChange;
            }
            else if (sender == _bottomRightResizeThumb)
            {
                dHorizontal = e.HorizontalChange;
                dVertical = e.VerticalChange;
            }

            if (dHorizontal != null)
            {

                if (ActualWidth + dHorizontal < MinWidth)
                {
                    dHorizontal = (MinWidth - ActualWidth);
                }
                else if (ActualWidth + dHorizontal > MaxWidth)
                {
                    dHorizontal = (MaxWidth - ActualWidth);
                }
                double oldWidth = ActualWidth;
                Width = (ActualWidth + dHorizontal.Value);
                var widthDiff = ActualWidth - oldWidth;
                if (changeLeft)
                {
                    Left -= widthDiff;
                }
            }

            if (dVertical != null)
            {
                if (ActualHeight + dVertical < MinHeight)
                {
                    dVertical = (MinHeight - ActualHeight);
                }
                else if (ActualHeight + dVertical > MaxHeight)
                {
                    dVertical = (MaxHeight - ActualHeight);
                }
                double oldHeight = ActualHeight;
                Height = (ActualHeight + dVertical.Value);

                var heightDiff = ActualHeight - oldHeight;
                if (changeTop)
                {
                    Top -= heightDiff;
                }
            }
        }

        /// <summary>
        /// Double-clicking any resize thumb hands sizing back to the content, undoing the Manual
        /// mode set by dragging.
        /// </summary>
        private void ResizeThumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ResizeMode == ResizeMode.NoResize || ResizeMode == ResizeMode.CanMinimize)
            {
                return;
            }

            SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>
        /// A lazy iterator that never returns null; the overlap test runs while the caller
        /// enumerates, so it sees the current bounds.
        /// </summary>
        private IEnumerable<FrameworkElement> GetDropElementsUnderThisWindow()
        {
            foreach (WeakReference<FrameworkElement> weakReferenceToContent in _dockAreaDropElements)
            {
                FrameworkElement content;
                if (weakReferenceToContent.TryGetTarget(out content))
                {
                    if (IsElementUnderThisWindow(content))
                    {
                        yield return content;
                    }
                }
            }
        }

        /// <summary>
        /// Empty or blank PossibleDockAreas never match. Otherwise the element's identifier must
        /// appear exactly, with case, among the split entries.
        /// </summary>
        private bool IsMatchingDropElement(FrameworkElement dropElement)
        {
            bool isMatchingDropElement = false;

            IEnumerable<string> possibleDockAreas = GetPossibleDockAreas();
            if (possibleDockAreas != null && possibleDockAreas.Any())
            {
                var isDockAreaForThis = GetIsDockAreaDropElementFor(dropElement);
                if (possibleDockAreas.Contains(isDockAreaForThis))
                {
                    isMatchingDropElement = true;
                }
            }

            return isMatchingDropElement;
        }

        /// <summary>
        /// For each live registered element, an overlapping element gets exactly one of the two
        /// flags set to true, and an element that is not overlapped gets both set to false. Every
        /// floating window writes these flags on the same shared elements.
        /// </summary>
        private void UpdateDropElements()
        {
            foreach (WeakReference<FrameworkElement> weakReferenceToContent in _dockAreaDropElements)
            {
                FrameworkElement content;
                if (weakReferenceToContent.TryGetTarget(out content))
                {
                    if (IsElementUnderThisWindow(content))
                    {
                        bool isMatchingDropElement = IsMatchingDropElement(content);

                        SetIsDockableFloatingWindowOver(content, isMatchingDropElement);
                        SetIsNonDockableFloatingWindowOver(content, !isMatchingDropElement);
                    }
                    else
                    {
                        SetIsDockableFloatingWindowOver(content, false);
                        SetIsNonDockableFloatingWindowOver(content, false);
                    }
                }
            }
        }

        /// <summary>
        /// An element without a presentation source is not shown and cannot be mapped to the
        /// screen, so it counts as not under the window.
        /// </summary>
        private bool IsElementUnderThisWindow(FrameworkElement element)
        {
            if (PresentationSource.FromVisual(element) == null)
            {
                return false;
            }
            //  Get the ScreenLocation by mapping the position of the FrameworkElement's origin to screen
            Point screenLocation = element.PointToScreen(new Point(0, 0));
            // description of PointToScreen: return  The device-dependent point of this Visual. Device-independent points must be correctly converted from device-dependent, by utilizing the rendering DPI on the Visual by using TransformToDevice.

            //  convert it to device independent points
            screenLocation.X = screenLocation.X / SiCEffectsHelper.SystemDpiFactors.X;
            // With a DPI factor of 1.5, a device point (300,150) becomes (200,100).
            screenLocation.Y = screenLocation.Y / SiCEffectsHelper.SystemDpiFactors.Y;

            //  get the size of the element
            Size elementSize = new Size(element.ActualWidth, element.ActualHeight);

            // get a rect of them to ease calculation.
            Rect elementScreenRect = new Rect(screenLocation, elementSize);
            Rect windowScreenRect = this.Bounds;

            // A window with zero width or height never counts as covering an element.
            bool isElementUnderThisWindow = windowScreenRect.Width > 0 && windowScreenRect.Height > 0 && elementScreenRect.IntersectsWith(windowScreenRect);

            return isElementUnderThisWindow;
        }

        /// <summary>
        /// Returns an empty list for blank input. Splitting on comma, semicolon and space with
        /// empty entries removed turns "Left, Right" into Left and Right.
        /// </summary>
        private IEnumerable<string> GetPossibleDockAreas()
        {
            IEnumerable<string> result = new List<string>();

            if (!string.IsNullOrWhiteSpace(PossibleDockAreas))
            {
                result = PossibleDockAreas.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            }

            return result;
        }

        /// <summary>
        /// Only windows after this one in the list are checked; if this window is not in the list,
        /// IndexOf gives -1 and the scan starts at the first entry.
        /// </summary>
        private List<SiCFloatingWindow> FindFloatingWindowsIntersectingWithThis(List<Window> windows)
        {
            List<SiCFloatingWindow> result = new List<SiCFloatingWindow>();

            for (int i = windows.IndexOf(this) + 1; i < windows.Count; i++)
            {
                if (windows[i] != null && windows[i] is SiCFloatingWindow && windows[i] != this
                    && this.Bounds.IntersectsWith((windows[i] as SiCFloatingWindow).Bounds))
                {
                    result.Add(windows[i] as SiCFloatingWindow);
                }
            }

            return result;
        }
        /// <summary>
        /// Unlike FindFloatingWindowsIntersectingWithThis, stacking order is ignored here: every
        /// floating window overlapping the rectangle is returned.
        /// </summary>
        private static List<SiCFloatingWindow> FindFloatingWindowsIntersectingWithRect(Rect intersectingRect, IEnumerable<Window> windows)
        {
            List<SiCFloatingWindow> result = new List<SiCFloatingWindow>();

            foreach (var window in windows)
            {
                if (window != null && window is SiCFloatingWindow && intersectingRect.IntersectsWith((window as SiCFloatingWindow).Bounds))
                {
                    result.Add(window as SiCFloatingWindow);
                }
            }

            return result;
        }

        /// <summary>
        /// The windows are sorted once, and the same list is passed to every loaded, blurred
        /// floating window, so all of them agree on the order.
        /// </summary>
        private static void RefreshAllBackgroundBlurring()
        {
            List<Window> windows = SiCWin32Helper.SortWindowsTopToBottom(Application.Current.Windows.Cast<Window>());
            for (int i = 0; i < windows.Count; i++)
            {
                SiCFloatingWindow floatingWindow = windows[i] as SiCFloatingWindow;
                if (floatingWindow != null && floatingWindow.HasBlurredBackground && floatingWindow.IsLoaded)
                {
                    floatingWindow.RefreshBackgroundBlurring(windows);
                }
            }
        }
        /// <summary>
        /// A new source list is built when the first source or the number of sources differs from
        /// the overlapping windows; otherwise a refresh is forced, because the content behind the
        /// window may have changed. For example, existing sources [B] against overlapping windows B
        /// and C differ in count, so the list becomes [B, C]. With no overlaps, the sources are
        /// cleared and a refresh is forced.
        /// </summary>
        private void RefreshBackgroundBlurring(List<Window> windows)
        {
            // index = 0 == uppermost window
            List<SiCFloatingWindow> intersectingFloatingWindows = FindFloatingWindowsIntersectingWithThis(windows);
            if (this.HasBlurredBackground && _partBlurLayer != null)
            {
                if (intersectingFloatingWindows.Count > 0)
                {
                    if (_partBlurLayer.Sources != null)
                    {
                        if (_partBlurLayer.Sources.Count > 0)
                        {
                            if (_partBlurLayer.Sources[0].SourceFrameworkElement != intersectingFloatingWindows[0]._partTransparentContent
                              || _partBlurLayer.Sources.Count != intersectingFloatingWindows.Count)
                            {
                                while (_partBlurLayer.Sources.Count > 0)
                                {
                                    _partBlurLayer.Sources.RemoveAt(0);
                                }
                                for (int i = 0; i < intersectingFloatingWindows.Count; i++)
                                {
                                    SiCFloatingWindow window = intersectingFloatingWindows[i];
                                    _partBlurLayer.Sources.Add(new SiCEffectSource(window._partTransparentContent, 1, null));
                                }
                            }
                            else
                            {
                                _partBlurLayer.SetCurrentValue(SiCEffectLayer.ForceRefreshProperty, true);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < intersectingFloatingWindows.Count; i++)
                            {
                                SiCFloatingWindow window = intersectingFloatingWindows[i];
                                _partBlurLayer.Sources.Add(new SiCEffectSource(window._partTransparentContent, 1, null));
                            }
                        }
                    }
                    else
                    {
                        var sources = new ObservableCollection<SiCEffectSource>();
                        for (int i = 0; i < intersectingFloatingWindows.Count; i++)
                        {
                            SiCFloatingWindow window = intersectingFloatingWindows[i];
                            sources.Add(new SiCEffectSource(window._partTransparentContent, 1, null));
                        }
                        _partBlurLayer.SetCurrentValue(SiCEffectLayer.SourcesProperty, sources);
                    }
                }
                else
                {
                    if (_partBlurLayer.Sources != null)
                    {
                        while (_partBlurLayer.Sources.Count > 0)
                        {
                            _partBlurLayer.Sources.RemoveAt(0);
                        }
                    }
                    _partBlurLayer.SetCurrentValue(SiCEffectLayer.ForceRefreshProperty, true);
                }
            }
        }
        #endregion
        #region [Overriden methods]
        /// <summary>
        /// The window handle exists only from this point on, so the message hook is installed here.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }
        /// <summary>
        /// The hook is removed only when closing was not cancelled, since a cancelled close leaves
        /// the window open and still in need of placement control.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null && !e.Cancel)
            {
                source.RemoveHook(WndProc);
            }
        }
        /// <summary>
        /// Runs for every position change, including moves made by MoveWithinScreenRect and by
        /// following the owner.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (HasBlurredBackground)
            {
                RefreshAllBackgroundBlurring();
            }
            UpdateIsOverOwnerWindow();
            UpdateDropElements();
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Releasing the left button at the end of a drag over a matching drop element counts
            // as docking. The highlight is cleared and this window closes. Non-matching elements
            // only lose their non-dockable highlight.
            if (e.LeftButton == MouseButtonState.Released)
            {
                var matchingDropElements = GetDropElementsUnderThisWindow();
                if (matchingDropElements != null)
                {
                    foreach (var dropElement in matchingDropElements)
                    {
                        if (IsMatchingDropElement(dropElement))
                        {
                            SiCFloatingWindow.SetIsDockableFloatingWindowOver(dropElement, false);
                            if (_wasDragged)
                                this.Close();
                        }
                        else
                        {
                            SiCFloatingWindow.SetIsNonDockableFloatingWindowOver(dropElement, false);
                        }
                    }
                }
                // Reset after every move with the button released, so a later plain hover over a
                // matching element does not dock the window.
                _wasDragged = false;
            }
        }

        /// <summary>
        /// Rewires all eight resize thumbs and fetches the blur and transparent-content parts;
        /// either part may be null when the template does not define it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            GetResizeThumbAndRegisterEvents("PART_TopLeftResizeThumb", ref _topLeftResizeThumb);
            GetResizeThumbAndRegisterEvents("PART_TopResizeThumb", ref _topResizeThumb);
            GetResizeThumbAndRegisterEvents("PART_TopRightResizeThumb", ref _topRightResizeThumb);
            GetResizeThumbAndRegisterEvents("PART_LeftResizeThumb", ref _leftResizeThumb);
            GetResizeThumbAndRegisterEvents("PART_RightResizeThumb", ref _rightResizeThumb);
            GetResizeThumbAndRegisterEvents("PART_BottomLeftResizeThumb", ref _bottomLeftResizeThumb);
            GetResizeThumbAndRegisterEvents("PART_BottomResizeThumb", ref _bottomResizeThumb);
            GetResizeThumbAndRegisterEvents("PART_BottomRightResizeThumb", ref _bottomRightResizeThumb);
            _partBlurLayer = this.GetTemplateChild("PART_BlurLayer") as SiCManagedEffectLayerPresenterCrystalBlurEffect;
            _partTransparentContent = this.GetTemplateChild("PART_TransparentContent") as Grid;
        }
        #endregion
    }
}
