/*
 * Converts a Dictionary<int,int> to and from a string of comma-joined pairs separated by
 * semicolons. Any other source or target type goes to the base converter, which declines it.
 */
using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
	public class DictionarytConverter : CustomTypeConverter
	{
		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string)) return true;
			return base.CanConvertFrom(context, sourceType);
		}
		
		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
                string[] keypairs = ((string)value).Split(';');
				Dictionary<int, int> result = new Dictionary<int, int>();
				foreach (string item in keypairs)
				{
					// Empty segments are skipped, so an empty string or a trailing semicolon
					// yields no extra entries.
					if (string.IsNullOrEmpty(item))
					{
						continue;
					}
					string[] keypair = item.Split(',');
					// A missing comma, a non-integer or a repeated key throws, since the code
					// indexes [1], calls int.Parse and uses Dictionary.Add.
					result.Add (int.Parse(keypair[0]), int.Parse(keypair[1]));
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
		
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				Dictionary<int, int> table = (Dictionary<int,int>)value;
				string result = string.Empty;
				int count = 0;
				foreach (KeyValuePair<int, int> item in table)
				{
					// Pairs follow enumeration order, with a semicolon after all but the last:
					// {1:2, 3:4} gives "1,2;3,4", and an empty table gives an empty string.
					result += item.Key+ "," + item.Value;
					count ++;
					if (count < table.Count)
					{
						result += ';';
					}
				}
				return result;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
