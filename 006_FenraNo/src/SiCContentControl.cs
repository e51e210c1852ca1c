/*
 * Exposes a read-only IsContentVisible flag that follows its content's visibility. Whenever
 * Content changes, the IsVisibleChanged subscription moves from the old UIElement to the new one,
 * and the flag is recomputed right away and again on each later visibility change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace FenraNo
{
    public class SiCContentControl : ContentControl
    {
        public static readonly DependencyProperty ContentVisibleProperty =
            DependencyProperty.Register("ContentVisible", typeof(Boolean),
            typeof(SiCContentControl), new FrameworkPropertyMetadata(false,
            new PropertyChangedCallback(ContentVisiblePropertyChanged)));

        /// <summary>
        /// The key is private, so only this class can set IsContentVisible; outside code can only
        /// read or bind to it.
        /// </summary>
        private static readonly DependencyPropertyKey IsContentVisiblePropertyKey =
            DependencyProperty.RegisterReadOnly("IsContentVisible", typeof(Boolean),
            typeof(SiCContentControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsContentVisibleProperty =
            IsContentVisiblePropertyKey.DependencyProperty;

        static SiCContentControl()
        {
            // Makes WPF look up the default style under this type instead of ContentControl's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCContentControl),
                new FrameworkPropertyMetadata(typeof(SiCContentControl)));
        }

        public Boolean ContentVisible
        {
            get { return (Boolean)GetValue(ContentVisibleProperty); }
            set { SetValue(ContentVisibleProperty, value); }
        }
        private static void ContentVisiblePropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs args)
        {
            var it = sender as SiCContentControl;
            if (it != null)
            {
                Boolean x = (Boolean)args.NewValue;
            }
        }
        public Boolean IsContentVisible
        {
            get { return (Boolean)GetValue(IsContentVisiblePropertyKey.DependencyProperty); }
            private set { SetValue(IsContentVisiblePropertyKey, value); }
        }


        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            var uieold = oldContent as UIElement;
            var uienew = newContent as UIElement;
            // Unsubscribing the old content stops a removed element from still driving this
            // control's flag.
            if (uieold != null)
                uieold.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(uie_IsVisibleChanged);
            if (uienew != null)
                uienew.IsVisibleChanged += new DependencyPropertyChangedEventHandler(uie_IsVisibleChanged);

            CheckContentVisible();
        }

        private void uie_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckContentVisible();
        }

        private void CheckContentVisible()
        {
            if (HasContent)
            {
                var uie = Content as UIElement;
                // Content that is not a UIElement, such as a string, counts as visible. A
                // UIElement counts only when its Visibility is Visible, so Hidden and Collapsed
                // both give false.
                IsContentVisible = (uie == null || uie.Visibility == Visibility.Visible);
            }
            else
            {
                // With no content at all, the flag is false.
                IsContentVisible = false;
            }
        }
    }
}
