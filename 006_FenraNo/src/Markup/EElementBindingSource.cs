namespace FenraNo.Markup
{
    /// <summary>
    /// Where SiCElementBinding resolves the element name; Default uses the name scope of the source element.
    /// </summary>
    public enum EElementBindingSource
    {
        Default
    }
}
