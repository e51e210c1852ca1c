using System;

namespace FenraNo.Animation
{
    /// <summary>
    /// An animated open/close whose requested and actual state are separate.
    /// </summary>
    public interface SiIOpenAnimation
    {
        /// <summary>The requested state.</summary>
        bool ShouldOpen { get; set; }

        /// <summary>The state after the last completed animation.</summary>
        bool IsOpen { get; }

        /// <summary>Raised when IsOpen changes.</summary>
        event EventHandler IsOpenChanged;
    }
}
