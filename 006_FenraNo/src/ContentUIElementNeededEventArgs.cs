using System;
using System.Windows;

namespace FenraNo
{
    #region Structs/ events

    /// <summary>
    /// Eventargs for content ui element requests
    /// </summary>
    public class ContentUIElementNeededEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Field for <see cref="PropertyName"/>
        /// </summary>
        private string mtPropertyName = null;

        /// <summary>
        /// Field for <see cref="Property"/>
        /// </summary>
        private DependencyProperty mtProperty = null;

        /// <summary>
        /// Field for <see cref="UIElement"/>
        /// </summary>
        private UIElement mtUIElement = null;
        #endregion Fields


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyName">the bound depend property name</param>
        public ContentUIElementNeededEventArgs(string propertyName)
        {
            // Only the name is known here, so Property stays null unless a handler sets it.
            this.PropertyName = propertyName;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="property">the bound depend property</param>
        public ContentUIElementNeededEventArgs(DependencyProperty property)
        {
            this.Property = property;
            // The property must not be null, since its Name is read at once. The name is copied
            // only here, so a later change to Property does not update PropertyName.
            this.PropertyName = property.Name;
        }
        #endregion Constructor




        #region Properties

        /// <summary>
        /// Gets the depend property name
        /// </summary>
        public string PropertyName
        {
            get
            {
                return this.mtPropertyName;
            }
            // Private, so the name is fixed once a constructor has run.
            private set
            {
                this.mtPropertyName = value;
            }
        }

        /// <summary>
        /// Gets or sets the depend property
        /// </summary>
        public DependencyProperty Property
        {
            get
            {
                return this.mtProperty;
            }
            set
            {
                this.mtProperty = value;
            }
        }

        /// <summary>
        /// Gets or sets the requested UI element
        /// </summary>
        public UIElement UIElement
        {
            get
            {
                return this.mtUIElement;
            }
            // Handlers put the requested element here. It stays null if no handler supplies one.
            set
            {
                this.mtUIElement = value;
            }
        }
        #endregion Properties
    }

    #endregion Stucts/ events
}
