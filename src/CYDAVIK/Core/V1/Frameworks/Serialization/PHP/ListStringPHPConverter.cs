/*
 * Converts a List<string> to and from text: reading splits on '|', writing produces a PHP array
 * literal of single-quoted strings. ObjectToPHP uses the writing direction for each List<string>
 * value it meets.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;

namespace  CYDAVIK.Core.V1.Frameworks.Serialization.PHP
{
	

	/// <summary>
	///  A type converter for List&lt;string&gt;
	/// </summary>
	public class ListStringPHPConverter:CustomTypeConverter
	{
		public ListStringPHPConverter ()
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
				// Every piece is kept, empty ones included: "a||b" gives three items and an empty
				// string gives one empty item.
				string[] constructors = val.Split('|');
				List<string> lst = new List<string>();

				foreach(string str in constructors)
				{
					lst.Add(str);
				}
				
				return lst;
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
				List<string> list =(List<string>) value;
				string str = "array('";

				int i = 0;
				foreach (string var in list)
				{
					// Backslashes are doubled before quotes are escaped, so the backslash added
					// for a quote is not doubled again: it's becomes it\'s.
					str += var.ToString().Replace("\\", "\\\\").Replace("'", "\\'");

					
					i++;
					if (i < list.Count)
					{
						str += "','";
					}
					
				}

				
				// The counter puts the ',' separator only between items; an empty list needs its
				// own "array()" because str already holds the opening quote.
				return list.Count == 0 ? "array()" : str+"')";
			} 
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
