namespace FenraNo.Behaviors
{
    /// <summary>
    /// Asks the handlers whether an element may become visible; any handler can veto with
    /// SetHidden.
    /// </summary>
    internal delegate void SiCQueryVisibleEventHandler(object sender, SiCQueryVisibleEventArgs e);
}
