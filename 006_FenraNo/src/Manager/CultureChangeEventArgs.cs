/*
 * Carries the culture in effect before and after a culture change.
 */
using System;
using System.Globalization;

namespace FenraNo.Manager
{
    public class CultureChangeEventArgs : EventArgs
    {
        public CultureInfo NewCultureInfo { get; set; }

        public CultureInfo OldCultureInfo { get; set; }
    }
}
