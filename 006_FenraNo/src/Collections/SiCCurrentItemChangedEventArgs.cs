/*
 * Immutable event data describing a move of the current item: the previous and new items with
 * their position indices, all fixed by the constructor.
 */
using System;

namespace FenraNo.Collections
{
	public class SiCCurrentItemChangedEventArgs< TCurrentType > : EventArgs
	{
		public TCurrentType OldCurrentItem { get; private set; }

		public TCurrentType CurrentItem { get; private set; }

		public int OldCurrentPositionIndex { get; private set; }

		public int CurrentPositionIndex { get; private set; }

		public SiCCurrentItemChangedEventArgs(TCurrentType oldItem, TCurrentType newItem, int oldIndex, int newIndex)
		{
			OldCurrentItem = oldItem;
			CurrentItem = newItem;
			OldCurrentPositionIndex = oldIndex;
			CurrentPositionIndex = newIndex;
		}
	}
}
