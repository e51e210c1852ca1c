using FenraNo.CustomControls.Shapes;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FenraNo.CustomControls {
	/// <summary>
	/// SiCToggleButtonContainer has a list of SiCToggleButton. One of this Buttons will be marked steady toggled. On any Click the Button changed its state.
	/// </summary>
	public class SiCToggleButtonContainer : ItemsControl {

		/// <summary>
		/// Initialisiert das Steuerelement.
		/// </summary>
		static SiCToggleButtonContainer() {
			// Stored on the container; this class does not pass it to the buttons, so a template
			// or style must bind to it.
			IsThreeStateProperty = DependencyProperty.Register("IsThreeState", typeof(bool), typeof(SiCToggleButtonContainer),
				new FrameworkPropertyMetadata(false));
			AutoToggleProperty = DependencyProperty.Register("AutoToggle", typeof(bool), typeof(SiCToggleButtonContainer), new FrameworkPropertyMetadata(true));
			StylePatternProperty = DependencyProperty.Register("StylePattern", typeof(SiEStylePatternToggleButtonContainer), typeof(SiCToggleButtonContainer),
				new FrameworkPropertyMetadata(SiEStylePatternToggleButtonContainer.Default));
			GlassPaneThicknessProperty = DependencyProperty.Register("GlassPaneThickness", typeof(double), typeof(SiCToggleButtonContainer), new FrameworkPropertyMetadata(4.0d));
			// NaN as default means no button is current yet, and it cannot equal any index set as
			// ButtonId.
			CurrentButtonIdProperty = DependencyProperty.Register("CurrentButtonId", typeof(object), typeof(SiCToggleButtonContainer),
				new FrameworkPropertyMetadata(double.NaN));
			RequestedButtonIdProperty = DependencyProperty.Register("RequestedButtonId", typeof(object), typeof(SiCToggleButtonContainer),
				new FrameworkPropertyMetadata(double.NaN));

			// Default null marks a button without id; InvalidateItemPosition then assigns its
			// index.
			ButtonIdProperty = DependencyProperty.RegisterAttached("ButtonId", typeof(object), typeof(SiCToggleButtonContainer), new FrameworkPropertyMetadata(null));
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCToggleButtonContainer), new FrameworkPropertyMetadata(typeof(SiCToggleButtonContainer)));

		}

		#region Properties

		#region IsThreeState

		/// <summary>
		/// Identifies the IsThreeState dependency property.
		/// </summary>
		public static readonly DependencyProperty IsThreeStateProperty;

		/// <summary>
		/// Gets or sets a value that indicates whether each SiCToggleButton they contains has two or three states.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.Category("Evvovik")]
		[System.ComponentModel.Description("The IsThreeState property determines whether all ToggleButtons in this control support two or three states.")]
		public bool IsThreeState {
			get { return (bool)GetValue(IsThreeStateProperty); }
			set { SetValue(IsThreeStateProperty, value); }
		}
		#endregion

		#region AutoToggle

		/// <summary>
		/// Identifies the AutoToggle dependency property.
		/// </summary>
		public static readonly DependencyProperty AutoToggleProperty;

		/// <summary>
		/// Gets or sets a value that indicates whether each SiCToggleButton they contains is automatically toggle or not.
		/// </summary>
		[System.ComponentModel.Category("Evvovik")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Gibt zurück oder setzt einen Wert, der die Toggle-Funktionalität aller Buttons sperrt (False) oder nicht (True)>.")]
		public bool AutoToggle {
			get { return (bool)GetValue(AutoToggleProperty); }
			set { SetValue(AutoToggleProperty, value); }
		}
		#endregion

		#region StylePattern

		/// <summary>
		/// Identifies the StylePattern dependency property.
		/// </summary>
		public static readonly DependencyProperty StylePatternProperty;

		/// <summary>
		/// Ruft den visuellen Stil des ToggleButtonContainers ab oder legt ihn fest. Dieser definiert das Design.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		[System.ComponentModel.Description("Gibt zurück oder setzt das visuelle Pattern welches dieser ToggleButtonContainer annehmen soll.")]
		public SiEStylePatternToggleButtonContainer StylePattern {
			get { return (SiEStylePatternToggleButtonContainer)GetValue(StylePatternProperty); }
			set { SetValue(StylePatternProperty, value); }
		}
		#endregion

		#region GlassPaneThickness

		/// <summary>
		/// Identifies the GlassPaneThickness dependency property.
		/// </summary>
		public static readonly DependencyProperty GlassPaneThicknessProperty;

		/// <summary>
		/// Gets or sets a value that indicates the number of pixels separating the bottom glass pane from the upper glass pane.
		/// </summary>
		[System.ComponentModel.Description("Setzt oder gibt zurück die optische Dicke der Glasscheibe.")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		public double GlassPaneThickness {
			get { return (double)GetValue(GlassPaneThicknessProperty); }
			set { SetValue(GlassPaneThicknessProperty, value); }
		}
		#endregion

		#region CurrentButtonId

		/// <summary>
		/// Identifiziert die <see cref="CurrentButtonId"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty CurrentButtonIdProperty;

		/// <summary>
		/// Ruft die ID des aktuell ausgewählten und damit auch des aktuellen Buttons ab oder legt diese fest.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		[System.ComponentModel.Description("Gibt den CurrentButtonId an, also den ausgewählten und aktiven Bearbeitungsschritt.")]
		public object CurrentButtonId {
			get { return GetValue(CurrentButtonIdProperty); }
			set { SetValue(CurrentButtonIdProperty, value); }
		}

		#endregion CurrentButtonId

		#region RequestedButtonId

		/// <summary>
		/// Identifiziert die <see cref="RequestedButtonId"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty RequestedButtonIdProperty;

		/// <summary>
		/// Ruft die ID des Buttons ab, der angeclickt oder per kommand gesetzt wurde, aber noch nicht  (z.B. wegen Rückmeldungen) direkt als CurrentButton gesetzt wurde oder legt diese fest.
		/// </summary>
		[System.ComponentModel.Category("Evvovik")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Gibt den RequestedButtonId an, also den gerade gedrückten Button, bevor der ausgewählte Step aktiviert wird.")]
		public object RequestedButtonId {
			get { return GetValue(RequestedButtonIdProperty); }
			set { SetValue(RequestedButtonIdProperty, value); }
		}

		#endregion RequestedButtonId

		#region ButtonId

		/// <summary>
		/// Identifies the ButtonId dependency property.
		/// </summary>
		public static readonly DependencyProperty ButtonIdProperty;

		#endregion ButtonId

		#endregion Properties

		#region overrides

		/// <summary>
		/// When the items change, buttons without a ButtonId get their index as id, and the first and last visible button are defined.
		/// </summary>
		private void InvalidateItemPosition() {
			// The first visible button gets no start arrow, so the bar begins flat; all other
			// buttons, including invisible ones before it, get one.
			bool hasStartArrow = false;
			int i = 0;
			SiCToggleButton cb;
			for (; i < Items.Count; i++) {
				cb = Items[i] as SiCToggleButton;
				// Items that are not buttons themselves are looked up through their generated
				// container, which may not exist yet and is then skipped.
				if (cb == null) { cb = ItemContainerGenerator.ContainerFromItem(Items[i]) as SiCToggleButton; }
				if (cb != null) {
					if (cb.Visibility == Visibility.Visible && !hasStartArrow) {
						cb.SetValue(SiCArrowButtonShape.HasStartArrowProperty, false);
						hasStartArrow = true;
					} else {
						cb.SetValue(SiCArrowButtonShape.HasStartArrowProperty, true);
					}
					// Every button first gets an end arrow; the second loop removes it from the
					// last visible one.
					cb.SetValue(SiCArrowButtonShape.HasEndArrowProperty, true);
					if (cb.GetValue(ButtonIdProperty) == null) {
						// Uses the item index, counting invisible items too, e.g. the third item
						// gets id 2 even when the first is collapsed.
						cb.SetValue(ButtonIdProperty, i);
					}
				}
			}
			// Walks back to find the last visible button; stops at the first hit.
			for (i = Items.Count - 1; i >= 0; i--) {
				cb = Items[i] as SiCToggleButton;
				if (cb == null) { cb = ItemContainerGenerator.ContainerFromItem(Items[i]) as SiCToggleButton; }
				if (cb != null && cb.Visibility == Visibility.Visible) {
					cb.SetValue(SiCArrowButtonShape.HasEndArrowProperty, false);
					return;
				}
			}
		}
		/// <summary>
		/// Called when the items collection associated with the control changes.
		/// </summary>
		/// <param name="e">Event data for the event.</param>
		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e) {
			base.OnItemsChanged(e);
			// Runs on every change to recompute arrows and ids; changes in a button's Visibility
			// alone do not trigger it.
			InvalidateItemPosition();
		}
		/// <summary>
		/// Provides a mechanism to elements for which an ItemContainerStyle is specified to interact with layout during the container generation phase.
		/// </summary>
		/// <returns></returns>
		protected override DependencyObject GetContainerForItemOverride() {
			// Items that are not SiCToggleButton are wrapped in a plain SiCToggleButton.
			return new SiCToggleButton();
		}
		/// <summary>
		/// Identify of this Item is a ToggleButton.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		protected override bool IsItemItsOwnContainerOverride(object item) {
			return item is SiCToggleButton;
		}
		/// <summary>
		/// Prepares the specified element to display the specified item and recomputes arrows and ids once the container exists.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="item"></param>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			base.PrepareContainerForItemOverride(element, item);
			InvalidateItemPosition();
		}

		#endregion overrides

		#region methodes

		#region attached properties

		#region Button Id

		/// <summary>
		/// Gets the value of the ButtonId attached property for a specified UIElement.
		/// </summary>
		/// <param name="dobject"></param>
		/// <returns></returns>
		public static object GetButtonId(DependencyObject dobject) {
			return dobject.GetValue(ButtonIdProperty);
		}
		/// <summary>
		/// Sets the value of the ButtonId attached property to a specified UIElement.
		/// </summary>
		/// <param name="dobject"></param>
		/// <param name="value"></param>
		public static void SetButtonId(DependencyObject dobject, object value) {
			dobject.SetValue(ButtonIdProperty, value);
		}
		#endregion

		#endregion attached properties

		#endregion
	}
}
