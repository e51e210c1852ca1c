/*
 * Watches a single dependency property on one DependencyObject through
 * DependencyPropertyDescriptor.AddValueChanged. On a match it writes a line to the console or to
 * standard error, or breaks into the debugger. A match means the new value equals Value, or Value
 * holds DependencyProperty.UnsetValue. The helper is bound to an element either by setting it as
 * the attached DependencyDebugHelper on that element or through the constructors. A non-null
 * descriptor means a subscription is active. AttachDescriptor throws while one exists, so every
 * re-attach detaches first.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Windows.Markup;



namespace FenraNo
{
    public class SiCDependencyDebugHelper : DependencyObject
    {
        public SiCDependencyDebugHelper()
        {
        }

        /// <summary>
        /// watchedObject and Value are set before PropertyName because the PropertyName change
        /// callback performs the attach and needs both; a null name triggers no callback and
        /// attaches nothing.
        /// </summary>
        public SiCDependencyDebugHelper(DependencyObject obj, string propertyName, object value)
        {
            watchedObject = obj;
            this.Value = value;
            PropertyName = propertyName;
        }

        /// <summary>
        /// Attaches straight to the given property; PropertyName stays unset.
        /// </summary>
        public SiCDependencyDebugHelper(DependencyObject obj, DependencyProperty property, object value)
        {
            watchedObject = obj;
            Value = value;
            AttachDescriptor(property);
        }

        public static SiCDependencyDebugHelper GetDependencyDebugHelper(DependencyObject obj)
        {
            return (SiCDependencyDebugHelper)obj.GetValue(DependencyDebugHelperProperty);
        }

        public static void SetDependencyDebugHelper(DependencyObject obj, SiCDependencyDebugHelper value)
        {
            obj.SetValue(DependencyDebugHelperProperty, value);
        }

        public static readonly DependencyProperty DependencyDebugHelperProperty =
            DependencyProperty.RegisterAttached("DependencyDebugHelper", typeof(SiCDependencyDebugHelper),
            typeof(SiCDependencyDebugHelper), new FrameworkPropertyMetadata(null,
                new PropertyChangedCallback(DependencyDebugHelperPropertyChanged)));

        private static void DependencyDebugHelperPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var uie = sender;

            // war ein alter SiCDependencyDebugHelper ---> aufräumen
            var oldDbh = args.OldValue as SiCDependencyDebugHelper;
            // The old helper is detached only if it still watches this element, so a helper
            // already moved to another element is left alone.
            if (oldDbh != null && oldDbh.watchedObject == uie)
                oldDbh.OnUIElementChanged(null);

            var newDbh = args.NewValue as SiCDependencyDebugHelper;
            if (newDbh != null)
                newDbh.OnUIElementChanged(uie);
        }

        /// <summary>
        /// Moves the subscription to the new element, resolving the property again from
        /// PropertyName; passing null only detaches.
        /// </summary>
        private void OnUIElementChanged(DependencyObject newWatchedObject)
        {
            if (watchedObject != null)
                DetachDescriptor();
            watchedObject = newWatchedObject;
            if (watchedObject != null)
                AttachDescriptor(null);
        }

        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register("PropertyName", typeof(string), typeof(SiCDependencyDebugHelper),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(PropertyNamePropertyChanged)));

        public string PropertyName
        {
            get { return (string)GetValue(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }

        static void PropertyNamePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var d = sender as SiCDependencyDebugHelper;
            if (d != null)
            {
                // Detach must come first, since AttachDescriptor throws while a descriptor is
                // still attached.
                d.DetachDescriptor();
                d.AttachDescriptor(null);
            }
        }

        public static readonly DependencyProperty OutputOptionProperty =
            DependencyProperty.Register("OutputOption", typeof(OutputOptions), typeof(SiCDependencyDebugHelper),
            new FrameworkPropertyMetadata(OutputOptions.None, new PropertyChangedCallback(OutputOptionPropertyChanged)));

        /// <summary>
        /// Picks where OnValueChanged writes its text.
        /// </summary>
        public OutputOptions OutputOption
        {
            get { return (OutputOptions)GetValue(OutputOptionProperty); }
            set { SetValue(OutputOptionProperty, value); }
        }
        static void OutputOptionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var d = sender as SiCDependencyDebugHelper;
            if (d != null)
            {
                OutputOptions newOutput = (OutputOptions)args.NewValue;
            }
        }

        public static readonly DependencyProperty DebugOptionProperty =
            DependencyProperty.Register("DebugOption", typeof(DebugOptions), typeof(SiCDependencyDebugHelper),
            new FrameworkPropertyMetadata(DebugOptions.None, new PropertyChangedCallback(DebugOptionPropertyChanged)));

        /// <summary>
        /// Picks whether a match adds the stack trace to the text or breaks into the debugger.
        /// </summary>
        public DebugOptions DebugOption
        {
            get { return (DebugOptions)GetValue(DebugOptionProperty); }
            set { SetValue(DebugOptionProperty, value); }
        }

        static void DebugOptionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var d = sender as SiCDependencyDebugHelper;
            if (d != null)
            {
                DebugOptions x = (DebugOptions)args.NewValue;
            }
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(SiCDependencyDebugHelper),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ValuePropertyChanged)));

        /// <summary>
        /// The value that triggers output; the default null makes a change to null count as a
        /// match.
        /// </summary>
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        static void ValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var d = sender as SiCDependencyDebugHelper;
            if (d != null)
            {
                object x = args.NewValue;
            }
        }

        /// <summary>
        /// With no property given, the name in PropertyName is resolved on the watched object. An
        /// empty name attaches nothing, and a name that cannot be found throws
        /// InvalidOperationException.
        /// </summary>
        private void AttachDescriptor(DependencyProperty property)
        {
            if (descriptor != null)
                throw new InvalidOperationException("Descriptor is attached");

            if (watchedObject == null)
                return;
            if (property == null)
            {
                var name = PropertyName;
                if (String.IsNullOrEmpty(name))
                    return; // Null ist auch ein gültiger Wert !!

                property = SiCWpfTools.GetProperty(watchedObject, name);
                if (property == null)
                    throw new InvalidOperationException(
                        string.Format("Cannot find Property: PropertyName = '{0}', WatchedObject = '{1}'",
                        name, watchedObject));
            }

            // The descriptor is taken for the watched object's runtime type, so the property must
            // be valid for that type.
            descriptor = DependencyPropertyDescriptor.FromProperty(property, watchedObject.GetType());
            descriptor.AddValueChanged(watchedObject, new EventHandler(OnValueChanged));
        }

        DependencyPropertyDescriptor descriptor;
        DependencyObject watchedObject;

        private void DetachDescriptor()
        {
            if (descriptor != null)
            {
                // A new delegate for the same method and target compares equal to the one added,
                // so this removes the earlier subscription.
                descriptor.RemoveValueChanged(watchedObject, new EventHandler(OnValueChanged));
                descriptor = null;
            }
        }

        /// <summary>
        /// The sender is the watched object, and its current value is read through the descriptor.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            object value = this.Value;
            if (value == DependencyProperty.UnsetValue || CurrentEquals((DependencyObject)sender, value))
            {
                DebugOptions o = DebugOption;
                switch (OutputOption)
                {
                    case OutputOptions.DebugOutput:
                        break;
                    case OutputOptions.TraceOutput:
                        break;
                    case OutputOptions.StdOutput:
                        // The text is formatted only for the two console channels, so other
                        // options cost no string building.
                        Console.WriteLine(GetDebugText(value, o));
                        break;
                    case OutputOptions.StdError:
                        Console.Error.WriteLine(GetDebugText(value, o));
                        break;
                }
                switch (DebugOption)
                {
                    case DebugOptions.Break:
                        // Break works only here because DebugOptions holds one value at a time, so
                        // DumpStack and Break cannot be combined.
                        Debugger.Break();
                        break;
                }
            }
        }

        /// <summary>
        /// object.Equals compares boxed values by content, so a double 5.0 matches a stored 5.0.
        /// </summary>
        private bool CurrentEquals(DependencyObject obj, object value)
        {
            object x = descriptor.GetValue(obj);
            return object.Equals(x, value);
        }

        private string GetDebugText(object value, DebugOptions debugOption)
        {
            // The timestamp has four fractional-second digits, for example 14:03:07,1234.
            string txt = String.Format("Property = '{0}', Object = '{1}', Value = '{2}', TimeStamp = '{3:HH:mm:ss,ffff}'",
                descriptor.Name, SiCWpfTools.GetName(watchedObject,true), value, System.DateTime.Now);
            if (debugOption == DebugOptions.DumpStack)
                txt += Environment.NewLine + Environment.StackTrace;
            return txt;
        }

        public enum DebugOptions
        {
            None,
            DumpStack,
            Break
        }

        public enum OutputOptions
        {
            None,
            DebugOutput,
            TraceOutput,
            StdOutput,          // Console.WriteLine
            StdError,           // Console.Error.WriteLine
        }


    }
}
