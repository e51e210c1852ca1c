using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FenraNo.Markup
{
    /// <summary>
    /// The SiCButtonStateValuesExtension markup extension provides different values
    /// for the following button states: IsEnabled, IsPressed and IsMouseOver
    /// </summary>
    public class SiCButtonStateValuesExtension : SiCAdapterExtension< DependencyObject, object >
    {
        #region public properties

        /// <summary>
        /// Each state property starts as DependencyProperty.UnsetValue. That marker, not null,
        /// means "not given", so null is a valid state value.
        /// </summary>
        public object Normal { get; set; }

        /// <summary>
        /// If MouseOver property is not set, Normal property value is used for mouse over state automatically
        /// </summary>
        public object MouseOver { get; set; }

        /// <summary>
        /// If Pressed property is not set, MouseOver property value is used for pressed state automatically
        /// </summary>
        public object Pressed { get; set; }

        /// <summary>
        /// If Disabled property is not set, Normal property value is used for disabled state automatically
        /// </summary>
        public object Disabled { get; set; }

        /// <summary>
        /// Constructor argument
        /// </summary>
        [ConstructorArgument( "buttonName" )]
        public string ButtonName { get; set; }

        #endregion //public properties

        #region constructors
        /// <summary>
        /// Extension default constructor
        /// </summary>
        public SiCButtonStateValuesExtension()
        {
            // set all properties to UnsetValue by default
            Disabled = Pressed = MouseOver = Normal = DependencyProperty.UnsetValue;
        }

        /// <summary>
        ///  Extension constructor
        /// </summary>
        /// <param name="buttonName"></param>
        public SiCButtonStateValuesExtension( string buttonName )
            : this()
        {
            // ButtonName is resolved as an element reference in the XAML name scope. When it is
            // empty, the target itself or its templated parent must be a ButtonBase.
            ButtonName = buttonName;
        }

        #endregion //constructors

        #region base class overrides
        /// <summary>
        /// Override to return an instance of our own binding expression
        /// </summary>
        protected override object BindProperty( DependencyObject targetObject, DependencyProperty targetProperty, IServiceProvider serviceProvider )
        {
            // A new expression is built for each target and captures that target's current value
            // as the fallback. The value for the current state is returned right away for the
            // initial assignment.
            return new SiCButtonStateValuesExpression( targetObject, targetProperty, this, serviceProvider ).GetValue();
        }
        #endregion //base class overrides

    }
}
