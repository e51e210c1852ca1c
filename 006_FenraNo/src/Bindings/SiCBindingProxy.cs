/*
 * Freezable holder for one value of any type, so a value bound into Data can be read by other
 * bindings when the proxy sits in resources.
 */
using System.ComponentModel;
using System.Windows;

namespace FenraNo.Bindings
{
	public class SiCBindingProxy : Freezable
	{
		#region Data Property
		[Description("Gibt zurück oder setzt einen Wert, der festlegt, ob eine Zelle bei einem einzelnen Klick in den Editiermodus geht.")]
		[Category("Evvovik")]
		[Browsable(true)]
		public object Data
		{
			get { return GetValue(DataProperty); }
			set { SetValue(DataProperty, value); }
		}

		public static readonly DependencyProperty DataProperty =
			DependencyProperty.Register("Data", typeof(object), typeof(SiCBindingProxy), new FrameworkPropertyMetadata(null));
		#endregion


		/// <summary>
		/// Freezable requires this factory so that copies and clones get a new instance of this
		/// type.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new SiCBindingProxy();
		}
	}
}
