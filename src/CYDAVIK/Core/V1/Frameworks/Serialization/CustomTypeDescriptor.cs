using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
	/// <summary>
	/// Simple Custom type providers
	/// 
	/// This is the quick and easy way to provide custom serializer and serializetor for different classes.
	/// All you needs to do it regist CustomTypeConverter to special class. See ColorConverter
	/// </summary>
	public class CustomTypeConverter
	{
		public virtual bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
		{
			return false;
		}

		public virtual object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return null;
		}

		public virtual bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}

		public virtual object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			return null;
		}
	}

	public class CustomTypeDescriptor
	{
		private static Dictionary<Type, CustomTypeConverter> conveters = new Dictionary<Type, CustomTypeConverter>();

		static CustomTypeDescriptor()
		{
			Register<UnityEngine.Color, ColorConverter>();
			Register<UnityEngine.Rect, RectConverter>();
			Register<List<Point>, ListPointConverter>();
		}

		public static void Register<T, TC>() where TC : CustomTypeConverter, new()
		{
			CustomTypeDescriptor.conveters.Add(typeof(T), new TC());
		}

		public static CustomTypeConverter GetCustomConverter(Type type)
		{
			if (conveters.ContainsKey(type))
				return conveters[type];
			return null;
		}
	}
}
