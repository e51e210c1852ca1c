/*
 * A Button with two extra dependency properties, ImageOrBrush and Text, whose look comes from a
 * default style keyed to this type. While the button is loaded it listens to
 * SiCLanguageManager.CultureChanged and refreshes any binding on Text, so localised text follows a
 * culture switch. It subscribes on Loaded and unsubscribes on Unloaded, so the manager's event
 * holds the button only while it is in the tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Media;

namespace FenraNo
{
    public class SiCImageButton : Button
    {
        /// <summary>
        /// Typed as object, and this class does no conversion of the value.
        /// </summary>
        public static readonly DependencyProperty ImageOrBrushProperty = DependencyProperty.Register("ImageOrBrush",
          typeof(Object),
          typeof(SiCImageButton),
          new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
            typeof(String),
            typeof(SiCImageButton),
            new FrameworkPropertyMetadata(null));

        static SiCImageButton()
        {
            // Makes WPF look up the default style under this type instead of Button's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCImageButton),
                new System.Windows.FrameworkPropertyMetadata(typeof(SiCImageButton)));
        }

        public SiCImageButton()
        {
            Loaded += SiCImageButton_Loaded;
            Unloaded += SiCImageButton_Unloaded;
        }

        private void SiCImageButton_Loaded(object sender, RoutedEventArgs e)
        {
            Manager.SiCLanguageManager.CultureChanged += SiCLanguageManager_CultureChanged;
        }

        private void SiCImageButton_Unloaded(object sender, RoutedEventArgs e)
        {
            Manager.SiCLanguageManager.CultureChanged -= SiCLanguageManager_CultureChanged;
        }

        void SiCLanguageManager_CultureChanged(object sender, Manager.CultureChangeEventArgs e)
        {
            // Only a binding on Text is refreshed; a Text set directly without a binding is left
            // as it is.
            var be = BindingOperations.GetBindingExpression(this, TextProperty);
            // UpdateTarget re-reads the binding source, so a converter or source that returns
            // localised text produces the new culture's string.
            if (be != null)
                be.UpdateTarget();
        }


        [DefaultValue(null)]
        [Description("Kann ein Brush, ImageSource, Color, Visual, Color oder Color-String sein.")]
        public Object ImageOrBrush
        {
            get { return GetValue(ImageOrBrushProperty); }
            set { SetValue(ImageOrBrushProperty, value); }
        }

        [DefaultValue(null)]
        public String Text
        {
            get { return (String)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
