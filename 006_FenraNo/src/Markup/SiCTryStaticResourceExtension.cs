/*
 * Markup extension that looks up a resource by key through a resource selector context built from
 * the XAML service provider, and uses Fallback when that yields null. A non-null result is
 * optionally passed through Converter, whose parameter is a wrapping service provider that answers
 * requests for SiIResourceSelectorContext with that context and forwards all other requests.
 */
namespace FenraNo.Markup
{
  using System;
  using System.Globalization;
  using System.Resources;
  using System.Windows;
  using System.Windows.Data;
  using System.Windows.Markup;

  public class SiCTryStaticResourceExtension : MarkupExtension
  {
    class ServiceProvider : IServiceProvider
    {
      private SiCResourceSelectorContext _context;
      private IServiceProvider _serviceProvider;

      public ServiceProvider(IServiceProvider serviceProvider, SiCResourceSelectorContext context)
      {
        _serviceProvider = serviceProvider;
        _context = context;
      }

      public object GetService(Type serviceType)
      {
        if (serviceType == typeof(SiIResourceSelectorContext))
          return _context;

        return _serviceProvider.GetService(serviceType);
      }
    }

    private object _fallback;
    private IValueConverter _valueConverter;
    private object _resourceKey;

    public SiCTryStaticResourceExtension()
    {
    }

    public SiCTryStaticResourceExtension(object resourceKey)
    {
      ResourceKey = resourceKey;
    }

    public object Fallback
    {
      get { return _fallback; }
      set { _fallback = value; }
    }

    public IValueConverter Converter
    {
      get { return _valueConverter; }
      set { _valueConverter = value; }
    }

    [ConstructorArgument("resourceId")]
    public object ResourceKey
    {
      get { return _resourceKey; }
      set { _resourceKey = value; }
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // Passing false for the last argument lets a missing value target come back as null, in
      // which case the extension returns itself.
      IProvideValueTarget target = SiCMarkupHelper.GetProvideValueTarget(serviceProvider, this, false);
      if (target == null)
        return this;

      SiCResourceSelectorContext context;
      object value = null;
      // When the context cannot be created the value stays null, so Fallback decides the result.
      if (SiCResourceSelectorContext.CreateResourceSelectorContext(serviceProvider, out context, GetType()))
        value = context.TryFindResource(ResourceKey);

      if (value == null)
        value = Fallback;

      // The converter runs only on a non-null value, with the target property's type and the
      // invariant culture. Example: an unknown key with no Fallback returns null without calling
      // the converter.
      if (value != null && Converter != null)
      {
        Type targetType = SiCMarkupHelper.GetPropertyTypeOf(target.TargetProperty);
        return Converter.Convert(value, targetType, new ServiceProvider(serviceProvider, context), CultureInfo.InvariantCulture);
      }

      return value;
    }
  }
}
