using System;
using System.Collections.Generic;
using System.Globalization;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
	/// <summary>
	/// A list of Points to and from "x,y;x,y;..." (the list form of DictionarytConverter).
	/// </summary>
	public class ListPointConverter : CustomTypeConverter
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
				List<Point> result = new List<Point>();
				foreach (string item in ((string)value).Split(';'))
				{
					if (string.IsNullOrEmpty(item))
					{
						continue;
					}
					string[] xy = item.Split(',');
					result.Add(new Point(int.Parse(xy[0], CultureInfo.InvariantCulture), int.Parse(xy[1], CultureInfo.InvariantCulture)));
				}
				return result;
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
				List<string> items = new List<string>();
				foreach (Point point in (List<Point>)value)
				{
					items.Add(point.x.ToString(CultureInfo.InvariantCulture) + "," + point.y.ToString(CultureInfo.InvariantCulture));
				}
				return string.Join(";", items.ToArray());
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
