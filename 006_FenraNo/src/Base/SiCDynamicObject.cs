using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;

namespace FenraNo.Base
{
	/// <summary>
	/// Data merger over an ExpandoObject: Initialize adds every public readable property of the type
	/// with its default value, Update copies the current values of an info object's public readable
	/// properties. The ExpandoObject raises PropertyChanged for each changed value.
	/// </summary>
	public class SiCDynamicObject : SiIDataMerger
	{
		private readonly ExpandoObject _data = new ExpandoObject();

		public object Data
		{
			get { return _data; }
		}

		public void Initialize(Type dataType)
		{
			IDictionary<string, object> dict = _data;
			foreach (PropertyInfo property in GetProperties(dataType))
			{
				if (!dict.ContainsKey(property.Name))
					dict[property.Name] = property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null;
			}
		}

		public void Update(object info)
		{
			if (info == null)
				return;
			IDictionary<string, object> dict = _data;
			foreach (PropertyInfo property in GetProperties(info.GetType()))
			{
				dict[property.Name] = property.GetValue(info, null);
			}
		}

		private static IEnumerable<PropertyInfo> GetProperties(Type type)
		{
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (property.CanRead && property.GetIndexParameters().Length == 0)
					yield return property;
			}
		}
	}
}
