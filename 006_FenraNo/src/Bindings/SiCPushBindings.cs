/*
 * Attaches a per-element collection of SiCPushBinding objects; each binding added to it is set up
 * against the element that owns the collection.
 */
using System;
using System.Windows;

namespace FenraNo.Bindings
{
	public class SiCPushBindingCollection : FreezableCollection< SiCPushBinding >
	{
		public FrameworkElement TargetObject { get; private set; }

		public SiCPushBindingCollection(FrameworkElement targetObject)
		{
			TargetObject = targetObject;
			((System.Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += CollectionChanged;
		}

		private void CollectionChanged(Object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Only Add is handled; removing a binding does nothing here.
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
			{
				foreach (SiCPushBinding newItem in e.NewItems)
				{
					newItem.SetupTargetBinding(TargetObject);
				}
			}
		}
	}

	public class SiCPushBindingManager
	{
		public static DependencyProperty PushBindingsProperty = DependencyProperty.RegisterAttached(
			"PushBindingsInternal", typeof(SiCPushBindingCollection), 
			typeof(SiCPushBindingManager));

		public static SiCPushBindingCollection GetPushBindings(FrameworkElement obj)
		{
			// Created on first read so XAML can add items into the property element without
			// declaring a collection; the element passed in becomes its TargetObject.
			if (obj.GetValue(PushBindingsProperty) == null)
			{
				obj.SetValue(PushBindingsProperty, new SiCPushBindingCollection(obj));
			}

			return (SiCPushBindingCollection) obj.GetValue(PushBindingsProperty);
		}

		public static void SetPushBindings(FrameworkElement obj, SiCPushBindingCollection value)
		{
			// A collection set here keeps the TargetObject it was constructed with.
			obj.SetValue(PushBindingsProperty, value);
		}
	}
}
