namespace FenraNo.Animation
{
    /// <summary>
    /// Supplies a SiIOpenAnimation.
    /// </summary>
    public interface SiIOpenAnimationSource
    {
        /// <summary>A new open animation bound to this source.</summary>
        SiIOpenAnimation GetAnimatableOpen();
    }
}
