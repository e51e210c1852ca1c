using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using FenraNo.DragDrop;

namespace FenraNo
{
    /// <summary>
    /// Basis Klasse für die modernisierten Skroll-Viewer-Buttons. Buttons der Form Linkes-Pfeil / Rechts-Pfeil
    /// </summary>
    public abstract class SiCScrollViewerButtonBase : RepeatButton
    {

        #region dependency propery
        
        /// <summary>
        /// Legt fest in welche Richtung zu scrollen ist.
        /// </summary>
        public static readonly DependencyProperty ButtonDirectionPropery = DependencyProperty.Register("ButtonDirection", typeof(SiEButtonDirections), typeof(SiCScrollViewerButtonBase));

        /// <summary>
        /// Gets or sets the ButtonDirection property.  
        /// Buttondirection of the current button
        /// </summary>
        public SiEButtonDirections  ButtonDirection
        {
            get { return (SiEButtonDirections)GetValue(ButtonDirectionPropery); }
            set { SetValue(ButtonDirectionPropery, value); }
        }
        #endregion
        /// <summary>
        /// Legt fest in welche Richtung der Button für die Funktion zeigt.
        /// </summary>
        public enum SiEButtonDirections
        {
            /// <summary>
            /// linker Button
            /// </summary>
            Left,

            /// <summary>
            /// Rechter Button
            /// </summary>
            Right
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Normal is entered first, then the arrow state for the direction, both without
            // transitions. ButtonDirection is registered without a change callback, so the arrow
            // is only chosen here when the template is applied.
            VisualStateManager.GoToState(this, "Normal", false);
            switch (ButtonDirection)
            {
                case SiEButtonDirections.Left:
                    VisualStateManager.GoToState(this, "ToLeftArrow", false);
                    break;
                case SiEButtonDirections.Right:
                    VisualStateManager.GoToState(this, "ToRightArrow", false);
                    break;
                default:
                    // Any value outside Left and Right, for example a cast integer, throws during
                    // template application.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }//: SiCScrollViewerButtonBase


    /// <summary>
    /// Repräsentiert einen modernisierten Skroll-Viewer-Buttons. Buttons der Form Linkes-Pfeil / Rechts-Pfeil mit großer Darstellung
    /// </summary>
    public class SiCScrollViewerButtonHuge : SiCScrollViewerButtonBase
    {
        /// <summary>
        /// static constructor
        /// </summary>
         static SiCScrollViewerButtonHuge()
        {        
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCScrollViewerButtonHuge), new System.Windows.FrameworkPropertyMetadata(typeof(SiCScrollViewerButtonHuge)));
        }
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public SiCScrollViewerButtonHuge(): base() {}
    }//: SiCScrollViewerButtonHuge

    /// <summary>
    /// Repräsentiert einen modernisierten Skroll-Viewer-Buttons. Buttons der Form Linkes-Pfeil / Rechts-Pfeil mit kleiner Darstellung
    /// </summary>
    public class SiCScrollViewerButtonSmall : SiCScrollViewerButtonBase, SiIDragDropTarget
    {

        #region dependency propery

        /// <summary>
        /// Identifies the <see cref="IsDragMouseOver"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsDragMouseOverProperty =
            DependencyProperty.Register("IsDragMouseOver", typeof(bool), typeof(SiCScrollViewerButtonSmall),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Gets or sets a value indicating whether the mouse is currently being dragged over this item.
        /// </summary>
        [Browsable(true), Description("Gibt zurück oder setzt (private) einen Wert, der bestimmt, ob die Maus während eines Drag-Vorganges über diesem Element liegt.")]
        public bool IsDragMouseOver
        {
            get { return (bool)GetValue(IsDragMouseOverProperty); }
            set { SetValue(IsDragMouseOverProperty, value); }
        }

        #endregion dependecy propory

        /// <summary>
        /// This is the interval in milliseconds between scroll steps while dragging.
        /// </summary>
        private const int DragScrollingRefreshTime = 500;
        /// <summary>
        /// Timer, der das Scrollen während des Drag&amp;Drop-Vorgangs steuert
        /// </summary>
        private DispatcherTimer _dragScrollingTimer;

        /// <summary>
        /// static constructor
        /// </summary>
        static SiCScrollViewerButtonSmall()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCScrollViewerButtonSmall), new System.Windows.FrameworkPropertyMetadata(typeof(SiCScrollViewerButtonSmall)));
        }

        #region private helper methods
        /// <summary>
        /// stellt den Drag-Scroll-Timer sicher
        /// </summary>
        private void StartDragScrollingTimer()
        {
            if (_dragScrollingTimer == null)
            {
                // This DispatcherTimer constructor starts the timer at once, so only an existing
                // timer needs Start. Send priority runs the ticks ahead of other queued dispatcher
                // work.
                _dragScrollingTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, DragScrollingRefreshTime), DispatcherPriority.Send, DragScrollingTimerTick, Dispatcher);
            }
            else
            {
                _dragScrollingTimer.Start();
            }
        }

        /// <summary>
        /// stoppt den Timer im Drag-Drop-Vorgang und verwirft ihn.
        /// </summary>
        private void StopDragScrollingTimer()
        {
            if (_dragScrollingTimer != null)
            {
                _dragScrollingTimer.Stop();
                // The timer is discarded, so the next start creates a new one.
                _dragScrollingTimer = null;
            }
        }

        /// <summary>
        /// startet den Timer im Drag-Drop-Vorgang neu. (verhindert das halten in die Scrollrichtung zum Ende des Elements)
        /// </summary>
        private void RestartDragScrollingTimer()
        {
            if (_dragScrollingTimer != null)
            {
                // Stopping and starting resets the interval, so each call moves the next tick a
                // full 500 ms away.
                _dragScrollingTimer.Stop();
            }
            StartDragScrollingTimer();
        }
        #endregion
        #region Event-Handler
        
        /// <summary>
        /// Kümmert sich um das Scrollen während des Drag&amp;Drop-Vorgangs. (ruft Command von CC auf: OnButtonRightDragOver, OnButtonLeftDragOver)
        /// </summary>
        /// <param name="sender">Auslöser des Events (RepeatButton)</param>
        /// <param name="args">zutreffende Event-Argumente</param>
        private void DragScrollingTimerTick(object sender, EventArgs args)
        {
            // Scrolling continues only while the left mouse button is held and a command is set.
            // Otherwise the drag-over flag is cleared and the timer discarded.
            if (Command != null && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // Focus is taken on every tick, before the command runs.
                Focus();
                if (Command != null && Command.CanExecute(null))
                {
                    // The command is run with a null parameter, not with CommandParameter.
                    Command.Execute(null);
                }
            }
            else
            {
                IsDragMouseOver = false;
                StopDragScrollingTimer();
            }
        }
        #endregion event-handler
        #region public methods
        /// <summary>
        /// Ermittelt, ob das "Drop"-Element auf diesem Element erlaubt ist.
        /// </summary>
        /// <param name="dragData">Daten der "Drop"-Operation.</param>
        /// <returns>immer False, startet aber den Drag-Scroll-Timer neu.</returns>
        public bool CanDrop(object dragData)
        {
            // Returning false keeps drops off this button; the call is used only to restart the
            // scroll timer.
            RestartDragScrollingTimer();
            return false;
        }

        /// <summary>
        /// Aufruf wenn der Cursor in das Element im Drag-Vorgang eintritt
        /// </summary>
        public void OnDragEnter()
        {
            // The flag and the timer are set together, and both OnDragLeave and a tick without a
            // pressed button clear them again.
            IsDragMouseOver = true;
            StartDragScrollingTimer();
        }

        public void OnDragLeave()
        {
            // Leaving discards the timer, so the next enter starts with a full 500 ms interval.
            IsDragMouseOver = false;
            StopDragScrollingTimer();
        }
        #endregion public methods
    }//: SiCScrollViewerButtonSmall
}//: namespace
