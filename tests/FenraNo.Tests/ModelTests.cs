/*
 * Exercises the selection-list models in three ways. Choices is a plain
 * SiCSelectableItemsNotifyObject whose SelectedItems follow forwarded selection changes and item
 * removal or replacement. ListModel subclasses SiCSelectionListModel and turns ItemInfo records
 * into dynamic item models, copying their data and selection. SiCSelectionListItemDynamicModel
 * accepts one type only for its initialization.
 */
using System;
using System.Linq;
using FenraNo.Base;
using FenraNo.Data;
using FenraNo.SelectionList;
using Xunit;

namespace FenraNo.Tests
{
    // Mono's WindowsBase has DependencyObject, but its Equals throws NotImplementedException, so
    // these tests keep off paths that compare models (e.g. removing a model from SelectedItems).
    public class ModelTests
    {
        public class ItemInfo
        {
            public string Name { get; set; }
            public bool IsSelected { get; set; }
        }

        /// <summary>
        /// CreateItemModel gives each record a dynamic model shaped on ItemInfo. GetItemModel finds
        /// the existing model by Name, which UpdateItem relies on.
        /// </summary>
        private class ListModel : SiCSelectionListModel<string, SiCSelectionListItemDynamicModel, ItemInfo, int>
        {
            protected override SiCSelectionListItemDynamicModel CreateItemModel(ItemInfo info)
            {
                return new SiCSelectionListItemDynamicModel(typeof(ItemInfo));
            }

            protected override SiCSelectionListItemDynamicModel GetItemModel(ItemInfo info)
            {
                // With no matching name this returns null; with duplicate names the first model
                // wins.
                return Items.FirstOrDefault(m => m.GetProperty<string>("Name") == info.Name);
            }
        }

        // A plain child (not a DependencyObject), whose selection the parent is told of as a
        // forwarded property change.
        private class Choice : SiIChildObject, SiISelectable
        {
            public bool IsVisible => true;
            public bool IsSelected { get; set; }
        }

        private class Choices : SiCSelectableItemsNotifyObject<Choice>
        {
            public void Select(Choice choice)
            {
                choice.IsSelected = true;
                // Choice raises no events of its own, so the parent learns of the selection only
                // through this forwarded change.
                OnItemPropertyChanged(choice, "IsSelected");
            }
        }

        [Fact]
        public void SelectedItems_LoseChildrenThatAreRemovedOrReplaced()
        {
            var choices = new Choices();
            var first = new Choice();
            var second = new Choice();
            choices.Items.Add(first);
            choices.Items.Add(second);
            choices.Select(first);
            choices.Select(second);
            // SelectedItems keeps the order in which the children were selected.
            Assert.Equal(new[] { first, second }, choices.SelectedItems);

            choices.Items.Remove(first);
            Assert.Equal(new[] { second }, choices.SelectedItems);
            // Index 0 now holds second; replacing it drops second from SelectedItems, and the new
            // unselected Choice does not enter it.
            choices.Items[0] = new Choice();
            Assert.Empty(choices.SelectedItems);
        }

        [Fact]
        public void AddedItems_TakeTheirDataAndSelectionIntoTheList()
        {
            var list = new ListModel();
            list.AddRange(new[] { new ItemInfo { Name = "a" }, new ItemInfo { Name = "b" } });
            // IsSelected = true on the record carries over into the list's SelectedItems.
            list.AddItem(new ItemInfo { Name = "c", IsSelected = true });

            Assert.Equal(new[] { "a", "b", "c" }, list.Items.Select(m => m.GetProperty<string>("Name")));
            var last = list.Items[2];
            Assert.Same(list, last.Parent);
            Assert.Same(last, list.SelectedItems.Single());
            // No model carries the name "unknown", so GetItemModel gives null and UpdateItem
            // reports false.
            Assert.False(list.UpdateItem(new ItemInfo { Name = "unknown" }));
        }

        [Fact]
        public void IsAnyItemVisible_FollowsTheItems()
        {
            var list = new ListModel();
            Assert.False(list.IsAnyItemVisible);
            list.AddItem(new ItemInfo { Name = "a" });
            Assert.True(list.IsAnyItemVisible);
            // IsAnyItemVisible is reevaluated when an item's visibility changes, not only when
            // items are added.
            list.Items[0].IsVisible = false;
            Assert.False(list.IsAnyItemVisible);
        }

        [Fact]
        public void DynamicModel_IsInitializedOnceForOneType()
        {
            var model = new SiCSelectionListItemDynamicModel(typeof(ItemInfo));
            // The model exposes ItemInfo's properties with their default values, so the bool reads
            // false.
            Assert.Equal(false, model.GetProperty("IsSelected"));
            model.Initialize(typeof(ItemInfo));
            // Initializing again with the same type is accepted; a different type throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => model.Initialize(typeof(string)));
        }
    }
}
