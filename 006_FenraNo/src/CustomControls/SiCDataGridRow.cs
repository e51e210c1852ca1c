using FenraNo.Utilities;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FenraNo.Utilities.Conversions;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Datagrid Zeilen-Control mit einschaltbarem Fading der Selektions-Border.
    /// </summary>
    [TemplatePart(Type = typeof(Rectangle), Name = TemplatePartNameFadingRectangle)]
    public class SiCDataGridRow : DataGridRow
    {
        /// <summary>
        /// Name of the rectangle the template must supply; without it, triggering the fade does
        /// nothing.
        /// </summary>
        private const string TemplatePartNameFadingRectangle = "PART_FadingRectangle";
        /// <summary>
        /// Fade length in milliseconds, so the highlight takes three quarters of a second to
        /// disappear.
        /// </summary>
        private const double FadingAnimationDuration = 750.0;

        private Rectangle _fadingRectangle;
        private bool _startFadingOnLoaded;

        /// <summary>
        /// Gibt zurück oder setzt einen Wert, der wie ein Tastschalter zu bedienen ist. Ein Setzen der Property auf <c>True</c> bewirkt das animierte Fading der Selektions-Border.
        /// </summary>
        [Category("Evvovik")]
        [Description("Gibt zurück oder setzt einen Wert, der wie ein Tastschalter zu bedienen ist. " +
                     "Ein Setzen der Property auf <c>True</c> bewirkt das animierte Fading der Selektions-Border.")]
        [Browsable(true)]
        public bool SetFadingSwitch
        {
            get { return (bool)GetValue(SetFadingSwitchProperty); }
            set { SetValue(SetFadingSwitchProperty, value); }
        }

        /// <summary>
        /// Identifiziert die SetFadingSwitch-Property.  
        /// </summary>
        public static readonly DependencyProperty SetFadingSwitchProperty =
            DependencyProperty.Register("SetFadingSwitch", typeof (bool), typeof (SiCDataGridRow),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SetFadingSwitchPropertyChanged));

        /// <summary>
        /// Acts as a push button: only a change to true starts a fade, and the value is reset to
        /// false afterwards so the next true is again a change.
        /// </summary>
        private static void SetFadingSwitchPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var element = sender as SiCDataGridRow;
            if (element != null && args.NewValue != null)
            {
                var setFading = (bool)args.NewValue;
                if (setFading)
                {
                    // Before the row is loaded the template part may be missing, so the request is
                    // kept until Loaded.
                    if (element.IsLoaded)
                    {
                        element.Fading();
                    }
                    else
                    {
                        element._startFadingOnLoaded = true;
                    }

                    // The reset is queued at Send priority instead of set inside the change
                    // callback, so it runs right after this change completes; with two-way binding
                    // the false also flows back to the source.
                    element.Dispatcher.BeginInvoke(new Action(() => element.SetCurrentValue(SetFadingSwitchProperty, false)), DispatcherPriority.Send);
                }
            }
        }

        /// <summary>
        /// Property mit dem die Zelle per Binding gehighlighted werden kann indem der Mouseover aktiviert wird.
        /// </summary>
        [Category("Evvovik")]
        [Description("Property mit dem die Zelle per Binding gehighlighted werden kann indem der Mouseover aktiviert wird.")]
        [Browsable(true)]
        public bool IsHighlighted
        {
            get { return (bool)GetValue(IsHighlightedProperty); }
            set { SetValue(IsHighlightedProperty, value); }
        }
        
        /// <summary>
        /// Identifiziert die <see cref="IsHighlighted" />-Dependency-Property.  
        /// </summary>
        public static readonly DependencyProperty IsHighlightedProperty =
            DependencyProperty.Register("IsHighlighted", typeof (bool), typeof (SiCDataGridRow),
                new FrameworkPropertyMetadata(false));


        /// <summary>
        /// Konstruktor.
        /// </summary>
        public SiCDataGridRow()
        {
            Loaded += SiCDataGridRow_Loaded;
        }

        /// <summary>
        /// Without this override the row would keep the base DataGridRow style and the fading
        /// rectangle part would not exist.
        /// </summary>
        static SiCDataGridRow()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            //This style is defined in themes\SiCDataGridRow.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof (SiCDataGridRow), new FrameworkPropertyMetadata(typeof (SiCDataGridRow)));
        }

        /// <summary>
        /// Shows the rectangle and animates its opacity from the current value to zero; if no
        /// template part was found the call is ignored.
        /// </summary>
        private void Fading()
        {
            if (_fadingRectangle != null)
            {
                _fadingRectangle.Visibility = Visibility.Visible;

                var fadeInAnimationStoryboard = new Storyboard();
                // FillBehavior.Stop drops the animated value when the storyboard ends, so opacity
                // falls back to its base value for the next fade while the Completed handler hides
                // the rectangle.
                fadeInAnimationStoryboard.FillBehavior = FillBehavior.Stop;
                // A new storyboard is built on every call and unhooks this handler itself when
                // done, so handlers do not pile up.
                fadeInAnimationStoryboard.Completed += FadeInAnimationStoryboard_Completed;

                // Starting from the current opacity avoids a jump if the rectangle is already
                // partly faded.
                var fadeAnimation = new DoubleAnimation(_fadingRectangle.Opacity, 0.0,
                    new Duration(TimeSpan.FromMilliseconds(FadingAnimationDuration)));
                Storyboard.SetTarget(fadeAnimation, _fadingRectangle);
                Storyboard.SetTargetProperty(fadeAnimation, new PropertyPath(OpacityProperty));

                fadeInAnimationStoryboard.Children.Add(fadeAnimation);

                fadeInAnimationStoryboard.Begin();
            }
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Stays null if the template has no matching Rectangle; every use checks for that.
            _fadingRectangle = GetTemplateChild(TemplatePartNameFadingRectangle) as Rectangle;
        }

        /// <summary>
        /// Collapses the rectangle once the fade ends, so it stays hidden between fades.
        /// </summary>
        private void FadeInAnimationStoryboard_Completed(object sender, EventArgs e)
        {
            if (_fadingRectangle != null)
            {
                _fadingRectangle.Visibility = Visibility.Collapsed;
            }

            var storyboard = sender as Storyboard;
            if (storyboard != null)
            {
                storyboard.Completed -= FadeInAnimationStoryboard_Completed;
            }
        }

        /// <summary>
        /// Consumes a fade request that came in before the row was loaded.
        /// </summary>
        private void SiCDataGridRow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_startFadingOnLoaded)
            {
                // Runs at Background priority so layout and rendering of the freshly loaded row
                // finish before the animation starts.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Fading();
                }), DispatcherPriority.Background);
                // Cleared at once so a later Loaded event, for example after the row is
                // reattached, does not fade again.
                _startFadingOnLoaded = false;
            }
        }
    }
}
