/*
 * Forwards ContentBackground, ContentOpacity and ContentRenderTransform onto the matching property
 * of a target element. The target is the UIElement in Content, unless a ContentUIElementNeeded
 * handler supplies another element or property. Each change runs through GetObjectInfo, which
 * keeps one ObjectInfo per target property name in infoStore and remembers the element's own value
 * before it is overwritten. When the target element changes, that saved value is first written
 * back to the old element. TransformInfo does not replace the target's transform; it combines the
 * element's original transform with the forwarded one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenraNo
{
    public class SiCContentProxyControl : ContentControl
    {
        #region Konstruktor

        public SiCContentProxyControl()
            : base()
        {
        }

        #endregion

        #region ContentBackground

        public Brush ContentBackground
        {
            get { return (Brush)GetValue(ContentBackgroundProperty); }
            set { SetValue(ContentBackgroundProperty, value); }
        }
        public static readonly DependencyProperty ContentBackgroundProperty =
            DependencyProperty.Register("ContentBackground", typeof(Brush),
            typeof(SiCContentProxyControl), new FrameworkPropertyMetadata(null,
            new PropertyChangedCallback(ContentBackgroundPropertyChanged)));

        private static void ContentBackgroundPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs args)
        {
            var control = sender as SiCContentProxyControl;
            if (control != null)
            {
                // Forwarding happens only in these change callbacks, so a value reaches the
                // content only after the proxy property changes.
                control.SetContentProperty(Control.BackgroundProperty, args.NewValue);
            }
        }

        #endregion

        #region ContentOpacity

        [System.ComponentModel.Category("Content Properties")]
        [System.ComponentModel.Description("Steuert das Opacity - Property vom selektierten Content - Element")]
        public double ContentOpacity
        {
            get { return (double)GetValue(ContentOpacityProperty); }
            set { SetValue(ContentOpacityProperty, value); }
        }
        public static readonly DependencyProperty ContentOpacityProperty =
            DependencyProperty.Register("ContentOpacity", typeof(double),
            typeof(SiCContentProxyControl), new FrameworkPropertyMetadata((double)0,
            new PropertyChangedCallback(ContentOpacityPropertyChanged)));

        private static void ContentOpacityPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs args)
        {
            var control = sender as SiCContentProxyControl;
            if (control != null)
            {
                control.SetContentProperty(UIElement.OpacityProperty, args.NewValue);
            }
        }
        #endregion

        #region ContentRenderTransform

        [System.ComponentModel.Category("Content Properties")]
        [System.ComponentModel.Description("Steuert das RenderTransform - Property vom selektierten Content - Element")]
        public Transform ContentRenderTransform
        {
            get { return (Transform)GetValue(ContentRenderTransformProperty); }
            set { SetValue(ContentRenderTransformProperty, value); }
        }
        public static readonly DependencyProperty ContentRenderTransformProperty =
            DependencyProperty.Register("ContentRenderTransform", typeof(Transform),
            typeof(SiCContentProxyControl), new FrameworkPropertyMetadata(Transform.Identity,
            new PropertyChangedCallback(ContentRenderTransformPropertyChanged)));

        private static void ContentRenderTransformPropertyChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs args)
        {
            var control = sender as SiCContentProxyControl;
            if (control != null)
            {
                control.SetContentProperty(UIElement.RenderTransformProperty, args.NewValue);
            }
        }
        #endregion

        #region Deligate - ContentUIElementNeeded

        /// <summary>
        /// Raised on every forwarded change, so handlers can point each property at a different
        /// element or property.
        /// </summary>
        public event EventHandler<ContentUIElementNeededEventArgs> ContentUIElementNeeded;

        protected virtual void OnContentUIElementNeeded(ContentUIElementNeededEventArgs e)
        {
            var handler = ContentUIElementNeeded;
            if (handler != null)
                handler(this, e);
        }
        #endregion

        #region Klassenfunktionen

        protected void SetContentProperty(DependencyProperty property, object value)
        {
            var info = GetObjectInfo(property);
            if (info != null)
                info.Value = value;
        }
        /// <summary>
        /// Returns null, and nothing is written, when no element is found or the element has no
        /// property of the requested name.
        /// </summary>
        protected ObjectInfo GetObjectInfo(DependencyProperty property)
        {
            // Named after the target property, for example "Background" for
            // Control.BackgroundProperty, and preset with Content as the element a handler may
            // replace.
            var unee = new ContentUIElementNeededEventArgs(property.Name);
            unee.UIElement = this.Content as UIElement;

            OnContentUIElementNeeded(unee);

            DependencyObject element = unee.UIElement;
            if (element == null)
                return null;

            DependencyProperty targetProperty = unee.Property;

            ObjectInfo info;

            // The store is keyed by that name; the same element reuses the entry as is, while a
            // different element first gets its original value written back and dropped.
            if (infoStore.TryGetValue(property.Name, out info))
            {
                if (info.Element == element)
                    return info;
                
                info.ResetValue(true);
            }

            // A handler may give the property directly; if not, it is looked up on the element by
            // name.
            if (targetProperty == null)
                targetProperty = SiCWpfTools.GetProperty(element, property.Name);

            if (targetProperty == null)
            {
                return null;
            }

            // Each name gets its entry once, and the target property decides whether it is a
            // transform-aware one.
            if (info == null)
            {
                info = CreateInfoObject(targetProperty);
                infoStore.Add(property.Name, info);
            }

            // Init points the entry at the element and saves that element's current value as the
            // new original.
            info.Init(targetProperty, element);

            return info;
        }

        private ObjectInfo CreateInfoObject(DependencyProperty property)
        {
            if (property == UIElement.RenderTransformProperty || property == FrameworkElement.LayoutTransformProperty)
                return new TransformInfo();
            else
                return new ObjectInfo();
        }
        #endregion

        #region Internals

        /// <summary>
        /// Holds one forwarded value together with the target element's value from before
        /// forwarding, so the element can be restored later.
        /// </summary>
        protected class ObjectInfo
        {
            public ObjectInfo()
            {
            }

            private object value;

            protected object OriginalValue { get; private set; }

            public DependencyObject Element { get; set; }

            public DependencyProperty Property { get; private set; }


            public object Value
            {
                get { return value; }
                set
                {
                    // Equal values are ignored, so setting the same value twice writes nothing to
                    // the element.
                    if (object.Equals(this.value, value)) return;
                    object oldValue = Value;
                    this.value = value;
                    UpdateValue(oldValue, value);
                }
            }

            protected virtual void UpdateValue(object oldValue, object newValue)
            {
                Element.SetValue(Property, newValue);
            }

            public virtual void ResetValue(bool deleteOrginal)
            {
                Element.SetValue(Property, OriginalValue);
                if (deleteOrginal)
                    OriginalValue = null;
            }

            /// <summary>
            /// On the first Init, value starts as the property's metadata default, which is pushed
            /// at once and then replaced by the caller's Value. On later Inits the last forwarded
            /// value carries over onto the new element.
            /// </summary>
            public void Init(DependencyProperty property, DependencyObject element)
            {
                Element = element;

                if (Property == null)
                    value = property.DefaultMetadata.DefaultValue;

                Property = property;
                SaveOriginalValue(element.GetValue(property));
                UpdateValue(value, value);

            }
            protected virtual void SaveOriginalValue(object value)
            {
                OriginalValue = value;
            }

        }

        /// <summary>
        /// Applies the element's original transform first and the forwarded transform after it. For
        /// example, original ScaleTransform(2) and forwarded TranslateTransform(10, 0) map (1, 0)
        /// to (2, 0) and then to (12, 0).
        /// </summary>
        private class TransformInfo : ObjectInfo
        {
            private bool hasChangedHandler;

            protected override void UpdateValue(object oldValue, object newValue)
            {
                Transform t;
                // The subscription moves only when the transform object itself changes; a call
                // from Transform_Changed passes the same object twice and keeps it.
                if (oldValue != newValue)
                {
                    t = oldValue as Transform;
                    if (hasChangedHandler && t != null && !t.IsFrozen)
                        t.Changed -= new EventHandler(Transform_Changed);
                    hasChangedHandler = false;

                    t = newValue as Transform;
                    if (t != null)
                    {
                        t.Changed += new EventHandler(Transform_Changed);
                        hasChangedHandler = true;
                    }
                }

                t = newValue as Transform;
                if (t == null)
                {
                    // Clearing the forwarded transform puts the element's own transform back.
                    base.UpdateValue(oldValue, OriginalValue);
                    return;
                }

                var otr = OriginalValue as Transform;
                if (otr == null)
                {
                    base.UpdateValue(oldValue, newValue);
                    return;
                }

                // A new group is built on each update, so changes to the forwarded transform are
                // shown by reassigning a fresh group.
                TransformGroup grp = new TransformGroup();
                grp.Children.Add(otr);
                grp.Children.Add(t);

                base.UpdateValue(oldValue, grp);
            }

            void Transform_Changed(object sender, EventArgs e)
            {
                // Re-runs the combination after the forwarded transform is changed in place.
                UpdateValue(sender, sender);
            }

            public override void ResetValue(bool deleteOrginal)
            {
                // The handler stays attached when the original is kept, because the entry is still
                // in use.
                if (deleteOrginal && hasChangedHandler)
                {
                    var t = Value as Transform;
                    if (t != null)
                        t.Changed -= new EventHandler(Transform_Changed);
                    hasChangedHandler = false;
                }

                base.ResetValue(deleteOrginal);

            }
        }

        #endregion

        /// <summary>
        /// One entry per target property name, kept across content changes so originals can be
        /// restored.
        /// </summary>
        private Dictionary<string, ObjectInfo> infoStore = new Dictionary<string, ObjectInfo>();
    }
}
