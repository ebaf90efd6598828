/*
 * Converts a List of SipmpleElementExample to and from one string. Each element is encoded by the
 * converter that CustomTypeDescriptor returns for SipmpleElementExample, and the pieces are joined
 * with '|'. That element format uses only ',' and ';', so a split on '|' recovers one piece per
 * element. Two elements round-trip as "1,2;3;1,0,0,1|10,20;30;0,0,1,1".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using CustomTypeDescriptor = CYDAVIK.Core.V1.Frameworks.Serialization.CustomTypeDescriptor;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
  public class ListSimpleElementExampleConverter : CustomTypeConverter
  {
    public ListSimpleElementExampleConverter()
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
      CustomTypeConverter customConverter = CustomTypeDescriptor.GetCustomConverter(typeof (SipmpleElementExample));
      if (value is string)
      {
        List<SipmpleElementExample> sipmpleElementExampleList = new List<SipmpleElementExample>();
        string str = value as string;
        // A null or empty string yields an empty list, not a list holding one parsed element.
        if (string.IsNullOrEmpty(str))
          return sipmpleElementExampleList;
        foreach (string text in ((string) value).Split('|'))
        {
          // The element converter's result is cast with "as", so anything that is not a
          // SipmpleElementExample goes into the list as null.
          SipmpleElementExample sipmpleElementExample = customConverter.ConvertFrom(context, culture, text) as SipmpleElementExample;
          sipmpleElementExampleList.Add(sipmpleElementExample);
        }
        return sipmpleElementExampleList;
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
      CustomTypeConverter customConverter = CustomTypeDescriptor.GetCustomConverter(typeof (SipmpleElementExample));
      if (destinationType == typeof(string))
      {
        // A direct cast, so a value that is not this list type throws InvalidCastException.
        List<SipmpleElementExample> sipmpleElementExampleList = (List<SipmpleElementExample>) value;
        string str = string.Empty;
        int index = 0;
        foreach (SipmpleElementExample element in sipmpleElementExampleList)
        {
          str += customConverter.ConvertTo(context, culture, element, destinationType);
          // The separator goes only between elements: three elements give "a|b|c", and an empty
          // list gives "".
          if (index < sipmpleElementExampleList.Count - 1)
            str += '|'.ToString();
          ++index;
        }
        return str;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
