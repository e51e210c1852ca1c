using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace FenraNo.Behaviors
{
	/// <summary>
	/// Behavior for a TextBox that set cursor to end of TextBox on first focus.
	/// </summary>
	public class SiCSetCursorToEndTextBoxBehavior : Behavior< UIElement >
	{
		private TextBox _textBox;

		protected override void OnAttached()
		{
			base.OnAttached();
			// Only a TextBox gets the handler. Any other element attaches without effect.
			_textBox = AssociatedObject as TextBox;
			if (_textBox != null)
			{
				_textBox.GotFocus += OnTextBoxGotFocus;
			}
		}

		protected override void OnDetaching()
		{
			if (_textBox != null)
			{
				_textBox.GotFocus -= OnTextBoxGotFocus;
			}
			base.OnDetaching();
		}

		private void OnTextBoxGotFocus(object sender, RoutedEventArgs routedEventArgs)
		{
			// Puts the caret after the last character. This runs on every GotFocus.
			_textBox.CaretIndex = _textBox.Text.Length;
		}
	}
}
