namespace FenraNo.CustomControls
{
    /// <summary>
    /// Data context of the matching SiCMasterDetail control.
    /// </summary>
    public interface SiIMasterDetailControlItem
    {

    }
}
