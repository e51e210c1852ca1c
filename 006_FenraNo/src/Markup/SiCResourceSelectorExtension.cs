/*
 * A markup extension whose ProvideValue returns a SiCResourceSelectorConverter rather than a
 * value, copying its own settings onto it, so it belongs in a binding's Converter. With
 * UseAlsoContextResources set, the converter also gets the resources visible where the extension
 * is written.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Xaml;

namespace FenraNo.Markup
{
    public class SiCResourceSelectorExtension : MarkupExtension
    {
        public SiCResourceSelectorExtension()
        {
        }

        public SiCResourceSelectorExtension(string format)
        {
            this.StringFormat = format;
        }

        [ConstructorArgument("format")]
        public string StringFormat { get; set; }
        public Type TypeInTargetAssembly { get; set; }
        public object DefaultValue { get; set; }
        public object DefaultKey { get; set; }
        public bool UseAlsoContextResources { get; set; }
        public string RegexPattern { get; set; }
        public string RegexReplacement { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (this.UseAlsoContextResources)
            {
                // determine the context through which we may access resources
                IProvideValueTarget service = SiCMarkupHelper.GetProvideValueTarget(serviceProvider, this, true);
                // When SiCMarkupHelper yields no target service, the extension returns itself
                // instead of a converter.
                if (service == null)
                    return this;
                SiCResourceSelectorContext context;
                // CreateResourceSelectorContext returns true whenever it does not throw, so the
                // plain converter below is reached only when UseAlsoContextResources is off.
                if (SiCResourceSelectorContext.CreateResourceSelectorContext(serviceProvider, out context, this.GetType()))
                {
                    return new SiCResourceSelectorConverter(context)
                    {
                        StringFormat = this.StringFormat,
                        TypeInTargetAssembly = this.TypeInTargetAssembly,
                        DefaultKey = this.DefaultKey,
                        DefaultValue = this.DefaultValue,
                        RegexPattern = this.RegexPattern,
                        RegexReplacement = this.RegexReplacement,
                    };
                }
            }

            // Without a context, this converter looks up keys that do not start with IDS only in
            // Application.Current's resources.
            return new SiCResourceSelectorConverter()
                {
                    StringFormat = this.StringFormat,
                    TypeInTargetAssembly = this.TypeInTargetAssembly,
                    DefaultKey = this.DefaultKey,
                    DefaultValue = this.DefaultValue,
                    RegexPattern = this.RegexPattern,
                    RegexReplacement = this.RegexReplacement,
                };
        }
    }
}
