/*
 * Tests the collection helpers: a weak reference list that compares by reference, an item helper
 * that follows an observable list until disposed, sorting into a copy, a grouping view that keeps
 * one group per key as the list changes, and a group description built from a getter. Each test
 * changes a small list step by step and checks the result after each step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenraNo.Collections;
using FenraNo.Data;
using Xunit;

namespace FenraNo.Tests
{
    public class CollectionTests
    {
        [Fact]
        public void WeakReferenceList_RefusesDuplicatesAndRemovesByReference()
        {
            var list = new SiCWeakReferenceList<string>();
            // new string makes separate instances with equal text, so reference identity can be
            // told apart from equality.
            string a = new string('a', 1), b = new string('b', 1);
            Assert.True(list.Add(a));
            Assert.False(list.Add(a));
            // An equal string that is a different instance is accepted.
            Assert.True(list.Add(new string('a', 1)));
            Assert.True(list.Add(b));
            Assert.True(list.Remove(a));
            Assert.False(list.Contains(a));
            // The remaining "a" is the second instance added.
            Assert.Equal(new[] { "a", "b" }, list.LivingItems);
            Assert.Throws<ArgumentNullException>(() => list.Add(null));
        }

        [Fact]
        public void RegisterItemHelper_FollowsTheListUntilDisposed()
        {
            var list = new ObservableCollection<string> { "x" };
            var log = new List<string>();
            // The add callback runs for "x" at registration; replacing an item calls remove for
            // the old one then add for the new one, Clear calls only the reset callback, and
            // Dispose calls remove for each item left ("-w").
            IDisposable helper = list.RegisterItemHelper(s => log.Add("+" + s), s => log.Add("-" + s), () => log.Add("reset"));
            list.Add("y");
            list[0] = "z";
            list.Clear();
            list.Add("w");
            helper.Dispose();
            list.Add("ignored");
            Assert.Equal(new[] { "+x", "+y", "-x", "+z", "reset", "+w", "-w" }, log);

            // A list without change notification gets the initial calls only, and no helper.
            Assert.Null(new[] { "a" }.RegisterItemHelper(s => log.Add(s), null));
        }

        [Fact]
        public void ToSortedList_SortsACopy()
        {
            var source = new List<int> { 3, 1, 2 };
            Assert.Equal(new[] { 1, 2, 3 }, source.ToSortedList(Comparer<int>.Default));
            // The source keeps its order.
            Assert.Equal(new[] { 3, 1, 2 }, source);
        }

        [Fact]
        public void GroupingCollectionView_KeepsOneGroupPerKeyInStepWithTheList()
        {
            var words = new ObservableCollection<string>();
            // Each word is grouped by its length.
            var view = new SiCGroupingCollectionView<int, string, ObservableCollection<string>>(words, w => w.Length);
            words.Add("ab");
            words.Add("c");
            words.Add("de");
            // Groups appear in the order their keys first appeared.
            Assert.Equal(new[] { 2, 1 }, view.Groups.Select(g => g.Key));
            Assert.Equal(new[] { "ab", "de" }, view.GetGroup(2).Items);

            words.Remove("c");
            // A group whose last item is removed disappears.
            Assert.Null(view.GetGroup(1));
            Assert.Single(view.Groups);

            // Replacing an item moves it to the group of its new key.
            words[0] = "xyz";
            Assert.Equal(new[] { "de" }, view.GetGroup(2).Items);
            Assert.Equal(new[] { "xyz" }, view.GetGroup(3).Items);

            words[0] = "ab";
            // The filter hides "ab" from its group.
            view.Filter = w => w != "ab";
            Assert.Equal(new[] { "de" }, view.GetGroup(2).Items);
        }

        [Fact]
        public void DelegateGroupDescription_GroupsByGetterElseByItem()
        {
            var description = new SiCDelegateGroupDescription<string, int>(s => s.Length);
            Assert.Equal(3, description.GroupNameFromItem("abc", 0, null));
            // 42 is not a string, so the item itself is the group name.
            Assert.Equal(42, description.GroupNameFromItem(42, 0, null));
        }
    }
}
