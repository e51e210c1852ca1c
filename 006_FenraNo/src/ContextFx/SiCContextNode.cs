/*
 * Represents one anchor inside a context group, tracking its group, its anchor, its selection
 * state and its position relative to the root, and reporting each change through PropertyChanged.
 */
using System.ComponentModel;
using System.Windows;
using FenraNo.Markup;

namespace FenraNo.ContextFx
{
	[SiCTranformBindingSourceVisual(SiETranformBindingSourceVisual.RootVisual)]
	public class SiCContextNode : INotifyPropertyChanged
	{
		#region Fields

		private SiCContextGroupBase _contextGroup;
		private bool _isSelected = false;

		private Point _anchorPosition;

		private SiIContextAnchor _anchor;

		#endregion

		#region Properties

		public SiCContextGroupBase ContextGroup
		{
			get { return _contextGroup; }
			set
			{
				if (this._contextGroup != value)
				{
					var oldValue = _contextGroup;
					this._contextGroup = value;
					OnContextGroupChanged(oldValue, value);
				}
			}
		}

		protected virtual void OnContextGroupChanged(SiCContextGroupBase oldValue, SiCContextGroupBase newValue)
		{
			OnPropertyChanged("ContextGroup");
		}

		public bool IsViewSelected
		{
			get;
			set;
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				// Setting does not change _isSelected directly: the request goes to the group,
				// which later calls SetIsSelected on every node; a node without a group ignores
				// it.
				if (ContextGroup != null)
					ContextGroup.ExecuteSetSelection(this, value);
			}
		}

		/// <summary>
		/// Called by the group when it applies a selection; notifies only on a real change.
		/// </summary>
		internal void SetIsSelected(bool value)
		{
			if (_isSelected != value)
			{
				_isSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}

		public Point AnchorPosition
		{
			get { return _anchorPosition; }
			private set
			{
				// A (NaN, NaN) position compares unequal to itself under Point's == operator, so
				// each update of an anchorless node raises the notification again.
				if (_anchorPosition != value)
				{
					_anchorPosition = value;
					OnPropertyChanged("AnchorPosition");
				}
			}
		}

		public SiIContextAnchor Anchor
		{
			get { return _anchor; }
			internal set
			{
				if (_anchor == value)
					return;
				var oldValue = _anchor;
				_anchor = value;
				OnAnchorChanged(oldValue, value);
			}
		}

		protected virtual void OnAnchorChanged(SiIContextAnchor oldValue, SiIContextAnchor newValue)
		{
			OnPropertyChanged("Anchor");
		}

		#endregion

		#region Match Managment

		/// <summary>
		/// Matches the node itself, its anchor, or whatever the anchor's IsKeyMatches accepts for
		/// the identifier.
		/// </summary>
		public virtual bool IsMatch(object identifier)
		{
			if (identifier == this)
				return true;

			if (identifier == Anchor)
				return true;

			return Anchor.IsKeyMatches(identifier, false);
		}

		#endregion

		#region Context Managment

		internal void UpdateContextPosition()
		{
			AnchorPosition = CalcAnchorPosition();
		}

		protected virtual Point CalcAnchorPosition()
		{
			return Anchor != null ? Anchor.GetAnchorPositionToRoot() : new Point(double.NaN, double.NaN);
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


	}
}
