using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FenraNo.Diagnostics;
namespace FenraNo
{
	/// <summary>
	/// Selektiert ein passendes Style aus SiCStyleManager anhand der Eigenschaften eines angegebenen Objekts
	/// </summary>
	public class SiCStyleResourceSelector : StyleSelector
	{
		private string _stringFormat;
		private string _propertyName;
		private string _propertyName1;
		private IValueConverter _propertyValueConverter;
		private IValueConverter _property1ValueConverter;
		private object _defaultValue;

		/// <summary>
		/// Der string format
		/// </summary>
		public string StringFormat
		{
			get { return _stringFormat; }
			set { _stringFormat = value; }
		}

		/// <summary>
		/// Der name des property 
		/// </summary>
		public string PropertyName
		{
			get { return _propertyName; }
			set { _propertyName = value; }
		}

		///<summary>
		///Der name des zweiten properties
		///</summary>
		public string PropertyName1
		{
			get { return _propertyName1; }
			set { _propertyName1 = value; }
		}


		/// <summary>
		/// Convertermethode, die der Wert der Eigenschaft umrechnet
		/// </summary>
		public IValueConverter PropertyValueConverter
		{
			get { return _propertyValueConverter; }
			set { _propertyValueConverter = value; }
		}

		///<summary>
		///Convertermethode für den Wert des zweiten Property 
		///</summary>
		public IValueConverter Property1ValueConverter
		{
			get { return _property1ValueConverter; }
			set { _property1ValueConverter = value; }
		}

		/// <summary>
		/// Default Wert, wenn der angegebene Property nicht gefunden wird
		/// </summary>
		public object DefaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue = value; }
		}

		/// <summary>
		/// Selektiert ein Style aus SiCStyleManager, dessen x:Key Attribut, den angegebenen Pattern entspricht 
		/// </summary>
		public override Style SelectStyle(object item, DependencyObject container)
		{
			string stringFormat = StringFormat;
			// An empty or unset pattern falls back to joining both values.
			if (string.IsNullOrEmpty(stringFormat)) stringFormat = "{0}{1}";

			// Both values are always passed to the pattern, so it may use {0}, {1}, both or
			// neither. A null value formats as an empty string. With the default pattern, values
			// "Row" and "Odd" give the key "RowOdd".
			string resourceName = string.Format(stringFormat, GetValue(item, PropertyName, PropertyValueConverter), GetValue(item, PropertyName1, Property1ValueConverter));
			Style resource = SiCStyleManager.TryFindStyle(resourceName, item, null, container);

			// Missing styles are logged only when development logging is on. Without it, null is
			// returned silently, and StyleSelector then applies no style.
			if (SiCLogger.IsDevelopmentLoggingEnabled && resource == null)
			{
				SiCDebugHelper.DebugWithSource(new SiCCallSiteInfo(), "SiCStyleResourceSelector", "Cannot find Resource '{0}'", resourceName);
			}


			return resource;
		}

		/// <summary>
		/// Der Eigeschaftwert des angegebenen Objekt
		/// </summary>
		private object GetValue(object item, string propertyName, IValueConverter converter)
		{
			// DefaultValue is used whenever the lookup yields null, and the same default applies
			// to both properties.
			object val = SiCWpfTools.GetValue(item, propertyName) ?? DefaultValue;
			if (converter != null)
			{
				// The converter is called with the item as its parameter and the invariant
				// culture, so the key does not depend on the UI culture.
				return converter.Convert(val, typeof(string), item, CultureInfo.InvariantCulture);
			}
			return val;
		}
	}
}
