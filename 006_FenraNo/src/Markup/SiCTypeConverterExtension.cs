/*
 * XAML markup extension holding a value and target type; when evaluated, it passes both to
 * SiCTargetTypeConverter.Convert with the service provider as a type descriptor context.
 */
using System;
using System.Windows.Markup;

namespace FenraNo.Markup
{
  public class SiCTypeConverterExtension : MarkupExtension
    {
    private Type targetType;
    private Object value;
    /// <summary>
    /// ConstructorArgument ties TargetType to the one-argument constructor's parameter for XAML
    /// serialization.
    /// </summary>
    [ConstructorArgument("targetType")]
    public Type TargetType
      {
      get { return this.targetType; }
      set { this.targetType = value; }
      }

    public Object Value
      {
      get { return this.value; }
      set { this.value = value; }
      }

    public SiCTypeConverterExtension ()
      {
      }

    public SiCTypeConverterExtension (Type targetType)
      {
      this.TargetType = targetType;
      }

    public override Object ProvideValue (IServiceProvider serviceProvider)
      {
      // The as cast gives null if the provider lacks ITypeDescriptorContext.
      return SiCTargetTypeConverter.Convert (this.Value, this.TargetType, serviceProvider as System.ComponentModel.ITypeDescriptorContext);
      }
    }
}
