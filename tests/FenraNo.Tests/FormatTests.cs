/*
 * Builds one fixed Sample object graph and checks two member formatters against it.
 * SiCMemberFormat is given a list of member paths: plain members go on one line joined by the
 * separator, and dotted or list paths each become indented sub-lines. SiCMessageMemberFormat
 * writes one field per line and leaves out null, empty and marker values. It lists the members of
 * a nested object only when that object's type has been registered with AddAdditionalParseType.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FenraNo.Diagnostics;
using Xunit;

namespace FenraNo.Tests
{
    public class FormatTests
    {
        public class Inner
        {
            public int X;
        }

        public class Sample
        {
            public int A = 1;
            public string Name = "n";
            public string Missing = null;
            public Inner In = new Inner { X = 5 };
            public List<Inner> Items = new List<Inner> { new Inner { X = 1 }, new Inner { X = 2 } };
            public List<Inner> Empty = new List<Inner>();
            /// <summary>
            /// The message format must leave out a field holding this marker value; the test checks
            /// "Hidden" never appears.
            /// </summary>
            public string Hidden = "##ignore##";
            public List<int> Numbers = new List<int> { 7 };
        }

        [Fact]
        public void MemberFormat_WritesSelectedAndDottedMembers()
        {
            string nl = Environment.NewLine;
            // The plain members A and Name come first, joined by ", ", with the string quoted.
            // They are followed by "  In: X = 5" and one "  Items[i]:" line for each list element,
            // even though "Items[].X" is listed first.
            var format = new SiCMemberFormat(new Sample(), MemberTypes.All, ", ", new[] { "Items[].X", "A", "Name", "In.X" });
            Assert.Equal("A = 1, Name = \"n\"" + nl + "  In: X = 5" + nl + "  Items[0]: X = 1" + nl + "  Items[1]: X = 2" + nl, format.ToString());
            // A path whose first part names no member of Sample makes formatting fail with
            // FormatException.
            Assert.Throws<FormatException>(() => new SiCMemberFormat(new Sample(), MemberTypes.All, ", ", new[] { "Nope.X" }).ToString());
            // With no member list every member is written, and an indexer is left out.
            Assert.Contains("Count = 2", new SiCMemberFormat(new List<int> { 1, 2 }, MemberTypes.All, ", ", null).ToString());
        }

        [Fact]
        public void MessageMemberFormat_WritesNonNullFieldsAndListItems()
        {
            string text = new SiCMessageMemberFormat(new Sample()).ToString();
            Assert.StartsWith("A = 1" + Environment.NewLine + "Name = n", text);
            Assert.DoesNotContain("Missing", text);
            Assert.DoesNotContain("Hidden", text);
            Assert.DoesNotContain("Empty", text);
            Assert.Contains("Items Item 0: ", text);
            Assert.Contains("Items Item 1: ", text);
            // The int in Numbers is written without listing Int32 constants such as MaxValue.
            Assert.DoesNotContain("MaxValue", text);

            // The registration is static, so the finally block removes it again; otherwise later
            // formats in the process would also expand Inner.
            SiCMessageMemberFormat.AddAdditionalParseType(typeof(Inner));
            try
            {
                Assert.Contains("In Members: ", new SiCMessageMemberFormat(new Sample()).ToString());
            }
            finally
            {
                SiCMessageMemberFormat.RemoveAdditionalParseType(typeof(Inner));
            }
        }
    }
}
