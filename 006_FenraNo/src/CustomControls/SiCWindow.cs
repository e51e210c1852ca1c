using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenraNo.CustomControls {
	/// <summary>
	/// Repräsentiert ein spezielles Fensterelement.
	/// </summary>
	public class SiCWindow : Window {
		/// <summary>
		/// Wenn AllowClosingWithAltF4 True ist kann das Fenster mit Alt-F4 geschlossen werden, wenn es false ist kann das Fenster nicht mit Alt-F4 geschlossen werden.
		/// </summary>
		[System.ComponentModel.Category("Evvovik")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Description("Gibt zurück oder setzt einen Wert, der festlegt, ob das Fenster über Alt F4 geschlossen werden darf. Der Default ist true.")]
		public bool AllowClosingWithAltF4 {
			get { return (bool)GetValue(AllowClosingWithAltF4Property); }
			set { SetValue(AllowClosingWithAltF4Property, value); }
		}
		/// <summary>
		/// Identifiziert die <see cref="AllowClosingWithAltF4"/> Abhängigkeitseigenschaft.
		/// </summary>
		public static readonly DependencyProperty AllowClosingWithAltF4Property =
			DependencyProperty.Register("AllowClosingWithAltF4", typeof(bool), typeof(SiCWindow), new FrameworkPropertyMetadata(true));

		/// <summary>
		/// Alt+F4 is recognised by the key state at closing time, so any close requested while Alt
		/// and F4 are held is treated as Alt+F4.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
			base.OnClosing(e);
			// Modifiers must be exactly Alt; Ctrl+Alt+F4 does not count and closes.
			if (Keyboard.IsKeyDown(Key.F4) && Keyboard.Modifiers == ModifierKeys.Alt && !this.AllowClosingWithAltF4) {
				e.Cancel = true;
				return;
			} else {
				if (this.Owner != null) {
					// Returns focus to the owner so it does not go to another application after
					// this window closes.
					this.Owner.Focus();
				}
			}
		}
	}
}
