/*
 * Picks among the Normal, MouseOver, Pressed and Disabled values of a
 * SiCButtonStateValuesExtension according to a button's current state. The constructor resolves
 * the button in one of three ways: a named reference, the target itself, or the target's templated
 * parent. For a FrameworkElement target, it hooks the button's IsEnabled, IsMouseOver and
 * IsPressed changes on Loaded and unhooks them on Unloaded. Each change recomputes GetValue and
 * writes the result into the target property. When no state value applies, the value the target
 * held before the expression was created is used.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using FenraNo.Diagnostics;
using FenraNo.Helpers;
using FenraNo.Tools;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Converters;

namespace FenraNo.Markup
{
    /// <summary>
    /// The SiCButtonStateValuesExpression resolves a button and provides the value of its
    /// SiCButtonStateValuesExtension that matches the current button state.
    /// The target property is updated whenever IsEnabled, IsMouseOver or IsPressed of the button changes.
    /// The original value of the target property is used when no state value is given.
    /// </summary>
    internal class SiCButtonStateValuesExpression : SiCAdapterExpression< DependencyObject >
    {
        private readonly SiCButtonStateValuesExtension extension;

        private readonly ITypeDescriptorContext typeDescriptorContext;

        /// <summary>
        /// Target property value captured at construction. GetValue returns it unconverted when
        /// every relevant state value is unset.
        /// </summary>
        private readonly object oldValue;

        private readonly ButtonBase button;

        internal SiCButtonStateValuesExpression( DependencyObject targetObject, DependencyProperty targetProperty, SiCButtonStateValuesExtension extension, IServiceProvider serviceProvider )
            : base( targetObject, targetProperty )
        {
            oldValue = targetObject.GetValue( targetProperty );
            this.extension = extension;
            // Null when the service provider is not an ITypeDescriptorContext. It is passed as-is
            // to the type converter.
            typeDescriptorContext = serviceProvider as ITypeDescriptorContext;

            if ( !string.IsNullOrEmpty( extension.ButtonName ) )
            {
                // Reference resolves the name through the service provider. A resolved element
                // that is not a ButtonBase throws InvalidCastException.
                var reference = new Reference( extension.ButtonName );
                var value = reference.ProvideValue( serviceProvider );
                button = value as ButtonBase;
                if ( button == null )
                    throw new InvalidCastException( string.Format( "Element '{0}' is not a ButtonBase", extension.ButtonName ) );
            }
            else if ( targetObject is ButtonBase )
                button = (ButtonBase)targetObject;
            else if ( targetObject is FrameworkElement )
                button = ( (FrameworkElement)targetObject ).TemplatedParent as ButtonBase;

            // Reached with a null button when there is no name and the target is neither a button
            // nor a templated child of one.
            if ( button == null )
                throw new InvalidOperationException( "Cannot Resolve any ButtonBase" );

            if ( TargetObject is FrameworkElement )
            {
                FrameworkElement element = TargetObject as FrameworkElement;
                // Handlers added on Loaded are removed on Unloaded, so each load and unload cycle
                // stays paired. Loaded also refreshes the value once. A target that is not a
                // FrameworkElement gets no subscriptions and keeps only the value computed at
                // binding time.
                element.Loaded += ( sender, args ) =>
                {
                    button.IsEnabledChanged += button_IsEnabledChanged;
                    isMouseOverDescriptor.AddValueChanged( button, button_ValueChanged );
                    isPressedDescriptor.AddValueChanged( button, button_ValueChanged );
                    UpdateValue();
                };
                element.Unloaded += ( sender, args ) =>
                {
                    button.IsEnabledChanged -= button_IsEnabledChanged;
                    isMouseOverDescriptor.RemoveValueChanged( button, button_ValueChanged );
                    isPressedDescriptor.RemoveValueChanged( button, button_ValueChanged );
                };
            }
        }


        /// <summary>
        /// IsMouseOver and IsPressed have no changed events of their own, so property descriptors
        /// with AddValueChanged are used to observe them.
        /// </summary>
        private static readonly DependencyPropertyDescriptor isMouseOverDescriptor = DependencyPropertyDescriptor.FromProperty( UIElement.IsMouseOverProperty, typeof( UIElement ) );
        private static readonly DependencyPropertyDescriptor isPressedDescriptor = DependencyPropertyDescriptor.FromProperty( ButtonBase.IsPressedProperty, typeof( ButtonBase ) );

        private void button_ValueChanged( object sender, EventArgs e )
        {
            UpdateValue();
        }

        private void button_IsEnabledChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            UpdateValue();
        }

        private void UpdateValue()
        {
            TargetObject.SetValue( TargetProperty, GetValue() );
        }

        #region internal methods
        internal object GetValue()
        {
            // Priority is disabled, then pressed, then mouse-over, then normal. Example: the
            // button is enabled and pressed, Pressed is unset and MouseOver is Red, so the result
            // is Red. If Pressed, MouseOver and Normal are all unset, oldValue is returned.
            object foundValue = extension.Normal;
            if ( !button.IsEnabled )
            {
                foundValue = extension.Disabled;
                if ( foundValue == DependencyProperty.UnsetValue )
                    foundValue = extension.Normal;
            }
            else if ( button.IsPressed )
            {
                foundValue = extension.Pressed;
                //automatically use the MouseOver value if the Pressed value is not given
                if ( foundValue == DependencyProperty.UnsetValue )
                    foundValue = extension.MouseOver;
                if ( foundValue == DependencyProperty.UnsetValue )
                    foundValue = extension.Normal;
            }
            else if ( button.IsMouseOver )
            {
                foundValue = extension.MouseOver;
                if ( foundValue == DependencyProperty.UnsetValue )
                    foundValue = extension.Normal;
            }

            // A found value is converted to the target property's type before it is returned.
            if ( foundValue == DependencyProperty.UnsetValue )
                return oldValue;
            else
                return SiCTargetTypeConverter.Convert( foundValue, TargetProperty.PropertyType, typeDescriptorContext );
        }
        #endregion //internal methods
    }
}
