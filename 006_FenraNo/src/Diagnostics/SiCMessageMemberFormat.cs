using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;

namespace FenraNo.Diagnostics
{
    /// <summary>
    /// Lazily renders an object's public fields as "name = value" lines; the text is produced only
    /// when ToString is called.
    /// </summary>
    public class SiCMessageMemberFormat
    {
        /// <summary>
        /// Constructor. Takes any object and internally creates a list of Members and Values.
        /// </summary>
        /// <param name="obj">Any object (not primary type like string or int)</param>
        public SiCMessageMemberFormat(object obj)
        {
            _obj = obj;
        }

        /// <summary>
        /// Constructor. Takes any object and internally creates a list of Members and Values.
        /// </summary>
        /// <param name="obj">Any object (not primary type like string or int)</param>
        /// <param name="join">The connector (default is environment.newline)</param>
        public SiCMessageMemberFormat(object obj, string join)
        {
            _obj = obj;
            _join = join;
        }
        
        /// <summary>
        /// Use this function in case the members of your class should be parsed as well.
        /// </summary>
        /// <param name="TypeToAdd">The <see cref="System.Type"/> of the class you want to parse.</param>
        public static void AddAdditionalParseType(System.Type TypeToAdd)
        {
            // Prevents duplicates in the shared list; the list is static and affects every
            // instance and call.
            if (!_additionalParseTypes.Contains(TypeToAdd))
            {
                _additionalParseTypes.Add(TypeToAdd);
            }
        }

        /// <summary>
        /// Use this function in case the members of your class should be parsed no more..
        /// </summary>
        /// <param name="TypeToRemove">The <see cref="System.Type"/> of the class you don't want to parse anymore.</param>
        public static void RemoveAdditionalParseType(System.Type TypeToRemove)
        {
            if (_additionalParseTypes.Contains(TypeToRemove))
            {
                _additionalParseTypes.Remove(TypeToRemove);
            }
        }

        /// <summary>
        /// Defines the types whose members are parsed as well...
        /// </summary>
        private static List<System.Type> _additionalParseTypes = new List<System.Type>();
        /// <summary>
        /// Override the ToString() function
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            MemberToStringInternal(sb, _obj, _join, "", " ");

            return sb.ToString();
        }
        /// <summary>
        /// The object get analyzed...
        /// </summary>
        private object _obj;
        /// <summary>
        /// The connector between the values..
        /// </summary>
        private string _join = Environment.NewLine;


        /// <summary>
        /// Uitlity function to convert an object to an indented string showing all
        /// the non-null instance variables.
        /// </summary>
        /// <param name="obj">Any object (not primary type like string or int)</param>
        /// <param name="join">The connector (default is environment.newline)</param>
        /// <returns>Outputtable string containing nonnull instance variable(s)</returns>
        public static string MemberToString(object obj, string join)
        {
            StringBuilder sb = new StringBuilder();

            MemberToStringInternal(sb, obj, join, "", " ");

            return sb.ToString();
        }

        /// <summary>
        /// Uitlity function to convert an object to an indented string showing all
        /// the non-null instance variables.
        /// </summary>
        /// <param name="obj">Any object (not primary type like string or int)</param>
        /// <returns>Outputtable string containing nonnull instance variable(s)</returns>
        public static string MemberToString(object obj)
        {
            StringBuilder sb = new StringBuilder();

            MemberToStringInternal(sb, obj, Environment.NewLine, "", " ");

            return sb.ToString();
        }

        /// <summary>
        /// Append a nice representation of the value to the stream -- since the type
        /// is unknown at compile time, we have to guess what it may be.
        /// </summary>
        /// <param name="sb">The <see cref="StringBuilder"/> that should be used.</param>
        /// <param name="value">The value that should be displayed in the string</param>
        private static void AppendValue(StringBuilder sb, object value)
        {
            if (null == value)
            {
                sb.Append("<NULL>");
            }
            else
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Appends the items of a list member to the string.
        /// </summary>
        /// <param name="sb">The <see cref="StringBuilder"/> that should be used.</param>
        /// <param name="name">The name that should be used.</param>
        /// <param name="value">The value that should be used.</param>
        /// <param name="ienum">The list that should be converted into string</param>
        /// <param name="join">The connector of each value</param>
        private static void ListToString(StringBuilder sb, string name, object value, IEnumerable ienum, string join)
        {
            if (sb != null && null != ienum)
            {
                StringBuilder sbInter = new StringBuilder();
                // Items are indented by one tab more than the list itself.
                string itemJoin = $"{join}\t";
                sbInter.Append(join);
                sbInter.Append(name);
                sbInter.Append(" = ");
                AppendValue(sbInter, value);
                sbInter.Append(" Items: ");

                string displayString = sbInter.ToString();

                sbInter.Clear();

                int itemNumber = 0;

                foreach (object elem in ienum)
                {
                    // Each item is rendered with a header holding the list name and the item
                    // index. Items that have no public instance fields add nothing.
                    MemberToStringInternal(sbInter, elem, itemJoin, $"{join}{name} Item {itemNumber}: {itemJoin}", join);
                    itemNumber++;
                }

                // Empty collections produce no output at all, not even their name.
                if (itemNumber > 0)
                    sb.AppendFormat("{0} {1} {2} ", displayString, itemNumber, sbInter.ToString());
            }
        }

        /// <summary>
        /// The acutal function to convert an object to an indented string showing all the non-null instance variables.
        /// </summary>
        /// <param name="sb">The <see cref="StringBuilder"/> that should be used.</param>
        /// <param name="obj">Any object (not primary type like string or int)</param>
        /// <param name="join">The connector (default is environment.newline)</param>
        /// <param name="pre">First Prefix (instead of "-", use the name of the class)</param>
        /// <param name="post">The postfix of a member (if null -> the post fix will not be used)</param>
        private static void MemberToStringInternal(StringBuilder sb, object obj, string join, string pre, string post)
        {
            if (null == obj) return;

            string ownLeader = pre;
            // Only public instance members are read, so private and static fields are never shown.
            MemberInfo[] mis = obj.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance);

            foreach (MemberInfo mi in mis)
            {
                MemberTypes mt = mi.MemberType;

                if (MemberTypes.Property.Equals(mt) || MemberTypes.Field.Equals(mt))
                {
                    string name = null;
                    object value = null;

                    // Only fields are read; properties pass the member-type filter but keep a null
                    // name and are skipped below.
                    if (MemberTypes.Field.Equals(mt))
                    {
                        FieldInfo fi = (FieldInfo)mi;
                        name = fi.Name;
                        value = fi.GetValue(obj);
                    }

                    // Null values are left out, and any value whose ToString is "##ignore##" opts
                    // out of the dump.
                    if (name != null && value != null && value.ToString() != "##ignore##")
                    {
                        IEnumerable ienum = value as IEnumerable;

                        // Strings are IEnumerable of char but are printed as one value, not item
                        // by item.
                        if (ienum == null || value.GetType() == typeof(string))
                        {
                            if (!(null == ownLeader)) sb.Append(ownLeader);
                            sb.Append(name);

                            // The exact runtime type must be listed; derived types are not
                            // expanded.
                            if (_additionalParseTypes.Contains(value.GetType()))
                            {
                                string innerJoin = $"{join}\t";
                                sb.Append(" Members: ");
                                MemberToStringInternal(sb, value, innerJoin, innerJoin, post);
                            }
                            else
                            {
                                sb.Append(" = ");
                                AppendValue(sb, value);
                                // After the first printed member the leader switches from the
                                // prefix to the join string, so members after the first begin on a
                                // new line.
                                ownLeader = join;
                            }

                        }
                        else
                        {
                            ListToString(sb, name, value, ienum, join);
                        }
                    }
                }
            }

            // post is appended whenever anything has been written to sb so far, even if this
            // object added nothing.
            if (post != null && sb.Length > 0) sb.Append(post);
        }



    }
}
