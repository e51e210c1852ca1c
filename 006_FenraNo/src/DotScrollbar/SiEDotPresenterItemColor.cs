namespace FenraNo.DotScrollbar
{
    /// <summary>
    /// Colour of a SiCDotPresenterItem.
    /// </summary>
    public enum SiEDotPresenterItemColor
    {
        Unkown
    }
}
