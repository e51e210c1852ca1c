/*
 * Holds the nodes of one context group and coordinates their selection and position updates.
 * Anchors are linked in through RegisterAnchor and UnregisterAnchor, each of which raises a
 * pending update level. Invalidation requests are merged into one UpdateProperties pass that runs
 * node attribution, then selection, then positions. Selection requests from nodes are stored as
 * the wanted node and applied only when the pass reaches UpdateSelection, which pushes IsSelected
 * to every node and raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace FenraNo.ContextFx
{
	public abstract class SiCContextGroupBase : INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		/// When true, update passes are queued on the current dispatcher at Render priority instead
		/// of running inside the invalidating call.
		/// </summary>
		private readonly bool _updateAsynchron;

		private SiCContextNode _selectedNode = null;
		/// <summary>
		/// Node most recently requested for selection; UpdateSelection turns it into SelectedNode,
		/// and RemoveNode clears it when that node leaves the group.
		/// </summary>
		private SiCContextNode _wantedAsSelected = null;
		private Point _selectedNodeSubPosition = new Point();

		private EUpdateReason _updateReason = EUpdateReason.None;
		/// <summary>
		/// True while an update pass is queued or running, so further invalidations only raise
		/// _updateReason instead of starting a second pass.
		/// </summary>
		private bool _invalidateInPipeline;

		#endregion

		#region Constructor

		protected SiCContextGroupBase(ICollection<SiCContextNode> nodeCollection = null, bool updateAsynchron = false)
		{
			// A null collection means a fresh List is used.
			_NodeCollection = nodeCollection != null ? nodeCollection : new List<SiCContextNode>();

			_updateAsynchron = updateAsynchron;
		}

		#endregion

		#region Properties

		public abstract bool IsMatch(object identifier);

		protected ICollection<SiCContextNode> NodeList
		{
			get { return _NodeCollection; }
			private set { _NodeCollection = value; }
		}

		public SiCContextNode SelectedNode
		{
			get { return _selectedNode; }
			private set
			{
				// Null clears the selection; a node of another group is refused with an
				// ArgumentException. _wantedAsSelected is stored even when the selection does not
				// change.
				if (value == null || value.ContextGroup == this)
				{
					_wantedAsSelected = value;

					if (this._selectedNode == value)
						return;

					this._selectedNode = value;

					// Every node is told whether it is the selected one, so at most one reports
					// IsSelected true.
					foreach (SiCContextNode node in NodeList)
						node.SetIsSelected(node == value);

					OnSelectedNodeChanged();
				}
				else
					throw new ArgumentException("value is not in this NodeGroup", "value");
			}
		}

		public Point SelectedNodeSubPosition
		{
			get { return _selectedNodeSubPosition; }
			private set
			{
				_selectedNodeSubPosition = value;
				OnPropertyChanged("SelectedNodeSubPosition");
			}
		}

		#endregion

		#region Methods

		internal void ExecuteSetSelection(SiCContextNode node, bool value)
		{
			// Only a request to select acts; setting IsSelected to false on a node does not clear
			// the selection.
			if (value)
			{
				_wantedAsSelected = node;
				InvalidateSelection();
			}
		}

		protected virtual void OnSelectedNodeChanged()
		{
			OnPropertyChanged("SelectedNode");
		}

		public SiCContextNode FindContextNode(object identifier)
		{
			foreach (SiCContextNode node in NodeList)
			{
				if (node.IsMatch(identifier))
					return node;
			}
			return null;
		}

		#endregion

		#region Node Managment

		protected internal SiCContextNode RegisterAnchor(SiIContextAnchor anchor)
		{
			// The node is linked both ways to its anchor and to this group before it is added, so
			// later matching and removal can reach it from either side.
			SiCContextNode node = CreateContextNode(anchor);

			node.Anchor = anchor;
			anchor.ContextNode = node;

			// Aktuelle Node mit eigener Gruppe verbinen
			node.ContextGroup = this;
			NodeList.Add(node);

			InvalidateNodeAttribution();

			return node;
		}

		protected internal bool UnregisterAnchor(SiIContextAnchor anchor)
		{
			foreach (SiCContextNode node in NodeList)
			{
				if (node.Anchor == anchor)
				{
					// Returning right after the removal keeps the foreach from continuing over the
					// changed collection.
					if (RemoveNode(node))
					{
						InvalidateNodeAttribution();
						return true;
					}
					return false;
				}
			}
			return false;
		}

		private bool RemoveNode(SiCContextNode node)
		{
			bool result = NodeList.Remove(node);
			if (result)
			{
				node.ContextGroup = null;
				// A removed node can no longer be selected in this group.
				if (_wantedAsSelected == node)
					_wantedAsSelected = null;
				if (node.Anchor != null)
				{
					node.Anchor.ContextNode = null;
					node.Anchor = null;
				}
			}
			return result;
		}

		internal void RemoveAllNodes(bool onlyNotInAnchorList = false)
		{
			var list = SiCContextManager.Instance.Anchors;

			// NodeList is copied first because RemoveNode changes it during the loop. With
			// onlyNotInAnchorList set, nodes whose anchor is still in the manager's Anchors are
			// kept; otherwise every node is removed.
			var checkArray = new SiCContextNode[NodeList.Count];
			int index = 0;

			// Clone List to another Collection
			foreach (var item in NodeList)
			{
				checkArray[index++] = item;
			}

			// Remove Node if in Array
			for (index = checkArray.Length - 1; index >= 0; index--)
			{
				var item = checkArray[index];
				if (!onlyNotInAnchorList || !list.Contains(item.Anchor))
					RemoveNode(item);
			}
		}

		#endregion

		#region View Properties

		protected enum EUpdateReason
		{
			None = 0,
			InvalidatePosition = 1,
			InvalidateSelection = 2,
			InvalidateNodeAttribution = 3,
		}

		protected EUpdateReason UpdateReason
		{
			get { return _updateReason; }
			private set
			{
				// The level only rises here; a lower request while a higher one is pending is
				// absorbed, because the higher pass also runs every lower step.
				if (_updateReason < value)
				{
					_updateReason = value;

					if (!_invalidateInPipeline)
					{
						_invalidateInPipeline = true;

						if (_updateAsynchron)
							Dispatcher.CurrentDispatcher.BeginInvoke(new Action(UpdateProperties), System.Windows.Threading.DispatcherPriority.Render);
						else
							UpdateProperties();
					}
				}
			}
		}

		private void UpdateProperties()
		{
			// Wichtig: Reason kann während einer Aktion geändert werden!

			while (_updateReason > EUpdateReason.None)
			{
				InUpdateReason = _updateReason;
				_updateReason--;
				switch (InUpdateReason)
				{
					case EUpdateReason.InvalidateNodeAttribution:
						UpdateNodeAttribution();
						break;

					case EUpdateReason.InvalidateSelection:
						UpdateSelection();
						break;

					case EUpdateReason.InvalidatePosition:
						UpdateContextPositions();
						break;
				}
			}

			// Resets to None once the loop ends and reopens the pipeline for the next
			// invalidation.
			InUpdateReason = _updateReason;
			_invalidateInPipeline = false;
		}

		protected EUpdateReason InUpdateReason
		{
			get { return _InUpdateReason; }
			private set { _InUpdateReason = value; }
		}

		public void InvalidateNodeAttribution()
		{
			UpdateReason = EUpdateReason.InvalidateNodeAttribution;
		}

		public void InvalidateSelection()
		{
			UpdateReason = EUpdateReason.InvalidateSelection;
		}

		private void InvalidatePosition()
		{
			UpdateReason = EUpdateReason.InvalidatePosition;
		}

		public void UpdateContextPositions()
		{
			ICollection<SiCContextNode> nodes = NodeList;

			foreach (SiCContextNode node in nodes)
			{
				node.UpdateContextPosition();
			}
		}

		protected void UpdateSelection()
		{
			// Subclasses can override CalcSelectedNode and CalcSubPosition to map the requested
			// node to another selection or offset; the defaults keep the node and use (0, 0).
			SelectedNode = CalcSelectedNode(_wantedAsSelected);
			SelectedNodeSubPosition = CalcSubPosition(_wantedAsSelected);
		}

		protected virtual SiCContextNode CalcSelectedNode(SiCContextNode wantedNode)
		{
			return wantedNode;
		}

		protected virtual Point CalcSubPosition(SiCContextNode wantedNode)
		{
			return new Point(0, 0);
		}

		#endregion


		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		public static SiCContextGroupBase CreateContextGroup(Type contextNodeType)
		{
			// contextNodeType must satisfy the SiCContextGroup constraints, a SiCContextNode with
			// a parameterless constructor, or MakeGenericType throws.
			var t = typeof(SiCContextGroup<>).MakeGenericType(contextNodeType);
			return (SiCContextGroupBase)Activator.CreateInstance(t);
		}

		protected abstract SiCContextNode CreateContextNode(SiIContextAnchor anchor);

		protected abstract void UpdateNodeAttribution();

		private ICollection<SiCContextNode> _NodeCollection;

		private EUpdateReason _InUpdateReason;
	}
}
