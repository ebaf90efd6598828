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
				string[] parts = ((string)value).Split(',');
				return new Rect(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture),
					float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture));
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
				return string.Join(",", new string[] { rect.x.ToString("R", CultureInfo.InvariantCulture), rect.y.ToString("R", CultureInfo.InvariantCulture),
					rect.width.ToString("R", CultureInfo.InvariantCulture), rect.height.ToString("R", CultureInfo.InvariantCulture) });
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
