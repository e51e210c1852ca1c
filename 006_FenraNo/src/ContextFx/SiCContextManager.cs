/*
 * Shared registry that places each anchor in the first context group matching it. Changes to
 * Anchors and Groups reach the private callbacks through SiCCollectionHelper: an added anchor is
 * registered with its group, a removed one is unregistered, and adding or removing a group
 * re-sorts every anchor through UpdateGroupAnchors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenraNo.Collections;
using FenraNo.Position;

namespace FenraNo.ContextFx
{
	public class SiCContextManager
	{
		private SiCContextManager()
		{
			Anchors = new ObservableCollection<SiIContextAnchor>();
			// The third callback for anchors rebuilds group membership with a pruning pass first.
			SiCCollectionHelper.RegisterItemHelper<SiIContextAnchor>(Anchors,
				anc => RegisterAnchor(anc), anc => UnregisterAnchor(anc), () => UpdateGroupAnchors(true));

			Groups = new SiCObservableDictionary<string, SiCContextGroupBase>();
			SiCCollectionHelper.RegisterItemHelper<KeyValuePair<string, SiCContextGroupBase>>(Groups, GroupAdded, GroupRemoved);
		}

		public static readonly SiCContextManager Instance = new SiCContextManager();

		#region Anchor Managment

		public ObservableCollection<SiIContextAnchor> Anchors
		{
			get { return _Anchors; }
			private set { _Anchors = value; }
		}

		private SiCContextNode RegisterAnchor(SiIContextAnchor anchor)
		{
			SiCContextGroupBase group = FindContextGroup(anchor);
			if (group != null)
				return group.RegisterAnchor(anchor);
			else
				return null;
		}

		private bool UnregisterAnchor(SiIContextAnchor anchor)
		{
			SiCContextNode node = anchor.ContextNode;
			if (node != null && node.ContextGroup != null)
				return node.ContextGroup.UnregisterAnchor(anchor);
			else
				return false;
		}

		#endregion


		#region Group Managment

		public SiCObservableDictionary<string, SiCContextGroupBase> Groups
		{
			get { return _Groups; }
			private set { _Groups = value; }
		}

		private void GroupAdded(KeyValuePair<string, SiCContextGroupBase> pair)
		{
			UpdateGroupAnchors(false);
		}

		private void GroupRemoved(KeyValuePair<string, SiCContextGroupBase> pair)
		{
			// Every node of the removed group is detached first, so its anchors have no node and
			// are then registered with whichever group now matches.
			pair.Value.RemoveAllNodes(false);
			UpdateGroupAnchors(false);
		}

		private void UpdateGroupAnchors(bool testRemovedAnchors)
		{
			bool hasNoAnchors;

			if (testRemovedAnchors)
			{
				// With anchors present, only nodes whose anchor is no longer listed are removed;
				// with the list empty, every node of every group is removed.
				hasNoAnchors = Anchors.Count > 0;
				// Remove no longer registered Anchors from Groups
				foreach (var group in Groups.Values)
				{
					group.RemoveAllNodes(hasNoAnchors);
				}
			}

			// Update Group Containment
			for (int i = 0; i < Anchors.Count; i++)
			{
				UpdateAnchorRegistrationImpl(Anchors[i]);
			}
		}

		private void UpdateAnchorRegistrationImpl(SiIContextAnchor anchor)
		{
			// group is null when no group matches; the anchor is then only unregistered from its
			// current group.
			SiCContextGroupBase group = FindContextGroup(anchor);
			if (anchor.ContextNode != null)
			{
				// An anchor already in the matching group is left alone, so re-running this keeps
				// existing nodes and their selection.
				if (anchor.ContextNode.ContextGroup == group)
					return;
				anchor.ContextNode.ContextGroup.UnregisterAnchor(anchor);
			}
			if (group != null)
				group.RegisterAnchor(anchor);
		}

		public bool UpdateAnchorRegistration(SiIContextAnchor anchor, bool autoAdd = false)
		{
			if (anchor == null)
				throw new ArgumentNullException("anchor");
			// A known anchor is re-sorted and true returned; an unknown one is added only with
			// autoAdd, and the result says whether it is now listed.
			if (Anchors.Contains(anchor))
			{
				UpdateAnchorRegistrationImpl(anchor);
				return true;
			}
			else
			{
				if (autoAdd)
					Anchors.Add(anchor);
				return autoAdd;
			}
		}

		public SiCContextGroupBase FindContextGroup(object identifier)
		{
			// The first matching group in Values order wins; a group that matches every identifier
			// takes all anchors that reach it.
			foreach (var group in Groups.Values)
			{
				if (group.IsMatch(identifier))
					return group;
			}
			return null;
		}

		#endregion

		public void UpdateContextPositions()
		{
			foreach (var group in Groups.Values)
			{
				group.UpdateContextPositions();
			}
		}

		public SiCPositionFollowerGroup Followers
		{
			get
			{
				EnsureFollowerGroup();
				return _Followers;
			}
		}

		internal void EnsureFollowerGroup()
		{
			if (_Followers == null)
			{
				// Created on first access and stored under the "Followers" key, so adding it also
				// re-sorts anchors through GroupAdded.
				Instance.Groups.Add("Followers", _Followers = new SiCPositionFollowerGroup());
			}
		}

		private SiCPositionFollowerGroup _Followers;

		private ObservableCollection<SiIContextAnchor> _Anchors;

		private SiCObservableDictionary<string, SiCContextGroupBase> _Groups;
	}
}
