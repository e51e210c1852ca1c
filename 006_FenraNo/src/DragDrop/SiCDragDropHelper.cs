/*
 * Lets XAML mark elements as drag sources and runs the whole drag on one shared helper instance
 * whose fields hold the state of the current drag. Setting IsDragSource to true hooks the
 * element's preview mouse events to that instance. A press records the start point and the
 * element's DataContext. A move past the system drag distance then collects drop targets from the
 * main window, puts an adorner on the configured Canvas and captures the mouse on it. Later moves
 * over that canvas hit-test the targets and set the drop state. The release plays a drop or return
 * storyboard, raises ItemDropped on a successful drop and resets the state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace FenraNo.DragDrop
{
    /// <summary>
    /// This class implements the core functionalitiy for the drag & drop support.
    /// This includes a few attached properties that can be used for drag & drop operations
    /// in XAML.
    /// </summary>
    public class SiCDragDropHelper
    {
        #region singleton
        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static SiCDragDropHelper instance;

        /// <summary>
        /// The singleton instance, created on first use.
        /// </summary>
        private static SiCDragDropHelper Instance
        {
            get
            {
                // The helper is created lazily on first access, without locking. Its constructor
                // reads Application.Current.MainWindow at that moment, so every later position is
                // measured against whichever window was the main window then.
                if (instance == null)
                {
                    instance = new SiCDragDropHelper();
                }
                return instance;
            }
        }
        #endregion
        #region Dependency Properties

        /// <summary>
        /// The move handler reads this first from the source element and, if that is null, from the
        /// element's DataContext when the DataContext is a DependencyObject. If the list has more
        /// than one entry and contains the element or its DataContext, the default adorner is built
        /// in multi-selection mode.
        /// </summary>
        public static readonly DependencyProperty MultipleSelectionListProperty = DependencyProperty.RegisterAttached("MultipleSelectionList",
            typeof(List<object>),
            typeof(SiCDragDropHelper),
            new UIPropertyMetadata(null));
        /// <summary>
        /// The change callback subscribes the shared helper's mouse handlers to the element when
        /// the value becomes true and removes them otherwise.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached("IsDragSource"
            , typeof(Boolean)
            , typeof(SiCDragDropHelper)
            , new UIPropertyMetadata(false, IsDragSourceChanged));
             
        /// <summary>
        /// The value is cast to SiCDragDropAdornerBase and used as the adorner unless the
        /// multi-selection check replaces it. When it is unset, a default adorner is created.
        /// </summary>
        public static readonly DependencyProperty CustomDragDropControlProperty = DependencyProperty.RegisterAttached("CustomDragDropControl"
            , typeof(UIElement)
            , typeof(SiCDragDropHelper)
            , new UIPropertyMetadata(null));
        
        /// <summary>
        /// This is the Canvas that hosts the adorner during a drag. When the source has none, the
        /// adorner is never added and the mouse is not captured, so the start-up block runs again
        /// on each later move.
        /// </summary>
        public static readonly DependencyProperty AdornerLayerProperty = DependencyProperty.RegisterAttached("AdornerLayer"
            , typeof(Canvas)
            , typeof(SiCDragDropHelper)
            , new UIPropertyMetadata(null));

        /// <summary>
        /// Elements of this type are collected from the main window's visual tree. Only those that
        /// also implement SiIDragDropTarget become drop targets.
        /// </summary>
        public static readonly DependencyProperty DropTargetTypeProperty = DependencyProperty.RegisterAttached("DropTargetType"
            , typeof(Type)
            , typeof(SiCDragDropHelper)
            , new UIPropertyMetadata(null));

        /// <summary>
        /// These are the resource keys of the storyboards that the release handler looks up in the
        /// adorner's Resources for each drop state.
        /// </summary>
        private static Dictionary<SiEDropState, string> dictDropStateStoryboards = new Dictionary<SiEDropState, string>{
            { SiEDropState.CanDrop, "canDrop"},
            { SiEDropState.CannotDrop, "cannotDrop"}
        };

        #endregion

        #region private fields

        /// <summary>
        /// The press position relative to the main window. It serves both the drag-distance check
        /// and the return animation's offset.
        /// </summary>
        Point _initialMousePosition = new Point();
        /// <summary>
        /// The press position inside the source element. Subtracting it from the pointer keeps the
        /// grabbed point under the pointer while the adorner moves.
        /// </summary>
        Point _initialMousePositionRelativeToSender = new Point();
        /// <summary>
        /// Rebuilt at each drag start, so targets added or removed since the previous drag are
        /// picked up.
        /// </summary>
        List<SiIDragDropTarget> _targetControls = new List<SiIDragDropTarget>();
        /// <summary>
        /// A non-null value arms the drag start in the move handler. Both the release handlers
        /// reset it to null.
        /// </summary>
        Object _dragData = null;
        Object _dragSource = null;
        /// <summary>
        /// Set only when a target under the pointer accepts the data, and never cleared afterwards.
        /// The drop state decides whether it is used at release.
        /// </summary>
        Object _dragTarget = null;
        List<Object> _multipleSelectionList = new List<Object>();
        /// <summary>
        /// The targets that were under the pointer on the previous move. They are used to send
        /// OnDragLeave once the pointer has left them.
        /// </summary>
        List<SiIDragDropTarget> _currentDragTargets = new List<SiIDragDropTarget>();

        #endregion

        public SiCDragDropHelper() {
            _topWindow = Application.Current.MainWindow;
        }

        void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                _initialMousePosition = e.GetPosition(_topWindow);
                UIElement dragSource = sender as UIElement;

                if (dragSource != null)
                {
                    _initialMousePositionRelativeToSender = e.GetPosition(dragSource);
                }
                _dragSource = sender;
                _dragData = (sender as FrameworkElement).DataContext;
            }
            catch (Exception)
            {
            }
        }

        void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!_mouseCaptured && (_dragData != null))
            {
                // If both system minimums were 4, a move of (3, 5) starts the drag because the
                // vertical distance passes. A move of (3, 3) does not.
                if (IsMovementBigEnough(_initialMousePosition, e.GetPosition(_topWindow)))
                {
                    // Clearing here drops the targets found for the previous drag before the
                    // search runs again.
                    _targetControls.Clear();
                    Type dropTargetType = GetDropTargetType(sender as DependencyObject);
                    if (dropTargetType != null)
                    {

                        foreach (DependencyObject potentialTargets in SiCVisualTreeTools.FindChildren(_topWindow, dropTargetType))
                        {
                            FrameworkElement element = potentialTargets as FrameworkElement;
                            if (element != null)
                            {
                                if (typeof(SiIDragDropTarget).IsInstanceOfType(element))
                                {
                                    _targetControls.Add((SiIDragDropTarget)element);
                                }
                            }
                        }
                    }

                    // This is null when no custom control is set, which leaves the default adorner
                    // to be created further down.
                    _adorner = (SiCDragDropAdornerBase)GetCustomDragDropControl(sender as DependencyObject);

                    UIElement s = (UIElement)sender;

                    _multipleSelectionList = GetMultipleSelectionList(sender as DependencyObject);


                    if (_multipleSelectionList != null)
                    {
                        if (_multipleSelectionList.Count > 1)
                        {
                            // The multi-selection adorner is used only when the pressed element
                            // itself is one of the selected entries.
                            foreach (UIElement element in _multipleSelectionList)
                            {
                                if (element.Equals(s))
                                {
                                    _adorner = new SiCDefaultDragDropAdorner((UIElement)sender, true);
                                }
                            }

                        }
                    }
                    else
                    {

                        if (sender is FrameworkElement)
                        {
                            // Falls back to a list attached to the data item when the element
                            // carries none.
                            _multipleSelectionList = ((FrameworkElement)sender).DataContext is DependencyObject ? GetMultipleSelectionList((DependencyObject)((FrameworkElement)sender).DataContext) : null;

                            if (_multipleSelectionList != null)
                            {
                                if (_multipleSelectionList.Count > 1)
                                {

                                    foreach (object element in _multipleSelectionList)
                                    {
                                        // An entry matches when it is either the pressed element
                                        // or its data item.
                                        if (element.Equals(s) || ((FrameworkElement)sender).DataContext.Equals(element))
                                        {
                                            _adorner = new SiCDefaultDragDropAdorner((UIElement)sender, true);
                                        }
                                    }

                                }
                            }
                        }
                    }
                    if (_adorner == null)
                    {
                        _adorner = new SiCDefaultDragDropAdorner((UIElement)sender, false);
                    }

                    if (_adorner != null)
                    {
                        _adorner.DataContext = _dragData;

                        // Without a layer the adorner is prepared but never shown, and
                        // _mouseCaptured stays false.
                        _adornerLayer = GetAdornerLayer(sender as DependencyObject);
                        if (_adornerLayer != null)
                        {
                            _adornerLayer.Visibility = Visibility.Visible;
                            _adornerLayer.Children.Add(_adorner);
                            // Capturing on the adorner sends all further mouse input to it.
                            // Setting _mouseCaptured to true keeps this start-up block from
                            // running again during the drag.
                            _mouseCaptured = Mouse.Capture(_adorner);


                            // These are preview events on the canvas, so they tunnel through the
                            // canvas on their way to the captured adorner inside it.
                            _adornerLayer.PreviewMouseMove += new MouseEventHandler(_adorner_MouseMove);
                            _adornerLayer.PreviewMouseUp += new MouseButtonEventHandler(_adorner_MouseUp);

                            // The transform's offsets give the source's position in canvas
                            // coordinates. The adorner therefore starts exactly over the element
                            // it copies.
                            Transform t = (Transform)((UIElement)sender).TransformToVisual(_adornerLayer);

                            if (t != null)
                            {
                                Canvas.SetLeft(_adorner, t.Value.OffsetX);
                                Canvas.SetTop(_adorner, t.Value.OffsetY);
                            }
                        }
                    }
                }
            }
        }

        void _adorner_MouseMove(object sender, MouseEventArgs e)
        {
            if (_adorner == null) return;
            Point currentPosition = e.GetPosition(_topWindow);

            // For example, a pointer at (300, 200) in the window with a grab point of (20, 10)
            // places the adorner at (280, 190). This lines up when the canvas and the window share
            // an origin.
            Vector offset = Point.Subtract(currentPosition, _initialMousePositionRelativeToSender);
            Canvas.SetLeft(_adorner, offset.X);
            Canvas.SetTop(_adorner, offset.Y);
            // The state is reset on every move and becomes CanDrop only if some target under the
            // pointer accepts the data.
            _adorner.AdornerDropState = SiEDropState.CannotDrop;

            List<SiIDragDropTarget> targets = new List<SiIDragDropTarget>();

            foreach (FrameworkElement element in _targetControls)
            {
                if (element != null)
                {
                    GeneralTransform t = element.TransformToVisual(_adornerLayer);
                    // The target's render bounds are mapped into canvas coordinates so they can be
                    // compared with the pointer position in the same space.
                    Rect b = t.TransformBounds(new Rect(0, 0, element.RenderSize.Width, element.RenderSize.Height));

                    if (b.Contains(e.GetPosition(_adornerLayer)))
                    {
                        var r = element as SiIDragDropTarget;
                        // targets is a new list on every move. OnDragEnter is therefore called on
                        // each move while the pointer stays over a target, not only when it first
                        // enters.
                        if (!targets.Contains(r))
                        {
                            r.OnDragEnter();
                            targets.Add(element as SiIDragDropTarget);
                        }
                        // When several accepting targets overlap, the last one in _targetControls
                        // becomes _dragTarget.
                        if ((_dragData != null) && (((SiIDragDropTarget)element).CanDrop(_dragData)))
                        {
                            _adorner.AdornerDropState = SiEDropState.CanDrop;
                            _dragTarget = element;
                        }
                    }
                }
            }
            // Only targets that were under the pointer before but are not now receive OnDragLeave.
            foreach (SiIDragDropTarget target in _currentDragTargets)
            {
                if (!targets.Contains(target))
                {
                    target.OnDragLeave();
                }
            }
            _currentDragTargets = targets;
            // The cursor mirrors the drop state: Hand over an accepting target, No anywhere else.
            _adorner.Cursor = _adorner.AdornerDropState == SiEDropState.CanDrop ? Cursors.Hand : Cursors.No;

        }


        void _adorner_MouseUp(object sender, MouseEventArgs e)
        {
            // Every target still under the pointer gets a leave notification before the drop is
            // resolved.
            foreach (SiIDragDropTarget target in _currentDragTargets)
            {
                target.OnDragLeave();
            }
            _currentDragTargets.Clear();

            if (_adorner == null) return;
            DoubleAnimation animationX;
            DoubleAnimation animationY;
            switch (_adorner.AdornerDropState)
            {
                case SiEDropState.CanDrop:
                    Storyboard sb;
                    try
                    {
                        // The difference equals the target's origin minus the adorner's origin.
                        // For a pointer at (10, 5) in the adorner and (40, 25) in the target, it
                        // is (-30, -20).
                        Vector offset = Point.Subtract(e.GetPosition(_adorner), e.GetPosition(_dragTarget as Control));
                        sb = _adorner.Resources[dictDropStateStoryboards[SiEDropState.CanDrop]] as Storyboard;
                        if (sb != null)
                        {
                            // The first two storyboard children are taken as the X and Y
                            // animations and get the offset as their To values.
                            if (sb.Children.Count >= 2)
                            {
                                animationX = sb.Children[0] as DoubleAnimation;
                                if (animationX != null)
                                    animationX.To = offset.X;
                                animationY = sb.Children[1] as DoubleAnimation;
                                if (animationY != null)
                                    animationY.To = offset.Y;

                            }
                            // The layer is emptied only once the animation completes. Without a
                            // storyboard it is emptied at once.
                            sb.Completed += (s, args) => { CleanupAdornerLayer(); };
                            sb.Begin(_adorner);
                        }
                        else
                        {
                            CleanupAdornerLayer();

                        }

                        // The event fires right after the storyboard starts, before it completes,
                        // with the adorner as sender.
                        if (ItemDropped != null)
                        {
                            ItemDropped(_adorner, new SiCDragDropEventArgs(_dragData,
                                _dragSource,
                                _dragTarget));
                        }
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case SiEDropState.CannotDrop:
                default:
                    try
                    {
                        sb = _adorner.Resources[dictDropStateStoryboards[SiEDropState.CannotDrop]] as Storyboard;
                        if (sb != null)
                        {
                            // The offset points from the release position back to the press
                            // position. A press at (100, 100) and a release at (160, 130) give
                            // (-60, -30).
                            Vector offset = Point.Subtract(_initialMousePosition, e.GetPosition(_topWindow));
                            if (sb.Children.Count >= 2)
                            {
                                animationX = sb.Children[0] as DoubleAnimation;
                                if (animationX != null)
                                    animationX.To = offset.X;
                                animationY = sb.Children[1] as DoubleAnimation;
                                if (animationY != null)
                                    animationY.To = offset.Y;
                            }
                            sb.Completed += (s, args) => { CleanupAdornerLayer(); };
                            sb.Begin(_adorner);
                        }
                        else
                        {
                            CleanupAdornerLayer();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    break;
            }
            // Releasing capture and clearing the fields ends the drag, so the next press and move
            // can start a new one.
            if (_adorner != null)
            {
                _adorner.ReleaseMouseCapture();
                _adorner = null;
            }
            _dragData = null;
            _mouseCaptured = false;
            // The new delegates equal the ones added earlier because they target the same method
            // on the same instance, so these lines remove the handlers.
            _adornerLayer.PreviewMouseMove -= new MouseEventHandler(_adorner_MouseMove);
            _adornerLayer.PreviewMouseUp -= new MouseButtonEventHandler(_adorner_MouseUp);
        }


        /// <summary>
        /// A release before the drag threshold is reached clears the armed data, so later moves do
        /// not start a drag.
        /// </summary>
        void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _dragData = null;
            _mouseCaptured = false;
            if (_adorner != null)
            {
                _adorner.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Removes every child of the canvas, not only the adorner, and collapses the canvas.
        /// </summary>
        void CleanupAdornerLayer()
        {
            _adornerLayer.Children.Clear();
            _adornerLayer.Visibility = Visibility.Collapsed;
        }

        public static List<Object> GetMultipleSelectionList(DependencyObject obj)
        {
            return (List<Object>)obj.GetValue(MultipleSelectionListProperty);
        }

        public static void SetMultipleSelectionList(DependencyObject obj, List<Object> value)
        {
            obj.SetValue(MultipleSelectionListProperty, value);
        }
        public static bool GetIsDragSource(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }
        
        public static UIElement GetCustomDragDropControl(DependencyObject obj)
        {
            return (UIElement)obj.GetValue(CustomDragDropControlProperty);
        }

        public static void SetCustomDragDropControl(DependencyObject obj, UIElement value)
        {
            obj.SetValue(CustomDragDropControlProperty, value);
        }

        public static Type GetDropTargetType(DependencyObject obj)
        {
            return (Type)obj.GetValue(DropTargetTypeProperty);
        }

        public static void SetDropTargetType(DependencyObject obj, Type value)
        {
            obj.SetValue(DropTargetTypeProperty, value);
        }

        public static Canvas GetAdornerLayer(DependencyObject obj)
        {
            return (Canvas)obj.GetValue(AdornerLayerProperty);
        }

        public static void SetAdornerLayer(DependencyObject obj, Canvas value)
        {
            obj.SetValue(AdornerLayerProperty, value);
        }

        /// <summary>
        /// Every element's handlers point at the one shared instance. This callback runs only when
        /// the value actually changes.
        /// </summary>
        private static void IsDragSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            UIElement source = obj as UIElement;
            if (source != null)
            {

                // The new value arrives boxed, so Object.Equals compares it with true.
                if (Object.Equals(e.NewValue, true))
                {
                    source.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Instance.DragSource_PreviewMouseLeftButtonDown);
                    source.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Instance.DragSource_PreviewMouseLeftButtonUp);
                    source.PreviewMouseMove += new MouseEventHandler(Instance.DragSource_PreviewMouseMove);
                }
                else
                {
                    source.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(Instance.DragSource_PreviewMouseLeftButtonDown);
                    source.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(Instance.DragSource_PreviewMouseLeftButtonUp);
                    source.PreviewMouseMove -= new MouseEventHandler(Instance.DragSource_PreviewMouseMove);
                }
            }
        }

        private Window _topWindow;
        private Canvas _adornerLayer;
        private SiCDragDropAdornerBase _adorner;
        private bool _mouseCaptured;
        


        /// <summary>
        /// The event is static, so its handlers stay attached to the class rather than to any drag.
        /// </summary>
        static public event EventHandler<SiCDragDropEventArgs> ItemDropped;

        /// <summary>
        /// The walk starts at the visual itself, so a matching visual is returned as is. It returns
        /// null when no ancestor matches or when the match is not a FrameworkElement.
        /// </summary>
        public static FrameworkElement FindAncestor(Type ancestorType, Visual visual)
        {
            while ((visual != null) && !ancestorType.IsInstanceOfType(visual))
            {
                visual = (Visual)VisualTreeHelper.GetParent(visual);
            }
            return visual as FrameworkElement;
        }

        /// <summary>
        /// A move counts as a drag when either axis reaches its system minimum, not both.
        /// </summary>
        public static Boolean IsMovementBigEnough(Point initialPosition, Point currentPosition)
        {
            return (Math.Abs(currentPosition.X - initialPosition.X) >= SystemParameters.MinimumHorizontalDragDistance ||
              Math.Abs(currentPosition.Y - initialPosition.Y) >= SystemParameters.MinimumVerticalDragDistance);
        }

    }

}
