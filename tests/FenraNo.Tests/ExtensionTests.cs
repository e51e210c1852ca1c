/*
 * Tests the string, double and Key extension methods, checking each at the edges: format strings
 * with and without indexed placeholders, nearly equal and special double values, and keys inside
 * and outside the defined range.
 */
using System.Windows.Input;
using Xunit;

namespace FenraNo.Tests
{
    public class ExtensionTests
    {
        [Fact]
        public void ContainsPlaceholders_FindsIndexedPlaceholdersOnly()
        {
            Assert.True("Value {0} of {12:N2}".ContainsPlaceholders());
            // An alignment such as "{0,5}" does not count; only "{n}" and "{n:format}" do.
            Assert.False("aligned {0,5}".ContainsPlaceholders());
            Assert.False("no {name} here".ContainsPlaceholders());
            Assert.False(((string)null).ContainsPlaceholders());
        }

        [Fact]
        public void AreClose_ToleratesRoundingButNotNaN()
        {
            Assert.True(1.0.AreClose(1.0 + 1e-16));
            Assert.False(1.0.AreClose(1.0001));
            Assert.True(double.PositiveInfinity.AreClose(double.PositiveInfinity));
            // NaN is not close even to itself, while equal infinities are.
            Assert.False(double.NaN.AreClose(double.NaN));
            // 0.1 + 0.2 is slightly above 0.3 in double, so this passes only by the tolerance.
            Assert.True((0.1 + 0.2).LessThanOrClose(0.3));
            Assert.True(0.3.GreaterThanOrClose(0.1 + 0.2));
            Assert.False(0.2.GreaterThanOrClose(0.3));
        }

        [Fact]
        public void KeyExtensions_ModifiersAndDefinedRange()
        {
            Assert.True(Key.LeftCtrl.IsModifierKey());
            // Key.None counts as a modifier.
            Assert.True(Key.None.IsModifierKey());
            Assert.False(Key.A.IsModifierKey());
            Assert.True(Key.OemClear.IsDefinedKey());
            // -1 is outside the defined range, while OemClear is inside it.
            Assert.False(((Key)(-1)).IsDefinedKey());
        }
    }
}
