/*
 * Base for observable tree nodes. Each property change raises PropertyChanged and is then handed
 * to the parent through SiIChildObjectInternal.OnItemPropertyChanged. That call runs the parent's
 * own OnItemPropertyChanged hook and passes the same item and name on to its own parent, so a
 * change bubbles up through every ancestor. Parent and Container are read-only in public and are
 * set only through the explicit internal interface. IsVisible and IsEnabled run their own hook
 * before the notification is raised.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using FenraNo.Data;

namespace FenraNo.Base
{
	public abstract class SiCItemNotifyObject : DependencyObject, INotifyPropertyChanged, SiIItemObject, SiIChildObjectInternal, SiIChildObject
        {
		public const string PropIsVisible = "IsVisible";

		private bool _isVisible = true;
		private bool _isEnabled = true;

		private SiIItemsObject _parent;
		private object _container;

		/// <summary>
		/// Null unless a subclass supplies a key.
		/// </summary>
		public virtual object ItemKey
		{
			get
			{
				return null;
			}
		}

		public bool IsVisible
		{
			get
			{
				return _isVisible;
			}
			set
			{
				if (_isVisible != value)
				{
					_isVisible = value;
					OnIsVisibleChanged(EventArgs.Empty);
					OnPropertyChanged(PropIsVisible);
				}
			}
		}

		protected virtual void OnIsVisibleChanged(EventArgs eventArgs)
		{
		}

		public bool IsEnabled
		{
			get
			{
				return _isEnabled;
			}
			set
			{
				if (_isEnabled != value)
				{
					_isEnabled = value;
					OnIsEnabledChanged(EventArgs.Empty);
					OnPropertyChanged("IsEnabled");
				}
			}
		}

		protected virtual void OnIsEnabledChanged(EventArgs eventArgs)
		{
		}

		public SiIItemsObject Parent
		{
			get { return _parent; }
		}

		SiIItemsObject SiIChildObjectInternal.ParentInternal
		{
			get
			{
				return _parent;
			}
			set
			{
				// Reference comparison, so a parent that is equal but a distinct instance still
				// counts as a change.
				if (!ReferenceEquals(_parent, value))
				{
					SiIItemsObject oldValue = _parent;
					_parent = value;
					OnParentChanged(oldValue, value);
				}
			}
		}

		protected virtual void OnParentChanged(SiIItemsObject oldValue, SiIItemsObject newValue)
		{
			// _parent already holds the new value here, so the Parent notification is forwarded to
			// the new parent, not the old one.
			OnPropertyChanged("Parent");
		}

		void SiIChildObjectInternal.OnItemPropertyChanged(SiIChildObject item, string propertyName)
		{
			OnItemPropertyChanged(item, propertyName);
			// Explicit cast: a non-null parent that does not implement SiIChildObjectInternal
			// throws InvalidCastException.
			var parentInternal = (SiIChildObjectInternal)_parent;
			parentInternal?.OnItemPropertyChanged(item, propertyName);
		}

		public object Container
		{
			get { return _container; }
		}

		object SiIChildObjectInternal.ContainerInternal
		{
			get
			{
				return _container;
			}
			set
			{
				if (_container != value)
				{
					_container = value;
					OnPropertyChanged("Container");
				}
			}
		}

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler propertyChanged = PropertyChanged;
			propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			var parentInternal = (SiIChildObjectInternal) _parent;
		    parentInternal?.OnItemPropertyChanged(this, propertyName);
		}

		protected virtual void OnItemPropertyChanged(SiIChildObject item, string propertyName)
		{
		}
		#endregion
	}
}
