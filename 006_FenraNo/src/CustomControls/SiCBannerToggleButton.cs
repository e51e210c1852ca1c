using System.Windows;
using System.Windows.Media;

namespace FenraNo.CustomControls {
	/// <summary>
	/// ToggleButton as banner.
	/// </summary>
	[TemplateVisualState(Name = TemplateStateNameExpanded, GroupName = TemplateStateGroup)]
	[TemplateVisualState(Name = TemplateStateNameCollapsed, GroupName = TemplateStateGroup)]
	public class SiCBannerToggleButton : SiCToggleButton {
		#region template states

		/// <summary>
		/// These names must match the visual states in the control template; a state the template
		/// lacks is ignored by GoToState without error.
		/// </summary>
		private const string TemplateStateNameExpanded = "STATE_Expanded";
		private const string TemplateStateNameCollapsed = "STATE_Collapsed";
		private const string TemplateStateGroup = "GROUP_BannerState";

		#endregion template states

		#region constructors

		/// <summary>
		/// Class constructor.
		/// </summary>
		public SiCBannerToggleButton() { }

		/// <summary>
		/// Initializes the static members of the <see cref="SiCBannerToggleButton"/> class.
		/// </summary>
		static SiCBannerToggleButton() {
			// The change callback keeps the visual state in step with the property, so every write
			// to IsBannerExpanded that changes its value moves the template to the matching state.
			IsBannerExpandedProperty = DependencyProperty.Register("IsBannerExpanded", typeof(bool), typeof(SiCBannerToggleButton), new FrameworkPropertyMetadata(false,
				IsBannerExpandedChanged));

			//FlagContent
			FlagContentProperty = DependencyProperty.Register("FlagContent", typeof(object), typeof(SiCBannerToggleButton));
			//FlagGeometry
			FlagContentGeometryProperty = DependencyProperty.Register("FlagContentGeometry", typeof(Geometry), typeof(SiCBannerToggleButton));
			//FlagGeometryWidth
			FlagContentGeometryWidthProperty = DependencyProperty.Register("FlagContentGeometryWidth", typeof(double), typeof(SiCBannerToggleButton), new FrameworkPropertyMetadata(15d));
			//FlagGeometryHeight
			FlagContentGeometryHeightProperty = DependencyProperty.Register("FlagContentGeometryHeight", typeof(double), typeof(SiCBannerToggleButton), new FrameworkPropertyMetadata(15d));

			//CheckedFlagContent
			CheckedFlagContentProperty = DependencyProperty.Register("CheckedFlagContent", typeof(object), typeof(SiCBannerToggleButton));
			//CheckedFlagGeometry
			CheckedFlagContentGeometryProperty = DependencyProperty.Register("CheckedFlagContentGeometry", typeof(Geometry), typeof(SiCBannerToggleButton));
			//CheckedFlagGeometryWidth
			CheckedFlagContentGeometryWidthProperty = DependencyProperty.Register("CheckedFlagContentGeometryWidth", typeof(double), typeof(SiCBannerToggleButton), new FrameworkPropertyMetadata(15d));
			//CheckedFlagGeometryHeight
			CheckedFlagContentGeometryHeightProperty = DependencyProperty.Register("CheckedFlagContentGeometryHeight", typeof(double), typeof(SiCBannerToggleButton), new FrameworkPropertyMetadata(15d));

			// Without this override the control would pick up the base class style instead of its
			// own themed template.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCBannerToggleButton), new FrameworkPropertyMetadata(typeof(SiCBannerToggleButton)));
		}

		#endregion constructors

		#region Methods

		/// <summary>
		/// Update UI states.
		/// </summary>
		private void UpdateStates() {
			// Called from OnApplyTemplate too, so a value set before the template existed still
			// reaches the visual state once the template is applied.
			if (IsBannerExpanded) {
				VisualStateManager.GoToState(this, TemplateStateNameExpanded, true);
			} else {
				VisualStateManager.GoToState(this, TemplateStateNameCollapsed, true);
			}
		}
		/// <summary>
		/// Any change of the checked state collapses the banner, so the next toggle first expands
		/// it again instead of switching state at once.
		/// </summary>
		private void CheckedStateChanged() {
			// The guard avoids writing the same value; the change callback only fires on an actual
			// change anyway.
			if (IsBannerExpanded) {
				IsBannerExpanded = false;
			}
		}
		/// <summary>
		/// On toggle the banner is expanded first; when it is already expanded, the button is toggled.
		/// </summary>
		protected override void OnToggle() {
			// With AutoToggle false the click does nothing here: neither the banner nor the
			// checked state changes.
			if (AutoToggle) {
				// A first click only expands the banner; only a second click while expanded
				// reaches the base toggle. Since mouse enter already expands the banner, a mouse
				// click usually toggles at once, while keyboard activation without hover needs two
				// presses.
				if (!IsBannerExpanded) {
					IsBannerExpanded = true;
				} else {
					// base.OnToggle raises OnChecked or OnUnchecked, which collapse the banner
					// again.
					base.OnToggle();
				}
			}
		}
		/// <summary>
		/// When the button gets unchecked, the banner is collapsed.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnUnchecked(RoutedEventArgs e) {
			// The base call runs first so Checked/Unchecked handlers see the old banner state
			// before it collapses.
			base.OnUnchecked(e);
			CheckedStateChanged();
		}
		/// <summary>
		/// When the button gets checked, the banner is collapsed.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnChecked(RoutedEventArgs e) {
			// Same order as OnUnchecked: the event is raised before the banner collapses.
			base.OnChecked(e);
			CheckedStateChanged();
		}
		/// <summary>
		/// When the mouse is over this button, the banner is expanded.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e) {
			base.OnMouseEnter(e);
			// Hovering expands the banner regardless of AutoToggle.
			IsBannerExpanded = true;
		}
		/// <summary>
		/// When the mouse leaves this button, the banner is collapsed.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e) {
			base.OnMouseLeave(e);
			// Leaving always collapses, so an expanded banner never outlives the hover unless the
			// mouse is still over the button.
			IsBannerExpanded = false;
		}
		/// <summary>
		/// Called when the System.Windows.Controls.Control.Template property changes.
		/// </summary>
		public override void OnApplyTemplate() {
			// UpdateStates needs the template's state groups, so it must run after
			// base.OnApplyTemplate.
			base.OnApplyTemplate();
			UpdateStates();
		}
		#endregion Methods

		#region Dependency Properties

		#region IsBannerExpanded
		/// <summary>
		/// Banner is expandend True or collapsed False.
		/// </summary>
		public static readonly DependencyProperty IsBannerExpandedProperty;

		/// <summary>
		/// IsBannerExpanded is true if Banner is expanded, false if Banner is collapsed.
		/// </summary>
		[System.ComponentModel.Description("Gibt zurück oder setzt einen Wert der es ermöglicht den Button als Banner zu expandieren True oder zu collapsen False.")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		public bool IsBannerExpanded {
			get { return (bool)GetValue(IsBannerExpandedProperty); }
			// The setter is private, so only this class's toggle, check and mouse logic can expand
			// or collapse the banner; binding to it from outside can only read.
			private set { SetValue(IsBannerExpandedProperty, value); }
		}
		/// <summary>
		/// Called when IsBannerExpanded changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private static void IsBannerExpandedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
			// The callback is static and shared; the cast guards against a foreign owner.
			SiCBannerToggleButton button = sender as SiCBannerToggleButton;
			if (button != null) {
				button.UpdateStates();
			}
		}

		#endregion IsBannerExpanded

		#region FlagContent

		/// <summary>
		/// Identifiziert die <see cref="FlagContent"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty FlagContentProperty;
		/// <summary>
		/// Ruft den visuellen Inhalt zum Fähnchen des Banners ab oder legt ihn fest.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		[System.ComponentModel.Description("Gibt zurück oder setzt den visuellen Inhalt des Fähnchens bei einem Banner. Wird nur verwendet, wenn StylePattern auf Banner steht.")]
		public object FlagContent {
			get { return GetValue(FlagContentProperty); }
			set { SetValue(FlagContentProperty, value); }
		}

		#endregion FlagContent

		#region FlagContentGeometry

		/// <summary>
		/// Identifiziert die <see cref="FlagContentGeometry"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty FlagContentGeometryProperty;

		/// <summary>
		/// Ruft die Geometry ab ab, die im Fähnchen als Flat-Optik angezeigt wird, oder legt diese fest.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		[System.ComponentModel.Description("Gibt zurück oder setzt die Geometry, die als Flat-Optik dargestellt werden soll. Diese Geometry wird nur angezeigt wenn die Property FlagContent leer ist. Wird nur verwendet, wenn StylePattern auf Banner steht.")]
		public Geometry FlagContentGeometry {
			get { return (Geometry)GetValue(FlagContentGeometryProperty); }
			set { SetValue(FlagContentGeometryProperty, value); }
		}

		#endregion FlagContentGeometry

		#region FlagContentGeometryWidth

		/// <summary>
		/// Identifiziert die <see cref="FlagContentGeometryWidth"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty FlagContentGeometryWidthProperty;

		/// <summary>
		/// Ruft die Breite der <see cref="FlagContentGeometry"/> ab oder legt diese fest.
		/// </summary>
		[System.ComponentModel.Description("Gibt zurück oder setzt die entsprechende Breite für die FlagContentGeometry. Wird nur verwendet, wenn StylePattern auf Banner steht.")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		public double FlagContentGeometryWidth {
			get { return (double)GetValue(FlagContentGeometryWidthProperty); }
			set { SetValue(FlagContentGeometryWidthProperty, value); }
		}

		#endregion FlagContentGeometryWidth

		#region FlagContentGeometryHeight

		/// <summary>
		/// Identifiziert die <see cref="FlagContentGeometryHeight"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty FlagContentGeometryHeightProperty;

		/// <summary>
		/// Ruft die Höhe der <see cref="FlagContentGeometry"/> ab oder legt diese fest.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Gibt zurück oder setzt die entsprechende Höhe für die FlagContentGeometry. Wird nur verwendet, wenn StylePattern auf Banner steht.")]
		[System.ComponentModel.Category("Evvovik")]
		public double FlagContentGeometryHeight {
			get { return (double)GetValue(FlagContentGeometryHeightProperty); }
			set { SetValue(FlagContentGeometryHeightProperty, value); }
		}

		#endregion FlagContentGeometryHeight

		#region CheckedFlagContent

		/// <summary>
		/// Identifiziert die <see cref="CheckedFlagContent"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty CheckedFlagContentProperty;

		/// <summary>
		/// Ruft den visuellen Inhalt zum Fähnchen des Banners ab oder legt ihn fest.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		[System.ComponentModel.Description("Gibt zurück oder setzt den visuellen Inhalt des Fähnchens bei einem Banner. Wird nur verwendet, wenn StylePattern auf Banner steht. Wird nur verwendet, wenn StylePattern auf Banner steht.")]
		public object CheckedFlagContent {
			get { return GetValue(CheckedFlagContentProperty); }
			set { SetValue(CheckedFlagContentProperty, value); }
		}

		#endregion CheckedFlagContent

		#region CheckedFlagContentGeometry

		/// <summary>
		/// Identifiziert die <see cref="CheckedFlagContentGeometry"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty CheckedFlagContentGeometryProperty;

		/// <summary>
		/// Ruft die Geometry ab ab, die im Fähnchen als Flat-Optik angezeigt wird, oder legt diese fest.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		[System.ComponentModel.Description("Gibt zurück oder setzt die Geometry, die als Flat-Optik dargestellt werden soll. Diese Geometry wird nur angezeigt wenn die Property CheckedFlagContent leer ist. Wird nur verwendet, wenn StylePattern auf Banner steht.")]
		public Geometry CheckedFlagContentGeometry {
			get { return (Geometry)GetValue(CheckedFlagContentGeometryProperty); }
			set { SetValue(CheckedFlagContentGeometryProperty, value); }
		}

		#endregion CheckedFlagContentGeometry

		#region CheckedFlagContentGeometryWidth

		/// <summary>
		/// Identifiziert die <see cref="CheckedFlagContentGeometryWidth"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty CheckedFlagContentGeometryWidthProperty;

		/// <summary>
		/// Ruft die Breite der <see cref="CheckedFlagContentGeometry"/> ab oder legt diese fest.
		/// </summary>
		[System.ComponentModel.Category("Evvovik")]
		[System.ComponentModel.Description("Gibt zurück oder setzt die entsprechende Breite für die CheckedFlagContentGeometry. Wird nur verwendet, wenn StylePattern auf Banner steht.")]
		[System.ComponentModel.Browsable(true)]
		public double CheckedFlagContentGeometryWidth {
			get { return (double)GetValue(CheckedFlagContentGeometryWidthProperty); }
			set { SetValue(CheckedFlagContentGeometryWidthProperty, value); }
		}

		#endregion CheckedFlagContentGeometryWidth

		#region CheckedFlagContentGeometryHeight

		/// <summary>
		/// Identifiziert die <see cref="CheckedFlagContentGeometryHeight"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty CheckedFlagContentGeometryHeightProperty;

		/// <summary>
		/// Ruft die Höhe der <see cref="CheckedFlagContentGeometry"/> ab oder legt diese fest.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Gibt zurück oder setzt die entsprechende Höhe für die CheckedFlagContentGeometry. Wird nur verwendet, wenn StylePattern auf Banner steht.")]
		[System.ComponentModel.Category("Evvovik")]
		public double CheckedFlagContentGeometryHeight {
			get { return (double)GetValue(CheckedFlagContentGeometryHeightProperty); }
			set { SetValue(CheckedFlagContentGeometryHeightProperty, value); }
		}

		#endregion CheckedFlagContentGeometryHeight

		#endregion Dependency Properties
	}
}
