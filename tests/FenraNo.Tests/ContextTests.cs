/*
 * Checks how the context manager links anchors to groups. The test's Anchor class implements
 * SiIContextAnchor with a fixed key and position. Anchors and a group are added to the shared
 * singleton manager; the test then checks which anchor gets a node, how selection passes through
 * the group, and that removing the anchor clears its node, lookup and selection. The finally block
 * undoes every change because the singleton outlives the test.
 */
using System.Windows;
using FenraNo.ContextFx;
using Xunit;

namespace FenraNo.Tests
{
    public class ContextTests
    {
        private class Anchor : SiIContextAnchor
        {
            public string Key;
            public Point Position;

            public SiCContextNode ContextNode { get; set; }

            public bool IsKeyMatches(object key, bool recursive)
            {
                // Uses the static Equals, so a string key matches by value.
                return Equals(key, Key);
            }

            public Point GetAnchorPositionToRoot()
            {
                return Position;
            }
        }

        [Fact]
        public void Anchors_JoinTheFirstMatchingGroup_AndSelectionGoesThroughTheGroup()
        {
            var manager = SiCContextManager.Instance;
            // Accepts only Anchors whose key starts with "ctx", which rejects the "other" anchor.
            var group = new SiCContextGroup<SiCContextNode> { GroupMatcher = id => id is Anchor && ((Anchor)id).Key.StartsWith("ctx") };
            var anchor = new Anchor { Key = "ctx1", Position = new Point(3, 4) };
            var stranger = new Anchor { Key = "other" };
            // The matching anchor is added before the group is registered, and the stranger after
            // it; the first anchor must still get a node.
            manager.Anchors.Add(anchor);
            manager.Groups.Add("test", group);
            manager.Anchors.Add(stranger);
            try
            {
                SiCContextNode node = group.FindContextNode("ctx1");
                Assert.Same(anchor.ContextNode, node);
                Assert.Same(group, node.ContextGroup);
                Assert.Null(stranger.ContextNode);

                // Selecting the node must make it the group's SelectedNode.
                node.IsSelected = true;
                Assert.Same(node, group.SelectedNode);
                Assert.True(node.IsSelected);
                // AnchorPosition comes from GetAnchorPositionToRoot, here (3, 4).
                Assert.Equal(3, node.AnchorPosition.X);
                Assert.Equal(4, node.AnchorPosition.Y);

                // Removing the anchor must clear its node, the group's lookup and the selection.
                manager.Anchors.Remove(anchor);
                Assert.Null(anchor.ContextNode);
                Assert.Null(group.FindContextNode("ctx1"));
                Assert.Null(group.SelectedNode);
            }
            finally
            {
                // The manager is a shared singleton, so its anchors and the test group are removed
                // even when an assertion fails.
                manager.Anchors.Clear();
                manager.Groups.Remove("test");
            }
        }
    }
}
