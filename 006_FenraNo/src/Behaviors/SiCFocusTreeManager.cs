/*
 * Moves keyboard focus to prioritized elements inside a visual tree. Setting FocusPriority above
 * zero on an element attaches a SiCFocusTreeHelper to it. The helper registers with the
 * SiCFocusTreeManager stored on the root visual, creating that manager on first use and checking
 * the root again on every layout pass. When the root itself gains keyboard focus, or a helper
 * registers at or below the focused element, the manager asks its helpers in order from highest to
 * lowest priority to focus their element, and the first success ends the search. A failed attempt
 * is kept in the shared static _newFocus and retried at idle after the root's next layout, until a
 * keyboard focus change clears it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;
namespace FenraNo.Behaviors
{
  /// <summary>
  ///     SiCFocusTreeManager
  /// </summary>
  public class SiCFocusTreeManager
  {
    #region Defintions
    /// <summary>
    ///     SiCFocusTreeHelper
    /// </summary>
    class SiCFocusTreeHelper : IComparable<SiCFocusTreeHelper>
    {
      #region Defintions
      /// <summary>
      /// Private attached slot holding an element's helper; its change callback is where Attach and
      /// Detach are called.
      /// </summary>
      private static readonly DependencyProperty FocusTreeHelperProperty =
          DependencyProperty.RegisterAttached("FocusTreeHelper", typeof(SiCFocusTreeHelper), typeof(SiCFocusTreeHelper),
              new FrameworkPropertyMetadata(null, FocusTreeHelperPropertyChanged));

      /// <summary>
      /// Keeps the presence of a helper in step with the priority: a positive value needs one, zero
      /// or less needs none. A change from 2 to 4 keeps the existing helper, and the manager's list
      /// keeps its order until another helper registers and triggers a sort.
      /// </summary>
      internal static void UpdateHandler(DependencyObject sender, int priority)
      {
        bool isAttached = GetFocusTreeHelper(sender) != null;
        // Parsed as (priority > 0) != isAttached, so the body runs only when the state must
        // change: priority 3 with no helper attaches one, and priority 0 with a helper removes it.
        if (priority > 0 != isAttached)
        {
          if (priority > 0)
            SetFocusTreeHelper(sender, new SiCFocusTreeHelper());
          else
            SetFocusTreeHelper(sender, null);
        }
      }

      static SiCFocusTreeHelper GetFocusTreeHelper(DependencyObject obj)
      {
        return (SiCFocusTreeHelper)obj.GetValue(FocusTreeHelperProperty);
      }

      static void SetFocusTreeHelper(DependencyObject obj, SiCFocusTreeHelper value)
      {
        obj.SetValue(FocusTreeHelperProperty, value);
      }

      private static void FocusTreeHelperPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
      {
        if (args.OldValue == args.NewValue) return;

        DependencyObject element = sender;
        if (element == null) throw new InvalidCastException("Type of sender must be a DependencyObject");

        // The old helper is detached first, so its registration and layout subscription are gone
        // before the new one registers.
        if (args.OldValue != null)
          ((SiCFocusTreeHelper)args.OldValue).Detach(element);
        if (args.NewValue != null)
          ((SiCFocusTreeHelper)args.NewValue).Attach(element);
      }

      /// <summary>
      /// Null once detached; UpdateRootManager, the timer tick and CompareTo all check this.
      /// </summary>
      private DependencyObject _attachObject;

      public DependencyObject AttachObject
      {
        get { return _attachObject; }
      }

      /// <summary>
      /// The LayoutUpdated subscription lets the helper notice when its element moves under another
      /// root, and the immediate UpdateRootManager call registers it without waiting for a layout
      /// pass.
      /// </summary>
      private void Attach(DependencyObject attachObject)
      {
        _attachObject = attachObject;
        UIElement uie = attachObject as UIElement;
        if (uie != null)
          uie.LayoutUpdated += new EventHandler(uie_LayoutUpdated);

        UpdateRootManager();
      }

      private void Detach(DependencyObject attachObject)
      {
        UIElement uie = attachObject as UIElement;
        if (uie != null)
          uie.LayoutUpdated -= new EventHandler(uie_LayoutUpdated);

        if (_rootManager != null)
          _rootManager.Unregister(this);
        _rootManager = null;
        _attachObject = null;
        // A detached helper must not stay pending, because the manager's layout retry reads
        // AttachObject.Dispatcher from it.
        if (_newFocus == this) _newFocus = null;
      }

      private void uie_LayoutUpdated(object sender, EventArgs e)
      {
        UpdateRootManager();
      }

      /// <summary>
      /// Manager this helper is registered with, kept so that a change of root can unregister from
      /// the old one.
      /// </summary>
      private SiCFocusTreeManager _rootManager;

      private void UpdateRootManager()
      {
        if (_attachObject == null) return;

        // Passing true means a root without a manager gets one; registration only changes when the
        // found manager differs, so repeated layout passes cost a tree walk but leave the list
        // alone.
        SiCFocusTreeManager rootManager = FindRootManager(true);
        if (_rootManager != rootManager)
        {
          if (_rootManager != null)
            _rootManager.Unregister(this);
          _rootManager = rootManager;
          if (rootManager != null)
            rootManager.Register(this);
        }
      }

      private SiCFocusTreeManager FindRootManager(bool create)
      {
        return SiCFocusTreeManager.FindRootManager(_attachObject, create);
      }

      /// <summary>
      /// Eligible only when no parent is given, the element is the parent, or
      /// SiCVisualTreeTools.IsChildOf(parent, element) holds. An eligible failure stores this
      /// helper in _newFocus for a retry after the next layout. SetChildFocus takes any false
      /// result as a cue to try the next lower priority.
      /// </summary>
      internal bool SetFocus(UIElement parent = null)
      {
        if (parent == null ||
            parent == _attachObject ||
            SiCVisualTreeTools.IsChildOf(parent, _attachObject))
        {
          bool success = SetFocus(_attachObject);
          _newFocus = success ? null : this;
          return success;
        }
        return false;
      }

      /// <summary>
      /// Hidden UIElement or UIElement3D targets return false. With a nonzero Delay, true means the
      /// focus was scheduled rather than done. Example: a Delay of 0.5 s starts a 500 ms timer and
      /// returns true at once; the tick then calls this with useDelay false, which focuses
      /// immediately.
      /// </summary>
      static bool SetFocus(DependencyObject obj, bool useDelay = true)
      {
        UIElement uie = obj as UIElement;
        if (uie != null && !uie.IsVisible) return false;
        UIElement3D uie3D = obj as UIElement3D;
        if (uie3D != null && !uie3D.IsVisible) return false;

        IInputElement focusElement = FindFocusableElement(obj);

        if (focusElement != null && focusElement.Focusable)
        {
          TimeSpan delay = useDelay ? SiCFocusTreeManager.GetDelay(obj) : TimeSpan.Zero;
          if (delay == TimeSpan.Zero)
          {
            bool success = focusElement.Focus();
            if (success) _newFocus = null;
            return success;
          }
          else
          {
            SiCFocusTreeHelper helper = GetFocusTreeHelper(obj);
            if (helper != null)
              helper.StartTimer(delay);
            return true;
          }
        }

        return false;
      }

      /// <summary>
      /// Created lazily on the element's dispatcher at Background priority and reused; every
      /// StartTimer sets the interval before starting.
      /// </summary>
      private DispatcherTimer _timer;

      private void StartTimer(TimeSpan delay)
      {
        if (_attachObject != null)
        {
          if (_timer == null)
          {
            _timer = new DispatcherTimer(DispatcherPriority.Background, _attachObject.Dispatcher);
            _timer.Tick += new EventHandler(_timer_Tick);
          }
          _timer.Interval = delay;
          _timer.Start();
        }
      }

      void _timer_Tick(object sender, EventArgs e)
      {
        // Stopping first makes each StartTimer produce a single tick.
        _timer.Stop();
        if (_attachObject != null)
          SetFocus(_attachObject, false);
      }

      /// <summary>
      /// Picks the element to focus inside element. It starts from the FocusedElement attached
      /// value if that is a DependencyObject accepted by SiCVisualTreeTools.IsChildOf(element, it),
      /// and otherwise from element itself. It then descends into the first qualifying descendant
      /// from GetChildrenRecursive, repeating until none qualifies.
      /// </summary>
      private static IInputElement FindFocusableElement(DependencyObject element)
      {
        IInputElement inputElement = SiCFocusTreeManager.GetFocusedElement(element);
        if (!(inputElement is DependencyObject) ||
           !SiCVisualTreeTools.IsChildOf(element, (DependencyObject)inputElement))
        {
          inputElement = element as IInputElement;
        }

        if (inputElement != null)
        {
          DependencyObject obj = inputElement as DependencyObject;
          if (obj != null)
          {
            IInputElement childElement;
            foreach (DependencyObject child in SiCVisualTreeTools.GetChildrenRecursive(obj))
            {
              childElement = SiCFocusTreeManager.GetFocusedElement(child);
              // Focusable is a nullable bool. An unset (null) value passes this not-false test but
              // fails the == true test below, so a descendant naming its own FocusedElement is
              // used unless it is marked false, while a plain input element must opt in with true.
              if (childElement != null && SiCFocusTreeManager.GetFocusable(child) != false &&
                 SiCVisualTreeTools.IsChildOf(obj, child))
              {
                return FindFocusableElement(child);
              }
              if ((childElement = child as IInputElement) != null && SiCFocusTreeManager.GetFocusable(child) == true)
              {
                return FindFocusableElement(child);
              }
            }
          }
        }

        // Null when element is not an IInputElement and no FocusedElement qualified; the caller
        // then returns false.
        return inputElement;
      }

      /// <summary>
      /// Sorts helpers by ascending FocusPriority, and detached helpers count as -1 so they sort
      /// first. Example: priorities 1, 5 and 3 sort to [1, 3, 5], and SetChildFocus, walking
      /// backwards, tries 5 first.
      /// </summary>
      public int CompareTo(SiCFocusTreeHelper other)
      {
        if (this == other) return 0;
        if (other == null) return 1;

        int prio1 = _attachObject != null ? SiCFocusTreeManager.GetFocusPriority(_attachObject) : -1;
        int prio2 = other._attachObject != null ? SiCFocusTreeManager.GetFocusPriority(other._attachObject) : -1;
        return prio1.CompareTo(prio2);
      }
      #endregion
    }
    #endregion

    #region AttachedProperties

    /// <summary>
    ///     FocusPriority attached dependency property
    /// </summary>
    public static readonly DependencyProperty FocusPriorityProperty =
        DependencyProperty.RegisterAttached("FocusPriority", typeof(int), typeof(SiCFocusTreeManager),
            new FrameworkPropertyMetadata(0,
                new PropertyChangedCallback(FocusPriorityPropertyChanged)));

    /// <summary>
    ///     Gets the FocusPriority property.
    /// </summary>
    /// <param name="obj">obj</param>
    public static int GetFocusPriority(DependencyObject obj)
    {
      return (int)obj.GetValue(FocusPriorityProperty);
    }

    /// <summary>
    ///     Sets the FocusPriority property.
    /// </summary>
    /// <param name="obj">obj</param>
    /// <param name="value">value</param>
    public static void SetFocusPriority(DependencyObject obj, int value)
    {
      obj.SetValue(FocusPriorityProperty, value);
    }

    /// <summary>
    ///     Handles changes to the FocusPriority property.
    /// </summary>
    private static void FocusPriorityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      DependencyObject element = sender;
      if (element != null)
        SiCFocusTreeHelper.UpdateHandler(sender, (int)args.NewValue);
    }


    /// <summary>
    ///     FocusedElement attached dependency property
    /// </summary>
    public static readonly DependencyProperty FocusedElementProperty =
        DependencyProperty.RegisterAttached("FocusedElement", typeof(IInputElement), typeof(SiCFocusTreeManager),
            new FrameworkPropertyMetadata((PropertyChangedCallback)(null)));

    /// <summary>
    ///     Gets the FocusedElement property.
    /// </summary>
    /// <param name="obj">obj</param>
    [Description("Element auf das der Focus beim Sichtbar werden des Elements gesetzt wird")]
    public static IInputElement GetFocusedElement(DependencyObject obj)
    {
      return (IInputElement)obj.GetValue(FocusedElementProperty);
    }

    /// <summary>
    ///     Sets the FocusedElement property.
    /// </summary>
    /// <param name="obj">obj</param>
    /// <param name="value">value</param>
    public static void SetFocusedElement(DependencyObject obj, IInputElement value)
    {
      obj.SetValue(FocusedElementProperty, value);
    }


    /// <summary>
    ///     Focusable attached dependency property
    /// </summary>
    public static readonly DependencyProperty FocusableProperty =
        DependencyProperty.RegisterAttached("Focusable", typeof(Nullable<bool>), typeof(SiCFocusTreeManager),
            new FrameworkPropertyMetadata((PropertyChangedCallback)(null)));

    /// <summary>
    ///     Gets the Focusable property.
    /// </summary>
    /// <param name="obj">obj</param>
    [Description("Bestimmt ob Focus beim Sichtbar werden des Elements auf dieses Element gesetzt wird")]
    public static bool? GetFocusable(DependencyObject obj)
    {
      return (bool?)obj.GetValue(FocusableProperty);
    }

    /// <summary>
    ///     Sets the Focusable property.
    /// </summary>
    /// <param name="obj">obj</param>
    /// <param name="value">value</param>
    public static void SetFocusable(DependencyObject obj, bool? value)
    {
      obj.SetValue(FocusableProperty, value);
    }

    /// <summary>
    ///     Delay attached dependency property
    /// </summary>
    public static readonly DependencyProperty DelayProperty =
      DependencyProperty.RegisterAttached("Delay", typeof(TimeSpan), typeof(SiCFocusTreeManager),
          new FrameworkPropertyMetadata(TimeSpan.Zero));

    /// <summary>
    ///     Gets the Delay property.
    /// </summary>
    /// <param name="obj">obj</param>
    [Description("Verzögerungszeit zum setzen des Focus")]
	public static TimeSpan GetDelay(DependencyObject obj)
    {
      return (TimeSpan)obj.GetValue(DelayProperty);
    }

    /// <summary>
    ///     Sets the Delay property.
    /// </summary>
    /// <param name="obj">obj</param>
    /// <param name="value">value</param>
    public static void SetDelay(DependencyObject obj, TimeSpan value)
    {
      obj.SetValue(DelayProperty, value);
    }



    /// <summary>
    /// Private attached slot holding the manager that FindRootManager created for a root visual.
    /// </summary>
    static readonly DependencyProperty FocusTreeManagerProperty =
        DependencyProperty.RegisterAttached("FocusTreeManager", typeof(SiCFocusTreeManager), typeof(SiCFocusTreeManager),
            new FrameworkPropertyMetadata(null, FocusTreeManagerPropertyChanged));



    static SiCFocusTreeManager GetFocusTreeManager(DependencyObject obj)
    {
      return (SiCFocusTreeManager)obj.GetValue(FocusTreeManagerProperty);
    }

    static void SetFocusTreeManager(DependencyObject obj, SiCFocusTreeManager value)
    {
      obj.SetValue(FocusTreeManagerProperty, value);
    }

    private static void FocusTreeManagerPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
      if (args.OldValue == args.NewValue) return;

      DependencyObject element = sender;
      if (element == null) throw new InvalidCastException("Type of sender must be a DependencyObject");

      if (args.OldValue != null)
        ((SiCFocusTreeManager)args.OldValue).Detach(element);
      if (args.NewValue != null)
        ((SiCFocusTreeManager)args.NewValue).Attach(element);
    }
    #endregion



    #region Member

    /// <summary>
    /// Pending helper shared by all managers. It is cleared by any keyboard focus change, a
    /// successful focus or detaching that helper.
    /// </summary>
    static SiCFocusTreeHelper _newFocus;

    static SiCFocusTreeManager()
    {
      // A class handler sees GotKeyboardFocus on every UIElement, so roots need no subscriptions
      // of their own.
      EventManager.RegisterClassHandler(typeof(UIElement), Keyboard.GotKeyboardFocusEvent,
        new RoutedEventHandler(UIElement_GotFocus));
    }
    #endregion

    #region TreeManager


    /// <summary>
    /// Root this manager is stored on; SetChildFocus focuses it when no helper succeeds.
    /// </summary>
    private DependencyObject _attachObject;

    private void Attach(DependencyObject attachObject)
    {
      _attachObject = attachObject;

      UIElement uie = attachObject as UIElement;
      if (uie != null)
        uie.LayoutUpdated += new EventHandler(uie_LayoutUpdated);
    }

    private void Detach(DependencyObject attachObject)
    {
      _attachObject = null;

      UIElement uie = attachObject as UIElement;
      if (uie != null)
        uie.LayoutUpdated -= new EventHandler(uie_LayoutUpdated);
    }

    private void uie_LayoutUpdated(object sender, EventArgs e)
    {
      if (_newFocus != null)
      {
        // The retry runs at ApplicationIdle, and the null check inside the callback is needed
        // because a focus change may clear _newFocus before the queued call runs. No parent is
        // passed, so the helper is always eligible.
        _newFocus.AttachObject.Dispatcher.BeginInvoke(
           new Action(delegate ()
           {
             if (_newFocus != null)
               _newFocus.SetFocus();
           }),
              System.Windows.Threading.DispatcherPriority.ApplicationIdle);
      }
    }

    /// <summary>
    /// Registered helpers in ascending priority order, created on first registration.
    /// </summary>
    private List<SiCFocusTreeHelper> _treeHelperList;

    /// <summary>
    /// Ignores duplicates and sorts again after each add. If keyboard focus sits on the new element
    /// or one of its visual ancestors, focus is pushed at once to the best helper at or under that
    /// element, so a prioritized child that appears late still takes focus.
    /// </summary>
    private void Register(SiCFocusTreeHelper focusTreeHelper)
    {
      if (_treeHelperList == null)
        _treeHelperList = new List<SiCFocusTreeHelper>();

      if (!_treeHelperList.Contains(focusTreeHelper))
      {
        _treeHelperList.Add(focusTreeHelper);
        _treeHelperList.Sort();

        DependencyObject attachObject = focusTreeHelper.AttachObject;
        if (IsFocusedInParentPath(attachObject))
        {
          SetChildFocus(attachObject as UIElement);
        }
      }
    }

    private void Unregister(SiCFocusTreeHelper focusTreeHelper)
    {
      if (_treeHelperList == null) return;
      // Removing an item keeps the rest sorted, so no sort is needed.
      _treeHelperList.Remove(focusTreeHelper);
    }


    /// <summary>
    /// Returns the first manager found on a visual parent; the starting element's own manager is
    /// not checked. At the top node it uses the node only if SiCVisualTreeTools.GetRootVisual
    /// returns the node itself, creating a manager there when create is true. Otherwise it returns
    /// null, and the helper stays unregistered until a later layout pass finds a root.
    /// </summary>
    private static SiCFocusTreeManager FindRootManager(DependencyObject parent, bool create)
    {
      while (parent != null)
      {
        DependencyObject parentVisual = VisualTreeHelper.GetParent(parent);
        if (parentVisual != null)
        {
          SiCFocusTreeManager manager = GetFocusTreeManager(parentVisual);
          if (manager != null) return manager;
        }
        else
        {
          if (SiCVisualTreeTools.GetRootVisual(parent) == parent)
          {
            SiCFocusTreeManager manager = GetFocusTreeManager(parent);
            if (manager == null && create)
            {
              manager = new SiCFocusTreeManager();
              SetFocusTreeManager(parent, manager);
            }
            return manager;
          }
        }

        parent = parentVisual;
      }

      return null;
    }
    #endregion

    #region FocusTreeHandling
    /// <summary>
    /// Runs for each UIElement on the event route but only looks at NewFocus, so focus is passed on
    /// only when the newly focused element itself holds a manager. Every focus change first cancels
    /// the pending retry.
    /// </summary>
    private static void UIElement_GotFocus(object sender, RoutedEventArgs e)
    {
      _newFocus = null;

      KeyboardFocusChangedEventArgs kfchange = e as KeyboardFocusChangedEventArgs;
      if (kfchange == null) return;

      DependencyObject element = kfchange.NewFocus as DependencyObject;
      if (element != null)
      {
        SiCFocusTreeManager treeManager = GetFocusTreeManager(element);
        if (treeManager != null)
          treeManager.SetChildFocus(kfchange.NewFocus as UIElement);
      }
    }

    /// <summary>
    /// True when the focused element is element or a visual ancestor of it; focus on a Window and a
    /// helper on a TextBox inside it gives true.
    /// </summary>
    private static bool IsFocusedInParentPath(DependencyObject element)
    {
      if (element == null) return false;
      IInputElement focusElement = Keyboard.FocusedElement;
      if (focusElement == null) return false;

      for (DependencyObject visual = element; visual != null;
            visual = VisualTreeHelper.GetParent(visual))
      {
        if (visual == focusElement)
          return true;
      }

      return false;
    }

    /// <summary>
    /// Walks from the end of the ascending list, so the highest priority comes first, and stops at
    /// the first success. With no helpers, or none succeeding, the root itself is focused.
    /// </summary>
    private void SetChildFocus(UIElement parent)
    {
      if (_treeHelperList != null)
      {
        int count = _treeHelperList.Count;
        if (count > 0)
        {
          for (int i = count - 1; i >= 0; i--)
          {
            SiCFocusTreeHelper helper = _treeHelperList[i];
            if (helper.SetFocus(parent))
            {
              return;
            }
          }
        }
      }

      IInputElement ie = _attachObject as IInputElement;
      if (ie != null)
        ie.Focus();
    }
    #endregion
  }
}
