/*
 * A trigger action that moves a control to the visual state named by the triggering value. When no
 * explicit target is given, OnTargetChanged searches upward from the associated element for the
 * nearest control with state groups and caches it in StateTarget. Invoke then takes the state name
 * from a DependencyPropertyChangedEventArgs parameter and falls back to DefaultStateName.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Expression.Interactivity;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;

namespace FenraNo.Behaviors
{
  /// <summary>
  ///   Trigger-Aktion für den Aufruf von GoToState mit Parameterwert
  ///   
  ///   siehe GoToState-Diskussion auf Codeplex: 
  ///   http://expression.codeplex.com/Thread/View.aspx?ThreadId=32275
  /// </summary>
  public class SiCGoToParameterStateAction : TargetedTriggerAction<FrameworkElement>
  {
    /// <summary>
    ///   Schalter true = mit Animationen
    /// </summary>
    public static readonly DependencyProperty UseTransitionsProperty = DependencyProperty.Register(
        "UseTransitions",
        typeof(bool),
        typeof(SiCGoToParameterStateAction),
        new PropertyMetadata(true));

    public bool UseTransitions
    {
      get { return (bool)GetValue(UseTransitionsProperty); }
      set { SetValue(UseTransitionsProperty, value); }
    }

    /// <summary>
    ///   Default-State-Name
    /// </summary>
    public static readonly DependencyProperty StateNameProperty = DependencyProperty.Register(
        "StateName",
        typeof(string),
        typeof(SiCGoToParameterStateAction),
        new PropertyMetadata(string.Empty));

    public string DefaultStateName
    {
      get { return (string)GetValue(StateNameProperty); }
      set { SetValue(StateNameProperty, value); }
    }

    protected FrameworkElement StateTarget { get; private set; }

    bool IsTargetObjectSet
    {
      // Only a local value counts; a TargetObject coming from a style leaves this false.
      get { return ReadLocalValue(TargetedTriggerAction.TargetObjectProperty) != DependencyProperty.UnsetValue; }
    }

    protected override void OnTargetChanged(FrameworkElement oldTarget, FrameworkElement newTarget) {
      base.OnTargetChanged(oldTarget, newTarget);

      FrameworkElement stateTarget;
      // With neither TargetName nor a local TargetObject, the state target is searched from
      // AssociatedObject. The exception is thrown only when the search reports failure yet still
      // yields an element, whose name goes into the message.
      if (string.IsNullOrEmpty(TargetName) && !IsTargetObjectSet)
      {
        if (!VisualStateUtilities.TryFindNearestStatefulControl(AssociatedObject as FrameworkElement, out stateTarget) &&
            stateTarget != null)
          throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture,
             "GoToStateActionTarget {0} has no StateGroups", stateTarget.Name));
      }
      else
        stateTarget = Target;

      StateTarget = stateTarget;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="parameter">Parameter</param>
    protected override void Invoke(object parameter) {
      if (AssociatedObject == null) return;

      FrameworkElement stateTarget = StateTarget;
      if (stateTarget == null) return;

      string stateName = null;
      if (parameter is DependencyPropertyChangedEventArgs)
      {
        // Convert.ToString gives the state name: an enum value Busy becomes "Busy", true becomes
        // "True", and null becomes an empty string, which falls through to the default.
        stateName = Convert.ToString(((DependencyPropertyChangedEventArgs)parameter).NewValue);
      }

      if (string.IsNullOrEmpty(stateName))
        stateName = DefaultStateName;
      // Any other parameter type also ends up here, and an empty default means nothing happens.
      if (!string.IsNullOrEmpty(stateName))
        VisualStateUtilities.GoToState(stateTarget, stateName, UseTransitions);
    }
  }
}
