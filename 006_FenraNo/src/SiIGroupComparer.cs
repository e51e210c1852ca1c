namespace FenraNo
{
    /// <summary>
    /// Compares two items at a grouping level; null when the two cannot be in the same group at
    /// that level.
    /// </summary>
    public interface SiIGroupComparer
    {
        int? CompareGroupItems(object x, object y, int level);
    }
}
