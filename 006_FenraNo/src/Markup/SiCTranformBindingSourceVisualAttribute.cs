namespace FenraNo.Markup
{
    using System;

    /// <summary>
    /// Attributes a type that allows marks a type that is not an UI element (for example an data context class) with an <see cref="SiETranformBindingSourceVisual"/> attribute.
    ///  </summary>
    [AttributeUsage(AttributeTargets.Class| AttributeTargets.Struct |AttributeTargets.Interface, AllowMultiple =false, Inherited = true)]
    public sealed class SiCTranformBindingSourceVisualAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the <see cref="SiETranformBindingSourceVisual"/>
        /// </summary>
        /// <value>
        /// The tranform binding source visual.
        /// </value>
        public SiETranformBindingSourceVisual TranformBindingSourceVisual { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SiCTranformBindingSourceVisualAttribute"/> class.
        /// </summary>
        /// <param name="value">The <see cref="TranformBindingSourceVisual"/> value.</param>
        public SiCTranformBindingSourceVisualAttribute(SiETranformBindingSourceVisual value)
        {
            this.TranformBindingSourceVisual = value;
        }
    }
}
