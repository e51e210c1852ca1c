using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using FenraNo.Diagnostics;

namespace FenraNo.BackgroundEffect
{
   /// <summary>
   /// Base-Class for Markup Extensions, that used to set a Visual to a Dependency Property
   /// </summary>
   /// <typeparam name="T">The Type of the Result</typeparam>
   public abstract class SiCVisualBindingExtensionBase<T> : MarkupExtension
   {

      #region Fields
      /// <summary>
      /// Tracks the current source so the setter can tell when RenderTarget subscription must be
      /// added or removed.
      /// </summary>
      private EVisualBindingSource bindingSource;
      #endregion Fields
      #region Properties

      /// <summary>
      /// Access to the Result of the Binding.
      /// </summary>
      protected T Result { get { return result; } }

      /// <summary>
      /// Last value produced by ProccessVisual; it is replaced on every UpdateVisualBinding,
      /// including with null when nothing is found.
      /// </summary>
      private T result;

      /// <summary>
      /// Provides access to the ServiceProvider
      /// </summary>
      protected IServiceProvider ServiceProvider
      {
         get;
         private set;
      }

      /// <summary>
      /// Provides Access to the DependencyObject where the DependencyProperty is aplied
      /// </summary>
      protected DependencyObject TargetObject
      {
         get;
         private set;
      }

      /// <summary>
      /// Provides access to the Dependency Property
      /// </summary>
      protected Object TargetProperty
      {
         get;
         private set;
      }

      #endregion Properties
      #region Constructors

      /// <summary>
      /// Default-Constructor
      /// </summary>
      public SiCVisualBindingExtensionBase()
      {
      }

      /// <summary>
      /// Constructor for create the Isntance as Name...property
      /// </summary>
      public SiCVisualBindingExtensionBase(String name)
      {
         Name = name;
      }

      #endregion Constructors
      #region Overridables

      /// <summary>
      /// Converts the found Visual into the Result
      /// </summary>
      /// <param name="visual">The found Visual or null</param>
      protected abstract T ProccessVisual(Visual visual);

      #endregion Overridables
      #region XamlAccess

      /// <summary>
      /// The name of the Element to Search for
      /// </summary>
      [ConstructorArgument("name")]
      public String Name { get; set; }

      /// <summary>
      /// Source of the binding. 
      /// </summary>
      public EVisualBindingSource BindingSource
      {
         get
         {
            return bindingSource;
         }
         set
         {
            if (bindingSource == value)
               return;

            // Subscribes only on the transition into RenderTarget and unsubscribes only on the
            // transition out of it, so the handler is attached at most once per instance.
            if (value == EVisualBindingSource.RenderTarget)
               SiCRenderTarget.RenderTargetsChanged += SiCRenderTarget_RenderTargetsChanged;
            else if (bindingSource == EVisualBindingSource.RenderTarget)
               SiCRenderTarget.RenderTargetsChanged -= SiCRenderTarget_RenderTargetsChanged;

            bindingSource = value;
         }
      }
      #endregion XamlAccess
      #region MarkupExtension

      /// <summary>
      /// Stores the service provider before anything else so derived classes can use it during
      /// ProccessVisual.
      /// </summary>
      public override object ProvideValue(IServiceProvider serviceProvider)
      {
         ServiceProvider = serviceProvider;
         IProvideValueTarget target = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;

         // Inside template or data trigger setters the target is not a DependencyObject; returning
         // the extension itself defers evaluation until the setter is applied.
         if (!(target.TargetObject is DependencyObject))
            return this; // Is set via Template- or Datatrigger Setter

         if (target.TargetProperty == null)
            throw new InvalidOperationException(GetType().FullName + ": TargetProperty is not set");

         // A shared instance that is already bound hands each further target its own copy.
         if (TargetObject != null)
         {
            SiCVisualBindingExtensionBase<T> copy = (SiCVisualBindingExtensionBase<T>)MemberwiseClone();
            copy.TargetObject = null;
            copy.TargetProperty = null;
            copy.bindingSource = EVisualBindingSource.Default;
            copy.BindingSource = bindingSource;
            return copy.ProvideValue(serviceProvider);
         }

         // Binding happens here, so the returned Result is already filled, or null if the visual
         // could not be found yet.
         BindToInternal(target.TargetObject as DependencyObject, target.TargetProperty);

         return Result;
      }

      #endregion MarkupEtension
      #region Bind From Outside

      /// <summary>
      /// Binds this to a Visual Object. If the Visual is not already Created, the Update
      /// will be done in LayoutUpdated Handler. After successfull creation of Visual, the Handler
      /// removed itself
      /// </summary>
      /// <param name="target">The object that will get the value where the Dependency 
      ///                      Property is aplied</param>
      /// <param name="dp">The Dependency Property to set the value</param>
      public void BindTo(DependencyObject target, DependencyProperty dp)
      {
         if (target == null)
            throw new ArgumentNullException("target");

         if (dp == null)
            throw new ArgumentNullException("dp");

         // An instance binds to exactly one target; a second BindTo would leave the first target's
         // LayoutUpdated handler writing to the wrong object.
         if (TargetObject != null)
            throw new InvalidOperationException(String.Format("This {0} object is allready bound", GetType().Name));

         BindToInternal(target, dp);
      }

      public void BindTo(DependencyObject target, PropertyInfo propertyInfo)
      {
         if (target == null)
            throw new ArgumentNullException("target");

         if (propertyInfo == null)
            throw new ArgumentNullException("dp");

         if (TargetObject != null)
            throw new InvalidOperationException(String.Format("This {0} object is allready bound", GetType().Name));

         BindToInternal(target, propertyInfo);
      }

      /// <summary>
      /// Bind to a target and update it.
      /// </summary>
      /// <param name="target">The object that will get the value where the Dependency 
      ///                      Property is aplied</param>
      /// <param name="prop">The Dependency Property or Property to set the value</param>
      /// <returns>True when Visual is alredy found</returns>
      private bool BindToInternal(DependencyObject target, Object prop)
      {
         Type targetType = null;

         // Take over target data
         DependencyProperty dp = prop as DependencyProperty;
         if (dp != null)
         {
            targetType = dp.PropertyType;
         }
         else
         {
            PropertyInfo pi = prop as PropertyInfo;
            if (pi != null)
               targetType = pi.PropertyType;
         }
         if (targetType == null)
            throw new InvalidOperationException(String.Format("{0}: TargetProperty has wrong Type.",
                                                this.GetType().FullName));
         // The property type must accept T, for example a Brush property accepts a VisualBrush,
         // but a VisualBrush property does not accept a plain Visual.
         if (!targetType.IsAssignableFrom(typeof(T)))
            throw new InvalidOperationException(String.Format("{0}: TargetProperty is not a {1} - Type",
                                                this.GetType().FullName, typeof(T).Name));

         // Both values must be set before UpdateVisualBinding, which returns false while
         // TargetObject is null.
         TargetProperty = prop;
         TargetObject = target;

         FrameworkElement fe = target as FrameworkElement;
         if (fe != null)
         {
            fe.Unloaded += fe_Unloaded;
            fe.Loaded += fe_Loaded;
         }

         if (UpdateVisualBinding())
            return true;  // Visual is found, Update was done.


         // Get the LayoutUpdated event, when Target is a UIElement (is mostly the case).
         // By doing this here, there is no need to cache the binding informations any more.

         UIElement uie = target as UIElement;
         // Targets that are not UIElements get no retry, so a visual that is missing at bind time
         // stays unresolved for them.
         if (uie != null)
            uie.LayoutUpdated += uie_LayoutUpdated;

         return false; // Visual can not retrieved previously.
      }

      /// <summary>
      /// This handles LayoutUpdated. It resyncs the dp, if it is possible
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void uie_LayoutUpdated(object sender, EventArgs e)
      {
         // Once the Visual is found, no further updates are needed.

         if (UpdateVisualBinding())
         {
            // The handler keeps running on every layout pass until a visual is found; after that
            // it detaches itself.
            UIElement uie = TargetObject as UIElement;
            if (uie != null)
               uie.LayoutUpdated -= uie_LayoutUpdated;
         }
      }

      /// <summary>
      /// Updates the Visual Binding
      /// </summary>
      /// <returns>True when Update done, otherwise false</returns>
      protected bool UpdateVisualBinding()
      {
         if (TargetObject == null)
            return false; // Bind was not done previously (from other side).

         // The target is written even when the result is null, which clears any previous value.
         result = ProccessVisual(FindVisual());

         DependencyProperty dp = TargetProperty as DependencyProperty;
         if (dp != null)
         {
            TargetObject.SetValue(dp, result);
            // A non-null result counts as found; derived converters that return null for an
            // existing visual cause endless retries.
            return result != null; // Visual found
         }

         PropertyInfo pi = TargetProperty as PropertyInfo;
         if (pi != null)
         {
            pi.SetValue(TargetObject, result, null);
         }

         return result != null;   // Visual found
      }

      /// <summary>
      /// Handles the Event for changing the found RenderTargets, if RenderTarget option was set
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void SiCRenderTarget_RenderTargetsChanged(object sender, EventArgs e)
      {
         // Re-resolves on every render target change, so the bound value follows additions and
         // removals.
         UpdateVisualBinding();
      }

      private void fe_Unloaded(object sender, RoutedEventArgs e)
      {
         if (bindingSource == EVisualBindingSource.RenderTarget)
            SiCRenderTarget.RenderTargetsChanged -= SiCRenderTarget_RenderTargetsChanged;
      }

      private void fe_Loaded(object sender, RoutedEventArgs e)
      {
         if (bindingSource == EVisualBindingSource.RenderTarget)
         {
            SiCRenderTarget.RenderTargetsChanged -= SiCRenderTarget_RenderTargetsChanged;
            SiCRenderTarget.RenderTargetsChanged += SiCRenderTarget_RenderTargetsChanged;
            UpdateVisualBinding();
         }
      }

      #region FindVisual

      // Find the VisualObject by name 
      protected virtual System.Windows.Media.Visual FindVisual()
      {
         if (TargetObject == null)
            return null;

         var bindSource = this.BindingSource;
         // Search for a name with WPF routines.
         if (bindSource == EVisualBindingSource.Default)
         {
            // Default mode uses name scope lookup, which only sees names registered in the
            // target's scope.
            return SiCWpfTools.FindName(Name, TargetObject) as Visual;
         }

         // Searching in the Visual Tree.
         if (bindSource == EVisualBindingSource.LogicalTree
            || bindSource == EVisualBindingSource.VisualTree)
         {
            // Get the RootVisual
            PresentationSource ps = PresentationSource.FromDependencyObject(TargetObject);
            // Elements that are not yet connected to a presentation source yield null here and are
            // retried on the next layout pass.
            if (ps == null)
               return null;

            Visual rootVisual = ps.RootVisual;
            if (rootVisual == null)
               return null;

            switch (bindSource)
            {
               case EVisualBindingSource.LogicalTree:
                  throw new NotImplementedException("EVisualBindingSource.LogicalTree not implemented");
               case EVisualBindingSource.VisualTree:
                  return SiCVisualTreeTools.FindChild(rootVisual, Name) as Visual;
            }
         }


         // Search for Visual withing a ControlTemplate
         if (bindSource == EVisualBindingSource.Template)
         {
            // Target is the FrameworkObject
            FrameworkElement fe = TargetObject as FrameworkElement;
            if (fe == null)
            {
               // Misconfiguration is logged only when development logging is on; otherwise the
               // failure is silent and the result is null.
               if (SiCLogger.IsDevelopmentLoggingEnabled)
                  SiCDebugHelper.ErrorWithSource(this.GetType().Name,
                                               "Target is not a FrameworkElement");
               return null;
            }

            // the its original template
            Control control = fe.TemplatedParent as Control;
            if (control == null)
            {
               if (SiCLogger.IsDevelopmentLoggingEnabled)
                  SiCDebugHelper.ErrorWithSource(this.GetType().Name,
                                               "Target.TemplatedParent is null or not a Control");
               return null;
            }

            ControlTemplate template = control.Template;
            if (template == null)
            {
               if (SiCLogger.IsDevelopmentLoggingEnabled)
                  SiCDebugHelper.ErrorWithSource(this.GetType().Name,
                                               "Target.TemplatedParent has not a Template");
               return null;
            }

            return template.FindName(Name, control) as Visual;
         }


         // Binding to found RenderTargets?
         if (bindSource == EVisualBindingSource.RenderTarget)
         {
            String n = Name;
            // Without a name the lookup falls back to the key "#0".
            if (n == null)
               n = "#0";
            return SiCRenderTarget.GetRenderTargetByName(n);
         }

         return null;
      }

      #endregion FindVisual
      #endregion Bind From Outside
   }
}
