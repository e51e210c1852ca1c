using System;
using System.Windows;
using System.Windows.Media;

namespace FenraNo.CustomControls {
	/// <summary>
	/// Image toggle button whose template shows ContentImageSource or CheckedContentImageSource and
	/// optionally an add-on chosen by CurrentAddOn.
	/// </summary>
	public class SiCImageToggleButton : SiCToggleButton {
		static SiCImageToggleButton() {
			ContentImageSourceProperty = DependencyProperty.Register("ContentImageSource", typeof(ImageSource), typeof(SiCImageToggleButton));
			CheckedContentImageSourceProperty = DependencyProperty.Register("CheckedContentImageSource", typeof(ImageSource), typeof(SiCImageToggleButton));
			// Default None, so no add-on is shown until CurrentAddOn is set.
			CurrentAddOnProperty = DependencyProperty.Register("CurrentAddOn", typeof(SiEImageToggleButtonAddOn), typeof(SiCImageToggleButton), new FrameworkPropertyMetadata(SiEImageToggleButtonAddOn.None));
			// AddOnProgress starts at 0; this class does not clamp it, so the template decides the
			// valid range.
			AddOnProgressProperty = DependencyProperty.Register("AddOnProgress", typeof(double), typeof(SiCImageToggleButton), new FrameworkPropertyMetadata(0.0d));
			// AddOnCount starts at 0 and is not validated; negative values are accepted.
			AddOnCountProperty = DependencyProperty.Register("AddOnCount", typeof(int), typeof(SiCImageToggleButton), new FrameworkPropertyMetadata(0));
			// Points the control at its own default style; without it the base toggle button
			// template would be used.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SiCImageToggleButton), new FrameworkPropertyMetadata(typeof(SiCImageToggleButton)));
		}
		#region ContentImageSource
		/// <summary>
		/// Identifiziert die <see cref="ContentImageSource"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty ContentImageSourceProperty;
		/// <summary>
		/// Ruft den Bildinhalt ab oder legt ihn fest.
		/// </summary>
		[System.ComponentModel.Description("Gibt zurück oder setzt eine ImageSource für das angezeigt Bild.")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		public ImageSource ContentImageSource {
			get { return (ImageSource)GetValue(ContentImageSourceProperty); }
			set { SetValue(ContentImageSourceProperty, value); }
		}
		#endregion
		#region CheckedContentImageSource
		/// <summary>
		/// Identifiziert die <see cref="CheckedContentImageSource"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty CheckedContentImageSourceProperty;
		/// <summary>
		/// Ruft den Bildinhalt ab oder legt fest, wenn der Button getogglet ist.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Gibt zurück oder setzt eine ImageSource für das angezeigt Bild, wenn der Button getogglet ist. ")]
		[System.ComponentModel.Category("Evvovik")]
		public ImageSource CheckedContentImageSource {
			get { return (ImageSource)GetValue(CheckedContentImageSourceProperty); }
			set { SetValue(CheckedContentImageSourceProperty, value); }
		}
		#endregion
		#region CurrentAddOn
		/// <summary>
		/// Identifiziert die <see cref="CurrentAddOn"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty CurrentAddOnProperty;
		/// <summary>
		/// Ruft das aktuelle AddOn ab oder legt ihn fest.
		/// </summary>
		[System.ComponentModel.Description("Gibt zurück oder setzt das AddOn, welches zusätzlich an diesem Control dargestellt werden soll.")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		public SiEImageToggleButtonAddOn CurrentAddOn {
			get { return (SiEImageToggleButtonAddOn)GetValue(CurrentAddOnProperty); }
			set { SetValue(CurrentAddOnProperty, value); }
		}
		#endregion
		#region AddOnProgress
		/// <summary>
		/// Identifiziert die <see cref="AddOnProgress"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty AddOnProgressProperty;
		/// <summary>
		/// Ruft den Fortschrittswert für das AddOn ab oder legt diesen fest.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Gibt zurück oder setzt den Progress für SiEImageToggleButtonAddOn.Progress und SiEImageToggleButtonAddOn.ErrorProgress.")]
		[System.ComponentModel.Category("Evvovik")]
		public double AddOnProgress {
			get { return (double)GetValue(AddOnProgressProperty); }
			set { SetValue(AddOnProgressProperty, value); }
		}
		#endregion
		#region AddOnCount
		/// <summary>
		/// Identifiziert die <see cref="AddOnCount"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty AddOnCountProperty;
		/// <summary>
		/// Ruft den Fortschrittswert des einzulesenden Fotos im AddOn ab oder legt diesen fest.
		/// </summary>
		[System.ComponentModel.Description("Gibt zurück oder setzt den Progress für SiEImageToggleButtonAddOn.Progress und SiEImageToggleButtonAddOn.ErrorProgress.")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Evvovik")]
		public int AddOnCount {
			get { return (int)GetValue(AddOnCountProperty); }
			set { SetValue(AddOnCountProperty, value); }
		}
		#endregion
	}
}
