using System.Windows.Controls;

namespace FenraNo
{
    /// <summary>
    /// Menu of the library; its type owns the bagel style keys in SiCResourceKeys.
    /// </summary>
    public class SiCMenu : Menu
    {
    }
}
