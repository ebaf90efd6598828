using System;
using System.Globalization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
	/// <summary>
	/// Color to and from "r,g,b,a" (invariant numbers), the form SipmpleElementExampleConverter writes a colour in.
	/// </summary>
	public class ColorConverter : CustomTypeConverter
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
				float[] parts = ParseFloats((string)value);
				return new Color(parts[0], parts[1], parts[2], parts[3]);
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
				Color color = (Color)value;
				return JoinFloats(color.r, color.g, color.b, color.a);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>The invariant numbers of a comma-separated string (RectConverter reads its rects this way too).</summary>
		internal static float[] ParseFloats(string text)
		{
			return Array.ConvertAll(text.Split(','), part => float.Parse(part, CultureInfo.InvariantCulture));
		}

		/// <summary>The numbers as a comma-separated string, each in its round-trip invariant form.</summary>
		internal static string JoinFloats(params float[] numbers)
		{
			return string.Join(",", Array.ConvertAll(numbers, number => number.ToString("R", CultureInfo.InvariantCulture)));
		}
	}
}
