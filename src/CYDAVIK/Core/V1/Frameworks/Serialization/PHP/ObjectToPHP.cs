/*
 * Turns an object graph into PHP source that returns a nested array literal, walking values by
 * reflection. CreatePHPCode registers the string, bool and List<string> converters on first use,
 * then ObjectToPhpString dispatches each value to a converter, a primitive, a dictionary, a list
 * or the public members of an object, recursing with one more tab per level. PhpProperty on a
 * member replaces its name as the array key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using System.Globalization;


namespace  CYDAVIK.Core.V1.Frameworks.Serialization.PHP
{
 
	public class PhpProperty : System.Attribute
	{   
		public string name;
		/// <summary>
		/// PHP property constructor.
		/// </summary>
		/// <param name="name">Name.</param>
		public PhpProperty( string name)
		{
			this.name = name;
		}
	}



	

	public class ObjectToPHP
	{
		public static bool isInitialized;				

		public const string TAB ="\t";

		public static void Init()
		{ 
			CustomPHPTypeDescriptor.Register <  System.Collections.Generic.List<string> , ListStringPHPConverter>();
			CustomPHPTypeDescriptor.Register <  string, StringPHPConverter>();
			CustomPHPTypeDescriptor.Register <  bool, BoolPHPConverter>();

			isInitialized = true;
		}

		public static string CreatePHPCode(object obj)
		{
			if (!isInitialized) 
			{
				Init();
			}

			string ret ="<? \nreturn " ;

			
			ret += ObjectToPhpString(obj, TAB);

			ret += ";";
			return ret;
		}

		static string ObjectToPhpString(object obj, string prefixTab)
		{			
			if (obj == null)
			{
				return "null";
			}

			// Enums are written as their numeric value; the unboxing cast to int succeeds only for
			// enums whose underlying type is int.
			if (obj.GetType().IsEnum)
			{			
				return ((int)obj).ToString();
			}

			// Converters are checked before IsPrimitive so a bool prints as true rather than
			// Convert's True, and before IList so a List<string> becomes a flat quoted array.
			CustomTypeConverter typeConverter = CustomPHPTypeDescriptor.GetCustomConverter (obj.GetType ());
			if (typeConverter != null)
			{
				return (string)typeConverter.ConvertTo(null,  System.Globalization.CultureInfo.InvariantCulture, obj, typeof(string));
			}

			if (obj.GetType().IsPrimitive)
			{
				// Invariant culture keeps a decimal point whatever the locale, so 1.5 stays 1.5
				// rather than 1,5.
				return Convert.ToString(obj, CultureInfo.InvariantCulture);
			}


		   string ret = string.Empty;
			if (obj is IDictionary)
			{
				ret += " array(\n";
				ret += ConvertAsDictionary(obj as IDictionary, prefixTab);
				ret += "\n"+prefixTab+")";
			}
			else
			if (obj is IList)
			{
				ret += " array(\n";
				ret += ConvertAsArray(obj as IList, prefixTab);
				ret += "\n"+prefixTab+")";
			}
			else
			{
				ret += " array(\n"; 					
					ret += ConvertFieldAndProperty(obj, prefixTab);
				ret +=string.Empty+prefixTab+ ")";				
			}
			

				return ret;
			
		}
		

		static string ConvertAsDictionary(IDictionary dict, string prefixTab)
		{
			string ret = string.Empty;
			int i= 0;
			int cnt = dict.Count;
			foreach ( var key in dict.Keys)
			{
				var val = dict[key];				
				// Keys become quoted strings with backslash and quote escaped, and ",\n" follows
				// every entry but the last: {a:1, b:2} gives 'a' => 1,\n then 'b' => 2, each line
				// led by the prefix.
				ret += prefixTab + "'" + key.ToString().Replace("\\", "\\\\").Replace("'", "\\'") + "' => " ;

				ret += ObjectToPhpString(val, prefixTab + TAB);

				if (i < cnt-1)
					ret += ",\n";

				i++;
			}


			
			return ret+string.Empty;
		}
		
		static string ConvertAsArray(IList list, string prefixTab)
		{		
			string ret = prefixTab;
			for (int i = 0; i < list.Count; i++)
			{
				var var = list[i];
				ret += ObjectToPhpString(var, prefixTab + TAB);
				if (i < list.Count-1)
					ret += ",\n";		
				
			}

			
			return ret;
		}
		
		static string ConvertFieldAndProperty(object obj, string prefixTab)
		{
			string ret =  string.Empty;

			// Public properties are written before public fields; null values are skipped
			// entirely, with no key emitted.
			foreach (var property in obj.GetType().GetProperties())
			{
				
				var val = property.GetValue(obj, null);
				if (val == null) continue;
				
				var name = property.Name;
				var attr = property.GetCustomAttributes(typeof(PhpProperty), false);
				if (attr.Length > 0)
				{
					name = (attr[0] as PhpProperty).name;
					
				}

			
				// A dictionary-valued member is spliced into this array as its own entries,
				// without its member name as a key.
				if (val is IDictionary) { 
					ret += ConvertAsDictionary(val as IDictionary,prefixTab ); 
				}
				else ret += prefixTab +"'" + name + "'  =>  " + ObjectToPhpString(val, prefixTab + TAB);
					ret += ",\n";

			}

			string ret2 = string.Empty;
			

			foreach (var field in obj.GetType().GetFields())
			{
				
				var val = field.GetValue(obj);
				if (val == null) continue;
				
				var attr = field.GetCustomAttributes(typeof(PhpProperty), false);
				var name = field.Name;
				if (attr.Length > 0)
				{
					name = (attr[0] as PhpProperty).name;					
				}


				if (val is IDictionary)
				{ 
					ret2 += ConvertAsDictionary(val as IDictionary, prefixTab); 
				}
				else
				
				 ret2 += prefixTab+"'" + name + "'  =>  " + ObjectToPhpString(val, prefixTab + TAB) ;						


					ret2 += ",\n";
			}

		    string ret3 = string.Empty;
			

			if (ret2.Length > 2)
			{
				// Every entry ended with ",\n"; removing the character two from the end drops the
				// last comma but keeps the newline, so the closing parenthesis sits on its own
				// line. When fields exist, the trailing comma of the properties stays as the
				// separator between the two groups.
				ret2 = ret2.Remove (ret2.Length - 2, 1); // remove ',' after a last line from all files and props

				ret3 = ret + ret2;
			}
			else
			{
				ret3 = ret; 
				if (ret.Length > 2)
					ret3 = ret.Remove (ret.Length - 2, 1);
			}
			
			return  ret3;
		}
		
		
	}

}
