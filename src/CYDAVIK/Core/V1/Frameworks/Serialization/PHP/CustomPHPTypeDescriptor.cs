/*
 * Keeps a static registry mapping each type to one shared converter instance, which ObjectToPHP
 * fills in Init and queries for every value it writes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace  CYDAVIK.Core.V1.Frameworks.Serialization.PHP
{
	public class CustomPHPTypeDescriptor
	{

		static Dictionary<Type , CustomTypeConverter> conveters = new Dictionary<Type , CustomTypeConverter> ();




		/// <summary>
		/// Dictionary.Add throws if the same type is registered a second time.
		/// </summary>
		public static void Register<T, TC>()where TC:CustomTypeConverter, new()
		{			
			conveters.Add(typeof(T), new TC());			
		}

		public static CustomTypeConverter GetCustomConverter(Type type)
		{
			if (conveters.ContainsKey(type))
			{
				return conveters[type];
			} 
			return null;
		}


	}

}
