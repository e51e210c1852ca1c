/*
 * XAML markup extension that is also its own value converter, applying one of four arithmetic
 * operators between a bound value and the converter parameter. Numbers are combined with the
 * parameter read as a double, and Thickness values side by side with a Thickness parsed from the
 * parameter. ConvertBack applies the inverse operator, so a two-way binding can undo Convert.
 * Input it cannot handle yields DependencyProperty.UnsetValue, which tells the binding no value
 * was produced.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace FenraNo.Converter
{
	public class SiCUniversalMathConverterExtension : MarkupExtension, IValueConverter
	{
		public SiEMathOperator CurrentMathOperator
		{
			get;
			private set;
		}

		/// <summary>
		/// The operator is fixed at construction, which in XAML comes from the extension's
		/// positional argument.
		/// </summary>
		public SiCUniversalMathConverterExtension(SiEMathOperator currentMathOperator)
		{
			CurrentMathOperator = currentMathOperator;
		}

		/// <summary>
		/// Accepts the listed integer and double types outright, and any other value whose ToString
		/// parses as a double under the current culture, so a string such as "5" passes.
		/// </summary>
		private bool IsNumber(object value)
		{
			bool result = false;

			if (value != null)
			{
				if (value is short || value is int || value is long || value is double || value is ushort || value is uint || value is ulong)
				{
					result = true;
				}
				else
				{
					double d;
					if (double.TryParse(value.ToString(), out d))
					{
						result = true;
					}
				}
			}
			return result;
		}

		private object Sum(object leftOperand, double rightOperand)
		{
			object result = DependencyProperty.UnsetValue;

			// Only the seven listed types produce a number; any other left operand, including a
			// numeric string accepted by IsNumber, leaves UnsetValue. Every branch promotes to
			// double, so an int 5 plus 1.5 yields the boxed double 6.5.
			if (leftOperand is short)
			{
				result = (short)leftOperand + rightOperand;
			}
			else if (leftOperand is int)
			{
				result = (int)leftOperand + rightOperand;
			}
			else if (leftOperand is long)
			{
				result = (long)leftOperand + rightOperand;
			}
			else if (leftOperand is ushort)
			{
				result = (ushort)leftOperand + rightOperand;
			}
			else if (leftOperand is uint)
			{
				result = (uint)leftOperand + rightOperand;
			}
			else if (leftOperand is ulong)
			{
				result = (ulong)leftOperand + rightOperand;
			}
			else if (leftOperand is double)
			{
				result = (double)leftOperand + rightOperand;
			}

			return result;
		}

		private object Subtract(object leftOperand, double rightOperand)
		{
			object result = DependencyProperty.UnsetValue;

			if (leftOperand is short)
			{
				// Same type dispatch as Sum; an int 10 minus 2.5 gives the double 7.5.
				result = (short)leftOperand - rightOperand;
			}
			else if (leftOperand is int)
			{
				result = (int)leftOperand - rightOperand;
			}
			else if (leftOperand is long)
			{
				result = (long)leftOperand - rightOperand;
			}
			else if (leftOperand is ushort)
			{
				result = (ushort)leftOperand - rightOperand;
			}
			else if (leftOperand is uint)
			{
				result = (uint)leftOperand - rightOperand;
			}
			else if (leftOperand is ulong)
			{
				result = (ulong)leftOperand - rightOperand;
			}
			else if (leftOperand is double)
			{
				result = (double)leftOperand - rightOperand;
			}
			return result;
		}

		private object Multiply(object leftOperand, double rightOperand)
		{
			object result = DependencyProperty.UnsetValue;

			if (leftOperand is short)
			{
				// An int 4 times 0.5 gives the double 2.0.
				result = (short)leftOperand * rightOperand;
			}
			else if (leftOperand is int)
			{
				result = (int)leftOperand * rightOperand;
			}
			else if (leftOperand is long)
			{
				result = (long)leftOperand * rightOperand;
			}
			else if (leftOperand is ushort)
			{
				result = (ushort)leftOperand * rightOperand;
			}
			else if (leftOperand is uint)
			{
				result = (uint)leftOperand * rightOperand;
			}
			else if (leftOperand is ulong)
			{
				result = (ulong)leftOperand * rightOperand;
			}
			else if (leftOperand is double)
			{
				result = (double)leftOperand * rightOperand;
			}

			return result;
		}

		private object Divide(object leftOperand, double rightOperand)
		{
			object result = DependencyProperty.UnsetValue;

			if (leftOperand is short)
			{
				// Division is done in double, so an int 7 divided by 2 gives 3.5, and dividing by
				// zero gives infinity or NaN instead of throwing.
				result = (short)leftOperand / rightOperand;
			}
			else if (leftOperand is int)
			{
				result = (int)leftOperand / rightOperand;
			}
			else if (leftOperand is long)
			{
				result = (long)leftOperand / rightOperand;
			}
			else if (leftOperand is ushort)
			{
				result = (ushort)leftOperand / rightOperand;
			}
			else if (leftOperand is uint)
			{
				result = (uint)leftOperand / rightOperand;
			}
			else if (leftOperand is ulong)
			{
				result = (ulong)leftOperand / rightOperand;
			}
			else if (leftOperand is double)
			{
				result = (double)leftOperand / rightOperand;
			}
			return result;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// Returning itself lets the same instance serve as the binding's Converter.
			return this;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			object result = DependencyProperty.UnsetValue;
			// String parameters pass through unchanged; other types are turned into invariant text
			// first.
			if (parameter != null)
			{
				// Non-string parameters are written with the invariant culture, so the parsing below
				// reads "1.5" as 1.5 under any culture.
				parameter = System.Convert.ToString(parameter, CultureInfo.InvariantCulture);
			}
			double numberOperand;
			if (value is Thickness)
			{
				var converter = new ThicknessConverter();
				// ThicknessConverter reads one, two or four numbers; "1,2,3,4" gives Left 1, Top
				// 2, Right 3, Bottom 4.
				var operand = (Thickness)converter.ConvertFromInvariantString(parameter.ToString());
				// Thickness is a struct, so changing thickWert leaves the bound source value
				// untouched.
				var thickWert = (Thickness)value;

				switch (CurrentMathOperator)
				{
					case SiEMathOperator.Addition:
						// Each side is combined with the matching side of the operand; value
						// (10,10,10,10) with parameter "1,2,3,4" under Addition gives Left 11, Top
						// 12, Right 13, Bottom 14.
						thickWert.Bottom = thickWert.Bottom + operand.Bottom;
						thickWert.Left = thickWert.Left + operand.Left;
						thickWert.Right = thickWert.Right + operand.Right;
						thickWert.Top = thickWert.Top + operand.Top;
						break;
					case SiEMathOperator.Subtraction:
						thickWert.Bottom = thickWert.Bottom - operand.Bottom;
						thickWert.Left = thickWert.Left - operand.Left;
						thickWert.Right = thickWert.Right - operand.Right;
						thickWert.Top = thickWert.Top - operand.Top;
						break;
					case SiEMathOperator.Division:
						thickWert.Bottom = thickWert.Bottom / operand.Bottom;
						thickWert.Left = thickWert.Left / operand.Left;
						thickWert.Right = thickWert.Right / operand.Right;
						thickWert.Top = thickWert.Top / operand.Top;
						break;
					case SiEMathOperator.Multiplication:
						thickWert.Bottom = thickWert.Bottom * operand.Bottom;
						thickWert.Left = thickWert.Left * operand.Left;
						thickWert.Right = thickWert.Right * operand.Right;
						thickWert.Top = thickWert.Top * operand.Top;
						break;
				}
				result = thickWert;
			}
			else if (IsNumber(value) && parameter != null && double.TryParse(parameter.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out numberOperand))
			{
				// This path runs only when value is a number and the parameter parses with the
				// invariant culture, thousands separators allowed, so "1,000.5" reads as 1000.5.
				double operand = numberOperand;

				switch (CurrentMathOperator)
				{
					case SiEMathOperator.Addition:
						// A result other than UnsetValue is always a boxed double, whatever
						// numeric type came in.
						result = Sum(value, operand);
						break;
					case SiEMathOperator.Subtraction:
						result = Subtract(value, operand);
						break;
					case SiEMathOperator.Division:
						result = Divide(value, operand);
						break;
					case SiEMathOperator.Multiplication:
						result = Multiply(value, operand);
						break;
				}
			}
			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			object result = DependencyProperty.UnsetValue;
			if (parameter != null)
			{
				// As in Convert, the parameter is read with the invariant culture.
				parameter = System.Convert.ToString(parameter, CultureInfo.InvariantCulture);
			}
			double rightOperand;
			if (value is Thickness)
			{
				var converter = new ThicknessConverter();
				var operand = (Thickness)converter.ConvertFromInvariantString(parameter.ToString());
				var thickWert = (Thickness)value;

				switch (CurrentMathOperator)
				{
					case SiEMathOperator.Addition:
						// Each operator is undone by its inverse: Addition subtracts the operand,
						// Subtraction adds it, Division multiplies and Multiplication divides.
						thickWert.Bottom = thickWert.Bottom - operand.Bottom;
						thickWert.Left = thickWert.Left - operand.Left;
						thickWert.Right = thickWert.Right - operand.Right;
						thickWert.Top = thickWert.Top - operand.Top;
						break;
					case SiEMathOperator.Subtraction:
						thickWert.Bottom = thickWert.Bottom + operand.Bottom;
						thickWert.Left = thickWert.Left + operand.Left;
						thickWert.Right = thickWert.Right + operand.Right;
						thickWert.Top = thickWert.Top + operand.Top;
						break;
					case SiEMathOperator.Division:
						thickWert.Bottom = thickWert.Bottom * operand.Bottom;
						thickWert.Left = thickWert.Left * operand.Left;
						thickWert.Right = thickWert.Right * operand.Right;
						thickWert.Top = thickWert.Top * operand.Top;
						break;
					case SiEMathOperator.Multiplication:
						thickWert.Bottom = thickWert.Bottom / operand.Bottom;
						thickWert.Left = thickWert.Left / operand.Left;
						thickWert.Right = thickWert.Right / operand.Right;
						thickWert.Top = thickWert.Top / operand.Top;
						break;
				}
				result = thickWert;
			}
			else if (IsNumber(value) && parameter != null && double.TryParse(parameter.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out rightOperand))
			{
				switch (CurrentMathOperator)
				{
					case SiEMathOperator.Addition:
						// With Addition and parameter "1.5", a target value of 6.5 comes back as
						// 5.0, a double rather than the source's int.
						result = Subtract(value, rightOperand);
						break;
					case SiEMathOperator.Subtraction:
						result = Sum(value, rightOperand);
						break;
					case SiEMathOperator.Division:
						// With Division and parameter "4", a target value of 2 is multiplied back
						// to 8.
						result = Multiply(value, rightOperand);
						break;
					case SiEMathOperator.Multiplication:
						result = Divide(value, rightOperand);
						break;
				}
			}
			return result;
		}
	}


}
