/*
 * Attaches a helper object to WPF elements through attached properties, so that a change of the
 * attached Visibility runs visual-state transitions before the element's real Visibility is
 * applied. Setting any of the attached properties creates the helper the first time and stores it
 * on the element. UpdateVisibility works out a target from the attached value, CanVisible,
 * QueryVisible subscribers and an enclosing helper. It then walks the visual tree to build
 * StateHelper entries for matching VisualStateGroups or nested helpers, and starts their
 * transitions. A hidden or collapsed target is written to the element only once every entry
 * reports completion through OnStateCompleted, which also raises Completed.
 */
using FenraNo.Animation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace FenraNo.Behaviors {
  public class SiCAnimatableVisibility : SiIOpenAnimationSource {
    /// <summary>
    /// Sentinel outside the three defined Visibility values; the fields below compare against it to
    /// mean "not yet computed".
    /// </summary>
    private const Visibility VisibilityUndef = (Visibility)255;
    /// <summary>
    /// Used whenever VisibilityGroup is null or empty: a single group that both sets states and
    /// listens, covering all three visibilities.
    /// </summary>
    private static readonly SiCAnimatableVisibility.Group[] DefaultVisibilityGroups;

    /// <summary>
    /// Target of the last UpdateVisibility pass. A nested helper reads its parent's value here, and
    /// OnStateCompleted writes it to the element once the transitions finish.
    /// </summary>
    internal Visibility newVisibility = VisibilityUndef;
    /// <summary>
    /// Last target handed to the state helpers; an unforced pass skips re-registration while the
    /// new target equals it.
    /// </summary>
    private Visibility _oldVisibility = VisibilityUndef;
    /// <summary>
    /// Fallback captured from the element's own Visibility the first time the attached value is
    /// undefined.
    /// </summary>
    private Visibility _defaultVisibility = VisibilityUndef;
    private readonly FrameworkElement _attachedElement;
    private SiCAnimatableVisibility.Group[] groups = SiCAnimatableVisibility.DefaultVisibilityGroups;
    /// <summary>
    /// Re-entrancy guard. UpdateVisibility and the property-changed callbacks do nothing while it
    /// is set, so values written during an update or during helper creation cannot start a nested
    /// update.
    /// </summary>
    private bool _supressUpdate;
    /// <summary>
    /// One entry per driven VisualStateGroup or listening child helper found by the last
    /// registration; UpdateVisibilityHandlers rebuilds it.
    /// </summary>
    private List<SiCAnimatableVisibility.StateHelper> stateHelpers = new List<SiCAnimatableVisibility.StateHelper>();
    /// <summary>
    /// Enclosing helper that registered this one as a listening child. While that helper's element
    /// is an ancestor and its target is not Visible, this element is kept hidden too.
    /// </summary>
    private SiCAnimatableVisibility _visibleParent;

    /// <summary>
    /// Group is a struct, so the array elements exist without construction and are filled in place.
    /// The value 7 sets bits 1, 2 and 4, which ParseVisibilityGroups maps to Visible, Hidden and
    /// Collapsed.
    /// </summary>
    static SiCAnimatableVisibility() {
      DefaultVisibilityGroups = new SiCAnimatableVisibility.Group[1];
      DefaultVisibilityGroups[0].groupName = "AnimatableVisibilityStates";
      DefaultVisibilityGroups[0].visibilities = 7;
      DefaultVisibilityGroups[0].mode = SiCAnimatableVisibility.GroupMode.SetState | SiCAnimatableVisibility.GroupMode.Listen;
    }

    /// <summary>
    /// The element is used later for every lookup. If it is not loaded yet, the state is applied
    /// again on Loaded, when its template and visual children exist.
    /// </summary>
    private SiCAnimatableVisibility(FrameworkElement attachedElement) {
      if (attachedElement == null) throw new ArgumentNullException("attachedFrameworkElement");
      _attachedElement = attachedElement;
      if (!attachedElement.IsLoaded)
        attachedElement.Loaded += attachedElement_Loaded;
    }

    /// <summary>
    /// The resolved value only chooses the animate flag: a Visible value animates, while any other
    /// value applies the hidden state without animation.
    /// </summary>
    void attachedElement_Loaded(object sender, RoutedEventArgs e) {
      Visibility value = GetVisibility(_attachedElement);
      value = (value == VisibilityUndef) ? _attachedElement.Visibility : value;
      this.UpdateVisibility(value == Visibility.Visible, false);
    }

    /// <summary>
    /// Callers set this instead of UIElement.Visibility, and it defaults to Visible. Its change
    /// callback starts an animated update rather than writing the element's Visibility directly.
    /// </summary>
    public static readonly DependencyProperty VisibilityProperty = DependencyProperty.RegisterAttached(
      "Visibility", typeof(Visibility), typeof(SiCAnimatableVisibility),
      new PropertyMetadata(Visibility.Visible, new PropertyChangedCallback(VisibilityPropertyChanged))
    );

    /// <summary>
    /// DependsOn tells XAML serializers to write VisibilityGroup before this property.
    /// </summary>
    [DependsOn("VisibilityGroup")]
    public static Visibility GetVisibility(UIElement obj) {
      return (Visibility)obj.GetValue(VisibilityProperty);
    }

    public static void SetVisibility(UIElement obj, Visibility value) {
      obj.SetValue(VisibilityProperty, value);
    }

    /// <summary>
    /// Passes initVisibility false because the attached value was just set, so helper creation must
    /// not overwrite it with the element's current Visibility. A helper created here has already
    /// run a forced update without animation.
    /// </summary>
    private static void VisibilityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
      FrameworkElement element = sender as FrameworkElement;
      if (element != null) {
        SiCAnimatableVisibility helper = GetInitializedAnimatableVisibilityHelper(element, false);
        if (!helper._supressUpdate) helper.OnVisibilityChanged((Visibility)args.OldValue, (Visibility)args.NewValue);
      }
    }

    /// <summary>
    /// Any real change starts an animated, unforced update. The values are only compared here,
    /// because UpdateVisibility reads the attached value again itself.
    /// </summary>
    void OnVisibilityChanged(Visibility oldValue, Visibility newValue) {
      if (oldValue != newValue) this.UpdateVisibility(true, false);
    }

    internal void UpdateVisibility() {
      this.UpdateVisibility(true, false);
    }

    /// <summary>
    /// Returns false when the guard skips the pass or transitions are still running, and true once
    /// the result has been applied. The target is Visible only when the value is Visible,
    /// CanVisible is true, QueryVisible subscribers agree and an ancestor VisibleParent also
    /// targets Visible. Otherwise the target is a non-Visible attached value or
    /// DefaultHiddenVisibility. Example: attached Visible with CanVisible false gives
    /// DefaultHiddenVisibility, which is Collapsed unless set.
    /// </summary>
    private bool UpdateVisibility(bool animate, bool force) {
      if (_supressUpdate) return false;
      _supressUpdate = true;
      try {
        UIElement uiElement = _attachedElement;
        if (uiElement != null) {
          Visibility visibility = SiCAnimatableVisibility.GetVisibility(uiElement);
          // The value is undefined only when the attached property holds the sentinel. In that
          // case the remembered default is used, or on first use the element's current Visibility,
          // which is then cached.
          if (visibility == VisibilityUndef) visibility = _defaultVisibility;
          if (visibility == VisibilityUndef) _defaultVisibility = visibility = uiElement.Visibility;

          // Cleared before resolving; while it is undefined, a child helper treats this one as
          // unresolved and asks it to update.
          newVisibility = VisibilityUndef;
          bool visible = visibility == Visibility.Visible && SiCAnimatableVisibility.GetCanVisible(uiElement);
          // Subscribers are asked even when visible is false, and they can only veto: the target
          // is Visible only if both agree.
          if (GetQueryVisible(visible) && visible) {
            newVisibility = Visibility.Visible;
            if (VisibleParent != null) {
              var parent = VisibleParent._attachedElement;
              // The parent constrains this element only while its own element is a visual
              // ancestor; if the element is outside that subtree, the parent is ignored.
              if (parent != null && parent.IsAncestorOf(uiElement)) {
                // An unresolved parent is resolved first, without animation. That call returns at
                // once if the parent is itself in the middle of an update, because of the parent's
                // guard.
                if (VisibleParent.newVisibility == VisibilityUndef)
                  VisibleParent.UpdateVisibility(false, false);
                if (VisibleParent.newVisibility != Visibility.Visible)
                  newVisibility = SiCAnimatableVisibility.GetDefaultHiddenVisibility(uiElement);
              }
            }
          }
          else if (visibility != Visibility.Visible)
            newVisibility = visibility;
          else
            newVisibility = SiCAnimatableVisibility.GetDefaultHiddenVisibility(uiElement);
          // Re-registration runs only when the target changed, or on a forced call such as helper
          // creation or a group change.
          if (force || _oldVisibility != newVisibility) {
            _oldVisibility = newVisibility;
            UpdateVisibilityHandlers(newVisibility);
            // Showing is applied at once so the show transition plays on a visible element. Hiding
            // is left to OnStateCompleted, so a hide transition also plays before the element
            // disappears.
            if (newVisibility == Visibility.Visible) {
              uiElement.Visibility = Visibility.Visible;
            }
            // Each entry is told the new target. An animated pass that leaves any entry unfinished
            // returns false, and the completion callbacks apply the real Visibility later.
            if (stateHelpers.Count > 0) {
              foreach (SiCAnimatableVisibility.StateHelper helper in stateHelpers)
                helper.UpdateVisibilityState(newVisibility, animate);
              if (animate && !IsCompleted) return false;
            }
            else
              _oldVisibility = VisibilityUndef;
          }
        }
        // Reached when nothing is pending. If every entry reports completion, this applies
        // newVisibility to the element and raises Completed.
        OnStateCompleted(null);
      }
      finally {
        // Cleared in finally, so an exception thrown during a transition does not leave the helper
        // ignoring all later updates.
        _supressUpdate = false;
      }
      return true;
    }

    /// <summary>
    /// Names the element whose VisualStateGroups are read instead of the root found by
    /// GetTemplateRoot. It is also the element passed to GoToElementState.
    /// </summary>
    [Description("Hier kann man das Element angeben wo die VisualStateGroups dranhängen")]
    public static FrameworkElement GetVisualStateRoot(DependencyObject obj) {
      return (FrameworkElement)obj.GetValue(VisualStateRootProperty);
    }
    public static void SetVisualStateRoot(DependencyObject obj, FrameworkElement value) {
      obj.SetValue(VisualStateRootProperty, value);
    }

    public static readonly DependencyProperty VisualStateRootProperty = DependencyProperty.RegisterAttached(
     "VisualStateRoot", typeof(FrameworkElement), typeof(SiCAnimatableVisibility),
     new FrameworkPropertyMetadata(null,new PropertyChangedCallback(VisualStateRootPropertyChanged))
    );

    /// <summary>
    /// Ensures a helper exists on the element; creating one runs the first forced update.
    /// </summary>
    private static void VisualStateRootPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
      FrameworkElement element = sender as FrameworkElement;
      if (element != null) {
        SiCAnimatableVisibility helper = GetInitializedAnimatableVisibilityHelper(element);
      }
    }

    public static string GetVisibilityGroup(UIElement obj) {
      return (string)obj.GetValue(VisibilityGroupProperty);
    }

    public static void SetVisibilityGroup(UIElement obj, string value) {
      obj.SetValue(VisibilityGroupProperty, value);
    }

    /// <summary>
    /// Entries are separated by ';'. Each entry has an optional prefix, '?' for listen only or '!'
    /// for set state only, then an optional 'Control.' prefix, the group name, and optionally ':'
    /// followed by visibilities.
    /// </summary>
    public static readonly DependencyProperty VisibilityGroupProperty = DependencyProperty.RegisterAttached(
      "VisibilityGroup", typeof(string), typeof(SiCAnimatableVisibility),
      new PropertyMetadata(null, new PropertyChangedCallback(VisibilityGroupPropertyChanged))
    );

    /// <summary>
    /// Parsing replaces the group table. A forced update then rebuilds every registration, and it
    /// animates only while the element is currently visible.
    /// </summary>
    private static void VisibilityGroupPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
      FrameworkElement element = sender as FrameworkElement;
      if (element != null) {
        SiCAnimatableVisibility helper = GetInitializedAnimatableVisibilityHelper(element);
        helper.ParseVisibilityGroups((string)args.NewValue);
        helper.UpdateVisibility(helper._attachedElement.IsVisible, true);
      }
    }

    /// <summary>
    /// Example: "?Panel.Fade:vh;States" gives a listen-only group Fade for control Panel with bits
    /// 1|2, and a group States that sets and listens with all three bits. An unknown visibility
    /// token throws FormatException after groups has been reset, so the default table stays in
    /// place.
    /// </summary>
    private void ParseVisibilityGroups(string str) {
      groups = DefaultVisibilityGroups;
      if (String.IsNullOrEmpty(str)) return;
      string[] groupStrs = str.Split(';');
      SiCAnimatableVisibility.Group[] newGroups = new SiCAnimatableVisibility.Group[groupStrs.Length];
      for (int i = 0; i < groupStrs.Length; i++) {
        string gstr = groupStrs[i];
        if (gstr.StartsWith("?")) {
          newGroups[i].mode = SiCAnimatableVisibility.GroupMode.Listen;
          gstr = gstr.Substring(1);
        }
        else if (gstr.StartsWith("!")) {
          newGroups[i].mode = SiCAnimatableVisibility.GroupMode.SetState;
          gstr = gstr.Substring(1);
        }
        else {
          newGroups[i].mode = SiCAnimatableVisibility.GroupMode.SetState | SiCAnimatableVisibility.GroupMode.Listen;
        }
        int pos = gstr.IndexOf(':');
        if (pos >= 0) {
          string visStr = gstr.Substring(pos + 1);
          string[] visStrs = visStr.Split(',');
          // A single token of up to three characters is read as letter codes, so "vc" means v and
          // c. A longer single token such as "hidden" is read as one word.
          if (visStrs.Length == 1 && visStrs[0].Length <= 3) {
            visStr = visStrs[0];
            visStrs = new string[visStr.Length];
            for (int j = 0; j < visStr.Length; j++) visStrs[j] = visStr[j].ToString();
          }
          gstr = gstr.Substring(0, pos);
          foreach (string s in visStrs) {
            // Each bit is 1 shifted by the Visibility enum value: Visible 0 gives 1, Hidden 1
            // gives 2 and Collapsed 2 gives 4. This matches the 1 << (byte)visibility tests in
            // RegisterVisualState.
            switch (s.ToLower(System.Globalization.CultureInfo.InvariantCulture)) {
            case "v": case "visible": newGroups[i].visibilities |= 1; break;
            case "h": case "hidden": newGroups[i].visibilities |= 2; break;
            case "c": case "collapsed": newGroups[i].visibilities |= 4; break;
              default: throw new FormatException(String.Format("Wrong format in '{0}' -> '{1}'", str, groupStrs[i]));
            }
          }
        }
        else {
          newGroups[i].visibilities = 7;
        }
        // The control prefix is split off after the visibility part has been cut away, so only the
        // name part is searched for the dot.
        pos = gstr.IndexOf('.');
        if (pos >= 0) {
          newGroups[i].controlName = gstr.Substring(0, pos);
          newGroups[i].groupName = gstr.Substring(pos + 1);
        }
        else
          newGroups[i].groupName = gstr;
      }
      groups = newGroups;
    }

    /// <summary>
    /// Returns the bits of the first group whose name matches, whose control name is empty, equals
    /// control.Name or faces a null control, and whose mode contains every requested bit. A name
    /// match with the wrong mode yields 0x8000 unless a later group fits. That value is nonzero, so
    /// RegisterVisualState still counts the group as known, but it contains none of the three
    /// visibility bits.
    /// </summary>
    private int GetAvailableStates(FrameworkElement control, string groupName, GroupMode mode) {
      int visibilities = 0;
      foreach (SiCAnimatableVisibility.Group ag in groups) {
        if (groupName == ag.groupName && (String.IsNullOrEmpty(ag.controlName) || control == null || ag.controlName == control.Name)) {
          if (mode == (ag.mode & mode)) {
            return ag.visibilities;
          }
          else {
            visibilities = 0x8000;
          }
        }
      }
      return visibilities;
    }

    /// <summary>
    /// Visibility used for hiding when the attached value is Visible but the element must not show;
    /// it defaults to Collapsed.
    /// </summary>
    public static Visibility GetDefaultHiddenVisibility(DependencyObject obj) {
      return (Visibility)obj.GetValue(DefaultHiddenVisibilityProperty);
    }

    public static void SetDefaultHiddenVisibility(DependencyObject obj, Visibility value) {
      obj.SetValue(DefaultHiddenVisibilityProperty, value);
    }

    public static readonly DependencyProperty DefaultHiddenVisibilityProperty = DependencyProperty.RegisterAttached(
      "DefaultHiddenVisibility", typeof(Visibility), typeof(SiCAnimatableVisibility),
      new FrameworkPropertyMetadata(Visibility.Collapsed, new PropertyChangedCallback(DefaultHiddenVisibilityPropertyChanged))
    );

    /// <summary>
    /// A change re-evaluates with animation, unless an update is already running.
    /// </summary>
    private static void DefaultHiddenVisibilityPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
      FrameworkElement element = sender as FrameworkElement;
      if (element != null) {
        SiCAnimatableVisibility helper = GetInitializedAnimatableVisibilityHelper(element);
        if (!helper._supressUpdate) helper.UpdateVisibility(true, false);
      }
    }

    public static bool GetCanVisible(DependencyObject obj) {
      return (bool)obj.GetValue(CanVisibleProperty);
    }

    public static void SetCanVisible(DependencyObject obj, bool value) {
      obj.SetValue(CanVisibleProperty, value);
    }

    /// <summary>
    /// While CanVisible is false, the element stays at DefaultHiddenVisibility even if the attached
    /// Visibility is Visible.
    /// </summary>
    public static readonly DependencyProperty CanVisibleProperty = DependencyProperty.RegisterAttached(
      "CanVisible", typeof(bool), typeof(SiCAnimatableVisibility),
      new FrameworkPropertyMetadata(true, new PropertyChangedCallback(CanVisibleOrHiddenPropertyChanged))
    );

    /// <summary>
    /// Set by a parent's StateHelper when this helper is registered as a listening child. A change
    /// re-evaluates, because the parent's target may now constrain this element.
    /// </summary>
    internal SiCAnimatableVisibility VisibleParent {
      get { return _visibleParent; }
      set {
        if (_visibleParent == value) return;
        _visibleParent = value;
        this.UpdateVisibility(true, false);
      }
    }

    private static void CanVisibleOrHiddenPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
      FrameworkElement element = sender as FrameworkElement;
      if (element != null) {
        SiCAnimatableVisibility helper = GetInitializedAnimatableVisibilityHelper(element);
        if (!helper._supressUpdate) helper.UpdateVisibility(true, false);
      }
    }

    /// <summary>
    /// Holds the helper instance for each element. RegisterChildHelper reads it with
    /// ReadLocalValue, so only a helper set on that element itself counts.
    /// </summary>
    internal static readonly DependencyProperty AnimatableVisibilityHelperProperty =
      DependencyProperty.RegisterAttached("AnimatableVisibilityHelper", typeof(SiCAnimatableVisibility), typeof(SiCAnimatableVisibility), new PropertyMetadata(null));

    internal static SiCAnimatableVisibility GetAnimatableVisibilityHelper(DependencyObject obj) {
      return (SiCAnimatableVisibility)obj.GetValue(AnimatableVisibilityHelperProperty);
    }

    internal static void SetAnimatableVisibilityHelper(DependencyObject obj, SiCAnimatableVisibility value) {
      obj.SetValue(AnimatableVisibilityHelperProperty, value);
    }

    /// <summary>
    /// initVisibility is true only when the attached Visibility has no local value. In that case it
    /// is seeded from the element's real Visibility, so the default Visible does not override an
    /// element that is already hidden.
    /// </summary>
    internal static SiCAnimatableVisibility GetInitializedAnimatableVisibilityHelper(FrameworkElement element) {
      return GetInitializedAnimatableVisibilityHelper(element, element.ReadLocalValue(VisibilityProperty) == DependencyProperty.UnsetValue);
    }
    /// <summary>
    /// The guard is set while the helper is stored and the value seeded, because SetCurrentValue
    /// raises VisibilityPropertyChanged, which would otherwise find the new helper and update it. A
    /// forced update without animation then registers the states and applies the current value at
    /// once.
    /// </summary>
    private static SiCAnimatableVisibility GetInitializedAnimatableVisibilityHelper(FrameworkElement element, bool initVisibility) {
      SiCAnimatableVisibility helper = SiCAnimatableVisibility.GetAnimatableVisibilityHelper(element);
      if (helper == null) {
        helper = new SiCAnimatableVisibility(element);
        helper._supressUpdate = true;
        SiCAnimatableVisibility.SetAnimatableVisibilityHelper(element, helper);
        if (initVisibility) element.SetCurrentValue(VisibilityProperty, element.Visibility);
        helper._supressUpdate = false;
        helper.UpdateVisibility(false, true);
      }
      return helper;
    }

    /// <summary>
    /// Registrations are rebuilt from scratch on each changed target. The attached element itself
    /// is always searched for states, even if a helper on it listens.
    /// </summary>
    private void UpdateVisibilityHandlers(Visibility visibility) {
      UnregisterAll();
      if (_attachedElement != null) {
        RegisterControl(_attachedElement, visibility, true);
      }
    }

    /// <summary>
    /// A childless element that is not being collapsed gets its template applied, so its root and
    /// state groups can be found. If the control carries its own matching listening helper, that
    /// helper takes over the whole subtree. Otherwise the control's states are registered and the
    /// search continues into its children.
    /// </summary>
    private void RegisterControl(FrameworkElement control, Visibility visibility, bool forceChildren) {
      if (VisualTreeHelper.GetChildrenCount(control) == 0 && visibility != Visibility.Collapsed) control.ApplyTemplate();
      if (forceChildren || !RegisterChildHelper(control, visibility)) {
        RegisterVisualState(control, visibility);
        RegisterChildren(control, visibility);
      }
    }

    /// <summary>
    /// Children that are not FrameworkElements are passed through, so FrameworkElements below them
    /// are still reached.
    /// </summary>
    private void RegisterChildren(DependencyObject parent, Visibility visibility) {
      FrameworkElement element;
      foreach (DependencyObject child in SiCVisualTreeTools.GetChildren(parent)) {
        element = child as FrameworkElement;
        if (element != null) RegisterControl(element, visibility, false);
        else RegisterChildren(child, visibility);
      }
    }

    /// <summary>
    /// A child helper is linked only when one of its listen groups is fully driven here, meaning
    /// the SetState lookup returns exactly 7, all three visibilities. The linked child gets a
    /// StateHelper that sets its VisibleParent and waits for its Completed event.
    /// </summary>
    private bool RegisterChildHelper(FrameworkElement control, Visibility visibility) {
      if (_attachedElement == control) return false;
      SiCAnimatableVisibility helper = control.ReadLocalValue(AnimatableVisibilityHelperProperty) as SiCAnimatableVisibility;
      if (helper != null) {
        foreach (SiCAnimatableVisibility.Group ag in helper.groups) {
          if ((ag.mode & GroupMode.Listen) != 0) {
            int visiblilities = GetAvailableStates(control, ag.groupName, GroupMode.SetState);
            if (visiblilities == 7) {
              var stateHelper = new SiCAnimatableVisibility.StateHelper(this, helper);
              stateHelpers.Add(stateHelper);
              return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Returns true if any group on the template root has a name known to this helper, even one not
    /// usable for this target. For the first group that permits the target, a state is chosen by
    /// name suffix; for a non-Visible target, a Hidden or Collapsed state is kept as a fallback.
    /// Example: target Collapsed, states FadeVisible and FadeHidden, bits 7: FadeHidden is used.
    /// The break means at most one group is registered per control.
    /// </summary>
    private bool RegisterVisualState(FrameworkElement control, Visibility visibility) {
      FrameworkElement templateRoot = SiCAnimatableVisibility.GetTemplateRoot(control);
      bool goOn = false;
      if (templateRoot != null) {
        var templateGroups = templateRoot.ReadLocalValue(VisualStateManager.VisualStateGroupsProperty) as IList<VisualStateGroup>;
        if (templateGroups != null) {
          int visiblilities;
          VisualState visualState;
          Visibility stateVisibility;
          SiCAnimatableVisibility.StateHelper stateHelper;
          foreach (VisualStateGroup group in templateGroups) {
            visiblilities = GetAvailableStates(control, group.Name, GroupMode.SetState);
            if (visiblilities != 0) goOn = true;
            if ((visiblilities & (1 << (byte)visibility)) == 0)
              continue;
            visualState = null;
            foreach (VisualState state in group.States) {
              if (state.Name.EndsWith("Hidden"))
                stateVisibility = Visibility.Hidden;
              else if (state.Name.EndsWith("Visible"))
                stateVisibility = Visibility.Visible;
              else if (state.Name.EndsWith("Collapsed"))
                stateVisibility = Visibility.Collapsed;
              else
                continue;
              if ((visiblilities & (1 << (byte)stateVisibility)) == 0)
                continue;
              if (stateVisibility == visibility) {
                visualState = state;// perfect match
                break;
              }
              else if (visibility != Visibility.Visible && stateVisibility != Visibility.Visible) // record it for fallback visibility
                visualState = state;
            }
            // A group with no usable state still gets an entry with a null state, and that entry
            // counts as completed at once.
            stateHelper = new SiCAnimatableVisibility.StateHelper(this, control, visualState, group);
            stateHelpers.Add(stateHelper);
            break;
          }
        }
      }
      return goOn;
    }

    /// <summary>
    /// Disposing detaches event handlers, so storyboards and groups of the previous target cannot
    /// report completion for the new one.
    /// </summary>
    private void UnregisterAll() {
      for (int i = stateHelpers.Count - 1; i >= 0; i--) {
        stateHelpers[i].Dispose();
        stateHelpers.RemoveAt(i);
      }
    }

    /// <summary>
    /// Called by each entry as it finishes and at the end of an update; it acts only when all
    /// entries are done. In design mode the element's own Visibility is left unchanged, but
    /// Completed is still raised.
    /// </summary>
    private void OnStateCompleted(SiCAnimatableVisibility.StateHelper stateHelper) {
      if (!IsCompleted) return;
      if (newVisibility != VisibilityUndef) {
        UIElement uiElement = _attachedElement;
        if (uiElement != null) {
          if (!DesignerProperties.GetIsInDesignMode(_attachedElement)) uiElement.Visibility = newVisibility;
        }
      }
      if (Completed != null) Completed(this, EventArgs.Empty);
    }

    /// <summary>
    /// An empty list counts as completed, so a pass without registered states finishes at once.
    /// </summary>
    private bool IsCompleted {
      get {
        foreach (SiCAnimatableVisibility.StateHelper helper in stateHelpers) {
          if (!helper.IsCompleted) return false;
        }
        return true;
      }
    }

    [Flags]
    private enum GroupMode {
      None = 0,
      SetState = 1,
      Listen = 2,
    }

    /// <summary>
    /// visibilities uses bit 1 for Visible, 2 for Hidden and 4 for Collapsed. A null controlName
    /// matches any control.
    /// </summary>
    private struct Group {
      public GroupMode mode;
      public string controlName;
      public string groupName;
      public int visibilities;
    }

    /// <summary>
    /// Either drives one VisualState of a group on a control, or forwards to a listening child
    /// helper. isCompleted is null before anything happens, false once a state change has started,
    /// and true when finished.
    /// </summary>
    private class StateHelper : IDisposable {
      private SiCAnimatableVisibility animatableVisibility;
      private SiCAnimatableVisibility childAnimatableVisibility;
      private FrameworkElement control;
      private VisualState state;
      private VisualState oldState;
      private VisualStateGroup group;
      private EventHandler handler;
      EventHandler<VisualStateChangedEventArgs> stateChangingHandler;
      EventHandler<VisualStateChangedEventArgs> stateChangedHandler;

      public bool IsCompleted {
        get { bool? completed = isCompleted; return (completed ?? false); }
      }
      private bool? isCompleted;

      /// <summary>
      /// With a state, completion is tracked through the group's change events and, if the
      /// storyboard has children, through the storyboard's Completed event. Without a state, the
      /// entry is complete at once.
      /// </summary>
      public StateHelper(SiCAnimatableVisibility animatableVisibility, FrameworkElement control, VisualState state, VisualStateGroup group) {
        this.animatableVisibility = animatableVisibility;
        this.state = state;
        this.group = group;
        this.control = control;

        if (state != null) {
          group.CurrentStateChanging += stateChangingHandler = group_CurrentStateChanging;
          group.CurrentStateChanged += stateChangedHandler = group_CurrentStateChanged;
          if (state.Storyboard != null && state.Storyboard.Children.Count > 0) {
            state.Storyboard.Completed += handler = Completed;
          }
        }
        else isCompleted = true;
      }

      /// <summary>
      /// Marks the entry as pending only if it has neither started nor finished, so a finished
      /// entry is not reopened.
      /// </summary>
      void group_CurrentStateChanging(object sender, VisualStateChangedEventArgs e) {
        if (!isCompleted.HasValue) isCompleted = false;
      }

      /// <summary>
      /// A state change completes the entry only when no storyboard handler was attached; otherwise
      /// the storyboard's Completed event decides.
      /// </summary>
      void group_CurrentStateChanged(object sender, VisualStateChangedEventArgs e) {
        if (handler == null && isCompleted != true) {
          isCompleted = true;
          this.animatableVisibility.OnStateCompleted(this);
        }
      }

      /// <summary>
      /// Setting VisibleParent makes the child re-evaluate against this parent's target.
      /// </summary>
      public StateHelper(SiCAnimatableVisibility animatableVisibility, SiCAnimatableVisibility childAnimatableVisibility) {
        this.animatableVisibility = animatableVisibility;
        this.childAnimatableVisibility = childAnimatableVisibility;
        childAnimatableVisibility.VisibleParent = animatableVisibility;
        childAnimatableVisibility.Completed += handler = Completed;
      }

      /// <summary>
      /// For a child entry, the child's own update is tried; a true result means it finished
      /// immediately, and otherwise the child's Completed event finishes this entry. For a state
      /// entry, the control is made visible before a show transition, then the state is requested
      /// through the VisualStateRoot or the control. If no state-change event has set isCompleted
      /// by then, the entry completes here.
      /// </summary>
      public void UpdateVisibilityState(Visibility newValue, bool animate) {
        if (childAnimatableVisibility != null) {
          if (isCompleted != true) {
            if (childAnimatableVisibility.UpdateVisibility(animate, false)) {
              isCompleted = true;
              animatableVisibility.OnStateCompleted(this);
            }
          }
        }
        else {
          if (newValue == Visibility.Visible) control.Visibility = Visibility.Visible;
          if (state != null) {
            FrameworkElement templateRoot = SiCAnimatableVisibility.GetVisualStateRoot(control);
            if (templateRoot != null && state != oldState) {
              VisualStateManager.GoToElementState(templateRoot, state.Name, animate);
              oldState = state;
            }
            else if (control != null) {
              VisualStateManager.GoToState(control, state.Name, animate);
              oldState = state;
            }
          }
          if (!isCompleted.HasValue) {
            isCompleted = true;
            animatableVisibility.OnStateCompleted(this);
          }
        }
      }

      /// <summary>
      /// Shared by storyboard completion and child-helper completion; the check makes each entry
      /// report to OnStateCompleted only once.
      /// </summary>
      void Completed(object sender, EventArgs e) {
        if (isCompleted != true) {
          isCompleted = true;
          animatableVisibility.OnStateCompleted(this);
        }
      }

      /// <summary>
      /// Detaches every handler this entry attached. The fields are nulled, so ToString then
      /// reports the entry as disposed.
      /// </summary>
      public void Dispose() {
        if (childAnimatableVisibility != null) {
          childAnimatableVisibility.Completed -= handler;
          childAnimatableVisibility = null;
        }
        if (state != null) {
          if (state.Storyboard != null) state.Storyboard.Completed -= handler;
          state = null;
        }
        if (group != null) {
          group.CurrentStateChanging -= stateChangingHandler;
          group.CurrentStateChanged -= stateChangedHandler;
          group = null;
        }
      }

      public override string ToString() {
        if (childAnimatableVisibility != null)
          return String.Format("StateHelper [{0}]", childAnimatableVisibility);
        else if (group != null && state != null)
          return String.Format("StateHelper [{0},{1}.{2}]", control.Name, group.Name, state.Name);
        else
          return "StateHelper <disposed>";
      }
    }

    /// <summary>
    /// Adapts the helper to SiIOpenAnimation. ShouldOpen vetoes visibility through QueryVisible,
    /// and IsOpen follows the element's real Visibility after each completed pass.
    /// </summary>
    private class AnimatableOpen : SiIOpenAnimation {
      private readonly SiCAnimatableVisibility _target;
      private bool _shouldOpen;
      private bool _isOpen;

      /// <summary>
      /// Subscribing to QueryVisible already runs an update. Because ShouldOpen starts false, each
      /// query calls SetHidden until it is set.
      /// </summary>
      public AnimatableOpen(SiCAnimatableVisibility target) {
        _target = target;
        target.QueryVisible += target_QueryVisible;
        target.Completed += target_Completed;
      }

      void target_Completed(object sender, EventArgs e) {
        this.IsOpen = _target._attachedElement.Visibility == Visibility.Visible;
      }

      void target_QueryVisible(object sender, SiCQueryVisibleEventArgs e) {
        if (!this.ShouldOpen)
          e.SetHidden();
      }

      public bool ShouldOpen {
        get { return _shouldOpen; }
        set {
          if (_shouldOpen == value) return;
          _shouldOpen = value;
          _target.UpdateVisibility();
        }
      }

      public bool IsOpen {
        get { return _isOpen; }
        private set {
          if (_isOpen == value) return;
          _isOpen = value;
          if (this.IsOpenChanged != null) this.IsOpenChanged(this, EventArgs.Empty);
        }
      }

      public event EventHandler IsOpenChanged;
    }

    public event EventHandler Completed;

    /// <summary>
    /// Lookup order: an explicit VisualStateRoot, then the Content of a UserControl or Window, then
    /// the first visual child.
    /// </summary>
    private static FrameworkElement GetTemplateRoot(FrameworkElement control) {
      FrameworkElement templateRoot = SiCAnimatableVisibility.GetVisualStateRoot(control);
      if (templateRoot != null) return templateRoot;

      UserControl userControl = control as UserControl;
      if (userControl != null) {
        return userControl.Content as FrameworkElement;
      }
      Window window = control as Window;
      if (window != null) {
        return window.Content as FrameworkElement; 
      }
      if (VisualTreeHelper.GetChildrenCount(control) > 0)
        return VisualTreeHelper.GetChild(control, 0) as FrameworkElement;
      return null;
    }

    /// <summary>
    /// Uses the element's Name, or its type name when the Name is blank, to identify the helper in
    /// debug output.
    /// </summary>
    public override string ToString() {
      string name = null;
      if (_attachedElement != null) {
        name = _attachedElement.Name;
        if (String.IsNullOrWhiteSpace(name)) name = _attachedElement.GetType().FullName;
      }
      return (name != null) ? base.ToString() + " '" + name + "'" : base.ToString();
    }

    /// <summary>
    /// Adding or removing a subscriber re-evaluates at once, because the set of vetoes has changed.
    /// </summary>
    internal event SiCQueryVisibleEventHandler QueryVisible {
      add { _queryVisible += value;this.UpdateVisibility(); }
      remove { _queryVisible -= value;this.UpdateVisibility(); }
    }

    /// <summary>
    /// With no subscribers the answer is yes. Otherwise all subscribers share one argument object,
    /// and its final IsPotentialyVisible is returned.
    /// </summary>
    private bool GetQueryVisible(bool wantToGoVisible) {
      if (_queryVisible == null) return true;
      SiCQueryVisibleEventArgs e = new SiCQueryVisibleEventArgs(wantToGoVisible);
      _queryVisible(this, e);
      return e.IsPotentialyVisible;
    }

    private SiCQueryVisibleEventHandler _queryVisible;

    /// <summary>
    /// Re-evaluates only elements that already have a helper; elements without one are left
    /// unchanged.
    /// </summary>
    internal static void UpdateVisibility(UIElement cmdCtrl) {
      SiCAnimatableVisibility helper = GetAnimatableVisibilityHelper(cmdCtrl);
      if (helper != null) helper.UpdateVisibility();
    }

    /// <summary>
    /// Each call creates a new adapter, which subscribes to this helper's events.
    /// </summary>
    public SiIOpenAnimation GetAnimatableOpen() {
      return new AnimatableOpen(this);
    }
  }
}
