/*
 * Converts strings to and from PHP single-quoted literals, escaping backslashes and quotes on the
 * way out and removing those escapes on the way in.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace  CYDAVIK.Core.V1.Frameworks.Serialization.PHP
{
	
	public class StringPHPConverter  :CustomTypeConverter
	{
		public StringPHPConverter ()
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
				
				
				// Drops the first and last characters as the quotes, then replaces each backslash
				// pair by its second character: 'it\'s' gives it's. Input shorter than two
				// characters makes Substring throw.
				return Regex.Replace(val.Substring(1, val.Length-2), @"\\(.)", "$1", RegexOptions.Singleline);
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
				string val = (string)value;
				if (val != null)
					val = val.Replace("\\", "\\\\").Replace("'", "\\'");

				// A null string concatenates as empty, so it is written as ''.
				return "'"+val+"'";
			} 
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	
}
