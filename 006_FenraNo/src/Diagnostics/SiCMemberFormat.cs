/*
 * Turns an object's public fields and properties into "name = value" text by reflection. An
 * instance stores the object and its settings and formats them in ToString, so it can be handed
 * straight to string.Format or Console.WriteLine; MemberToString does the same at once. Member
 * names choose what is printed. Dotted names such as "Child.X" or "Items[].X" recurse into a
 * member or into each element of an enumerable, indenting nested lines with their prefix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace FenraNo.Diagnostics
{
	/// <summary>
	/// Denne klasse bruges til at skrive ud. Man startet med at oprette et objekt af klassen, man vil skrive ud
	/// og smider objektet ind i console.writeline, string.format etc. Eventuelt kan man også bruge den statiske
	/// metode MemberToString, der tager et objekt og formatter det som en streng med member &amp; værdier.
	/// </summary>
	public class SiCMemberFormat
	{
		private object              _obj;
		private MemberTypes         _memberTypes = MemberTypes.All;
		private string              _join = ", ";
		/// <summary>
		/// Appended once after the output; ToString passes no leading text, so the first member
		/// printed by an instance gets none.
		/// </summary>
		private string              _post = Environment.NewLine;
		private string[]            _memberNames;
		private Func<object, bool>  _valueFilter;

		public SiCMemberFormat(object obj, MemberTypes memberTypes, string join = ", ", string[] memberNames = null, Func<object, bool> valueFilter = null)
		{
			_obj         = obj;
			_memberTypes = memberTypes;
			_join        = join;
			_memberNames = memberNames;
			_valueFilter = valueFilter;
		}

		public SiCMemberFormat(object obj)
		{
			_obj = obj;
		}

		public SiCMemberFormat(object obj, string memberName, string join = ", ")
		{
			_obj         = obj;
			_memberTypes = MemberTypes.All;
			_join        = join;
			_memberNames = new[] { memberName };
		}

		public SiCMemberFormat(object obj, Func<object, bool> valueFilter, string[] memberNames = null, string join = ", ")
		{
			_obj         = obj;
			_join        = join;
			_memberNames = memberNames;
			_valueFilter = valueFilter;
		}

		public override string ToString()
		{
			return MemberToString(_obj, _memberTypes, _join, null, _post, _memberNames, _valueFilter);
		}

		public static string MemberToString(object obj, MemberTypes memberTypes, string join, string pre, string post, string[] memberNames = null, Func<object, bool> valueFilter = null)
		{
			// A null or empty list selects every member, as does "*" in the list. The grouping of
			// dotted names below only collects consecutive names with the same prefix, so it
			// relies on this sort.
			List<string> mn = memberNames != null && memberNames.Length > 0 ? new List<string>(memberNames) : null;

			if(mn != null)
				mn.Sort(StringComparer.InvariantCulture);

			StringBuilder sb = new StringBuilder();
			MemberToStringInternal(sb, obj, memberTypes, join, pre, post, mn, valueFilter);
			return sb.ToString();
		}

		private static void MemberToStringInternal(StringBuilder sb, object obj, MemberTypes memberTypes, string join, string pre, string post, List<string> memberNames, Func<object, bool> valueFilter)
		{
			if(obj != null)
			{
				bool selectAll = memberNames == null || memberNames.Contains("*");

				string seperator = pre;

				// Kun de medlemmer vi har brug for medtages
				memberTypes &= MemberTypes.Field | MemberTypes.Property;

				// Only public members are read, and the mask above leaves just fields and
				// properties, so MemberTypes.All means both.
				MemberInfo[] infos   = obj.GetType().GetMembers();

				foreach(MemberInfo mi in infos)
				{
					MemberTypes mt = mi.MemberType;

					// Plain names select top-level members; dotted names never equal a member name
					// and are handled in the second pass.
					if((mt & memberTypes) == mt && (selectAll || memberNames.Contains(mi.Name)))
					{
						string name  = null;
						object value = null;

						switch(mt)
						{
							case MemberTypes.Field:
								FieldInfo fi = (FieldInfo)mi;
								name    = fi.Name;
								value   = fi.GetValue(obj);
								break;
							case MemberTypes.Property:
								PropertyInfo pi = (PropertyInfo)mi;
								// Indexers need arguments, so they leave name null and are not
								// printed.
								if(pi.GetIndexParameters().Length == 0)
								{
									name    = pi.Name;
									value   = pi.GetValue(obj, null);
								}
								break;
							case MemberTypes.Method:
								MethodInfo method = (MethodInfo)mi;
								if(method.GetParameters().Length == 0)
								{
									name = method.Name + "()";
									value = method.Invoke(obj, null);
								}
								break;
						}
						// The filter sees the value; a rejected member is skipped without
						// consuming the separator, so the first printed member still gets pre and
						// later ones get join.
						if(name != null && (valueFilter == null || valueFilter(value)) )
						{
							if(seperator != null)
								sb.Append(seperator);

							sb.Append(name);
							sb.Append(" = ");
							AppendValue(sb, value);

							seperator = join;
						}
					}
				}

				// The builder is shared with recursive calls, so post follows any output so far,
				// not only this object's.
				if(post != null && sb.Length > 0)
					sb.Append(post);

				if(memberNames != null)
				{
					// Both loops advance the same index, so the sorted names are walked once.
					for(int i1 = 0, i1Max = memberNames.Count; i1 < i1Max; i1++)
					{
						for(; i1 < i1Max; i1++)
						{
							string name = memberNames[i1];

							if(name == null)
								continue;

							// For "Items[].X" the dot is at 7, so prefix becomes "Items[]." and
							// "X" is the first sub-name; later names starting with that prefix
							// join the same group.
							int indexOfDot = name.IndexOf('.');

							if(indexOfDot >= 0)
							{
								List<string> submemberNames = new List<string>();
								string prefix = name.Substring(0, ++indexOfDot);

								submemberNames.Add(name.Substring(indexOfDot));

								for(++i1; i1 < i1Max; i1++)
								{
									name = memberNames[i1];
									if(!name.StartsWith(prefix))
										break;

									submemberNames.Add(name.Substring(indexOfDot));
								}
								// Steps back so the outer increment lands on the first name
								// outside the group instead of skipping it.
								i1--;
								// A prefix ending in "[]." asks for each element of an enumerable:
								// "Items" is fetched and every element is formatted with the
								// sub-names under a prefix such as "  Items[0]: ".
								if(indexOfDot > 3 && prefix[indexOfDot-3] == '[')
								{
									prefix = prefix.Substring(0, indexOfDot-3);

									object value = GetMember(infos, obj, prefix, memberTypes, null);

									if(value is IEnumerable)
									{
										int item = 0;
										foreach(object element in (IEnumerable)value)
										{
											MemberToStringInternal(sb, element, memberTypes, join, string.Format("{0}  {1}[{2}]: ", pre, prefix, item), post, submemberNames, valueFilter);
											item++;
										}
									}
									else
									{
										sb.AppendFormat("{0}  {1}[] = ", pre, prefix);
										AppendValue(sb, value);
										if(value != null)
										{
											sb.Append(" -- Is not an IEnumerable");
										}
										sb.Append(post);
									}
								}
								else
								{
									// For "Child.X" this fetches "Child" and formats it with pre "
									// Child: "; a null value is printed as "Child[] = <NULL>".
									prefix = prefix.Substring(0, indexOfDot-1);

									object value = GetMember(infos, obj, prefix, memberTypes, null);

									if(value == null)
									{
										sb.AppendFormat("{0}  {1}[] = ", pre, prefix);
										AppendValue(sb, value);
										sb.Append(post);
									}
									else
									{
										MemberToStringInternal(sb, value, memberTypes, join, string.Format("{0}  {1}: ", pre, prefix), post, submemberNames, valueFilter);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the value of the first allowed member with the given name; with no match it
		/// throws FormatException, so a dotted name that names no member aborts the whole
		/// formatting.
		/// </summary>
		private static object GetMember(MemberInfo[] infos, object obj, string name, MemberTypes memberTypes, object[] parameters)
		{
			foreach(MemberInfo mi in infos)
			{
				if(mi.Name == name && (mi.MemberType & memberTypes) == mi.MemberType)
				{
					switch(mi.MemberType)
					{
						case MemberTypes.Field:
							if(parameters == null || parameters.Length == 0)
								return ((FieldInfo)mi).GetValue(obj);

							break;
						case MemberTypes.Property:
							return ((PropertyInfo)mi).GetValue(obj, parameters);
						case MemberTypes.Method:
							MethodInfo method = (MethodInfo)mi;
							if(method.GetParameters().Length == (parameters == null? 0: parameters.Length) )
								return method.Invoke(obj, null);

							break;
					}
				}
			}

			throw new FormatException(string.Format("Member {0} in {1} not found", name, obj.GetType()));
		}

		private static void AppendValue(StringBuilder sb, object value)
		{
			// Nulls print as <NULL>, strings are quoted, and other values use the invariant
			// culture, so 1.5 prints as "1.5" in any locale.
			if(value == null)
			{
				sb.Append("<NULL>");
			}
			else if(value is string)
			{
				sb.Append('"');
				sb.Append(value);
				sb.Append('"');
			}
			else
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}
}
