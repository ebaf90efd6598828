/*
 * Converts between bool and PHP boolean text for the PHP writer. ConvertTo emits the lowercase
 * literals true or false, while ConvertFrom decides by string length alone; other source or
 * destination types are passed to the CustomTypeConverter base.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using System.Globalization;

namespace  CYDAVIK.Core.V1.Frameworks.Serialization.PHP
{



	public class BoolPHPConverter : CustomTypeConverter
	{
		public BoolPHPConverter ()
		{

		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
		{
			if (sourceType == typeof(string) ) 
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}
		
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string) 
			{
				string val = (string)value; 				

                // Any string shorter than five characters yields true, so "true" (4 characters)
                // gives true and "false" (5) gives false; the characters themselves are not
                // compared.
                if (val.Length < 5)
                    return true;
                else return false;
			}
			return base.ConvertFrom(context, culture, value);
		}
		
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string)) 
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}



		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) ) 
			{
				bool val = (bool)value;

				if (val)
                    return "true";
                else return "false";
			} 

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
