/*
 * Checks SiCDefaultThenSourceIndexComparer: strings, being comparable, sort by value, while plain
 * objects sort by their position in the source list.
 */
using System.Collections.Generic;
using Xunit;

namespace FenraNo.Tests
{
    public class ComparerTests
    {
        [Fact]
        public void DefaultThenSourceIndex_ComparableByValue_OthersBySourcePosition()
        {
            var words = new List<string> { "b", "a", "c" };
            var sorted = new List<string>(words);
            sorted.Sort(new SiCDefaultThenSourceIndexComparer<string>(words));
            Assert.Equal(new[] { "a", "b", "c" }, sorted);

            object first = new object(), second = new object(), notListed = new object();
            var source = new List<object> { second, first };
            var comparer = new SiCDefaultThenSourceIndexComparer<object>(source);
            // second is at index 0 and first at index 1, so second sorts first.
            Assert.True(comparer.Compare(second, first) < 0);
            // An item missing from the source gets index -1 and sorts before all listed items.
            Assert.True(comparer.Compare(notListed, second) < 0);
        }
    }
}
