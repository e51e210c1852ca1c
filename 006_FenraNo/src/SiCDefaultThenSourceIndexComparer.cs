using System;
using System.Collections.Generic;

namespace FenraNo
{
    /// <summary>
    /// Comparer, the items first compares them using the <see cref="Comparer&lt;TItem&gt;.Default"/> instance and uses as fallback
    /// the index of the items in the collection to sort.
    /// </summary>
    /// <typeparam name="TItem">Type of the sorted elements.</typeparam>
    public class SiCDefaultThenSourceIndexComparer<TItem> : IComparer<TItem>, System.Collections.IComparer where TItem : class
    {
        private IList<TItem> _sourceCollection;

        public SiCDefaultThenSourceIndexComparer(IList<TItem> sourceCollection)
        {
            if (sourceCollection == null)
            {
                throw new ArgumentNullException("sourceCollection");
            }

            _sourceCollection = sourceCollection;
        }

        public int Compare(TItem x, TItem y)
        {
            int result = 0;
            try
            {
                // Comparer.Default is used only when both items are comparable in the same way;
                // otherwise result stays 0 and the position in the list decides.
                if ((x is IComparable && y is IComparable) || (x is IComparable<TItem> && y is IComparable<TItem>))
                {
                    result = Comparer<TItem>.Default.Compare(x, y);
                }
            }
            catch (ArgumentException)
            {
                // One of the values cannot be compared.
            }
            if (result == 0)
            {
                // IndexOf is linear, so each tie costs O(n). An item not in the list gets -1 and
                // sorts before all listed items.
                int indexX = _sourceCollection.IndexOf(x);
                int indexY = _sourceCollection.IndexOf(y);

                result = indexX.CompareTo(indexY);
            }
            return result;
        }

        int System.Collections.IComparer.Compare(object x, object y)
        {
            // Arguments that are not TItem become null and are then ordered by IndexOf alone.
            return Compare(x as TItem, y as TItem);
        }
    }
}
