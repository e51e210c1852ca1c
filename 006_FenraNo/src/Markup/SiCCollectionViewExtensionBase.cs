using System.Windows.Markup;

namespace FenraNo.Markup
{
    /// <summary>
    /// Base of the markup extensions that build a collection view from a binding. SiCBindingEx
    /// hands such an extension its raw Binding instead of the binding's value.
    /// </summary>
    public abstract class SiCCollectionViewExtensionBase : MarkupExtension
    {
    }
}
