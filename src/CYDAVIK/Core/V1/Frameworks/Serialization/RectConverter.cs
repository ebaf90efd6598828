using System;
using System.Globalization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
	/// <summary>
	/// Rect to and from "x,y,width,height" (invariant numbers), as ColorConverter does for a colour.
	/// </summary>
	public class RectConverter : CustomTypeConverter
	{
		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string)) return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				float[] parts = ColorConverter.ParseFloats((string)value);
				return new Rect(parts[0], parts[1], parts[2], parts[3]);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string)) return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				Rect rect = (Rect)value;
				return ColorConverter.JoinFloats(rect.x, rect.y, rect.width, rect.height);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
