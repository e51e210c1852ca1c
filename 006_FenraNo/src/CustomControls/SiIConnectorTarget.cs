using System.Windows;

namespace FenraNo.CustomControls
{
    /// <summary>
    /// Element whose connector point SiCConnectorService keeps up to date.
    /// </summary>
    public interface SiIConnectorTarget
    {
        /// <summary>Point the connector ends at, relative to the element.</summary>
        Point ConnectorPoint { get; set; }
    }
}
