namespace FenraNo.StepMenu
{
    /// <summary>
    /// Shape of a SiCStepMenuItem by its position in the menu.
    /// </summary>
    public enum SiEStepMenuItemType
    {
        Single,
        StartArrow,
        ContinuousArrow,
        StopArrow
    }
}
