/*
 * Converts one SipmpleElementExample to and from a string of the form "x,y;number;r,g,b,a".
 * Numbers are written with the invariant culture. The Vector2 and Color parts are read through
 * converters looked up in CustomTypeDescriptor. ListSimpleElementExampleConverter uses this
 * converter for each item in a list.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using CustomTypeDescriptor = CYDAVIK.Core.V1.Frameworks.Serialization.CustomTypeDescriptor;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
  public class SipmpleElementExampleConverter : CustomTypeConverter
  {
    /// <summary>
    /// Static, so the lookups made on the first ConvertFrom are shared by every instance afterward.
    /// </summary>
    private static CustomTypeConverter vector2Converter;
    private static CustomTypeConverter colorConverter;

    public SipmpleElementExampleConverter()
    {
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == typeof(string))
        return true;
      return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (SipmpleElementExampleConverter.vector2Converter == null)
        SipmpleElementExampleConverter.vector2Converter = CustomTypeDescriptor.GetCustomConverter(typeof (Vector2));
      if (SipmpleElementExampleConverter.colorConverter == null)
        SipmpleElementExampleConverter.colorConverter = CustomTypeDescriptor.GetCustomConverter(typeof (Color));
      if (value is string)
      {
        // The string must split into at least three ';' parts; with fewer, parts[1] or parts[2]
        // throws IndexOutOfRangeException.
        string[] parts = ((string) value).Split(';');
        Vector2 position = (Vector2) SipmpleElementExampleConverter.vector2Converter.ConvertFrom(context, culture, parts[0]);
        int number = 0;
        // If the number cannot be parsed, TryParse sets it to 0 and parsing goes on without an
        // error.
        int.TryParse(parts[1], out number);
        Color color = (Color) SipmpleElementExampleConverter.colorConverter.ConvertFrom(context, culture, parts[2]);
        return new SipmpleElementExample(position, number, color);
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(string))
        return true;
      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        SipmpleElementExample element = (SipmpleElementExample) value;
        // Position (1,2), number 3 and magenta (1,0,1,1) give "1,2;3;1,0,1,1". The invariant
        // culture keeps '.' as the decimal mark, so a comma decimal cannot clash with the ','
        // separators.
        return string.Concat(element.position.x.ToString(CultureInfo.InvariantCulture), ',', element.position.y.ToString(CultureInfo.InvariantCulture), ';', element.number.ToString(CultureInfo.InvariantCulture), ';', element.color.r.ToString(CultureInfo.InvariantCulture), ',', element.color.g.ToString(CultureInfo.InvariantCulture), ',', element.color.b.ToString(CultureInfo.InvariantCulture), ',', element.color.a.ToString(CultureInfo.InvariantCulture));
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
