namespace FenraNo.Markup
{
    using System;
    using System.Windows;
    using System.Windows.Markup;

    /// <summary>
    /// A markup extension to retrieve a resource from the current application..
    /// </summary>
    public class SiCMarkupExtensionResourceExtension : MarkupExtension
    {
        /// <summary>
        /// Gets or sets the resource key.
        /// </summary>
        /// <value>The resource key.</value>
        [ConstructorArgument("resourceKey")]
        public object ResourceKey { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiCMarkupExtensionResourceExtension" /> class.
        /// </summary>
        public SiCMarkupExtensionResourceExtension()
        {
        }
                
        /// <summary>
        /// Initializes a new instance of the <see cref="SiCMarkupExtensionResourceExtension" /> class with the specified resource key.
        /// </summary>
        /// <param name="resourceKey">The resource key.</param>
        public SiCMarkupExtensionResourceExtension(object resourceKey)
        {
            this.ResourceKey = resourceKey;
        }

        /// <summary>
        /// Returns the specified application resource.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>
        /// The specified application resource.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            string key = this.ResourceKey as string;
            // String keys starting with "IDS" in any case are looked up through the language
            // manager first.
            if (key != null && key.StartsWith("IDS", StringComparison.OrdinalIgnoreCase))
            {
                string value = FenraNo.Manager.SiCLanguageManager.TranslateString(key, string.Empty);
                // A null translation falls back to the resource lookup below.
                if (value != null)
                    return value;
            }
            // Lookup uses application resources only, not the resources of the target element.
            var resource = Application.Current.TryFindResource(this.ResourceKey);// wenn Wert gefunden wurde..
            if (resource != null)
            {
                var me = resource as MarkupExtension;
                // Resources that are themselves markup extensions are evaluated with the same
                // service provider.
                if (me != null) return me.ProvideValue(serviceProvider);

                return resource;
            }

            // With no resource found, the target property keeps its current value.
            return SiCMarkupHelper.GetPropertyValue(this, serviceProvider);
        }
    }
}
