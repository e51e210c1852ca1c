namespace FenraNo.Arc
{
    /// <summary>
    /// How SiCArcPanel places a child on its arc segment.
    /// </summary>
    public enum SiEArcPosition
    {
        Default,
        Arc,
        Center,
        Ignore
    }
}
