using System;

namespace FenraNo.Markup
{
    /// <summary>
    /// Raised by SiCElementBinding when the element it resolves changes.
    /// </summary>
    public class SiCObjectChangedEventArgs<T> : EventArgs
    {
        public SiCObjectChangedEventArgs(T newElement)
        {
            NewElement = newElement;
        }

        /// <summary>
        /// The element now found, or null when the name resolves to nothing of type T.
        /// </summary>
        public T NewElement { get; private set; }
    }
}
