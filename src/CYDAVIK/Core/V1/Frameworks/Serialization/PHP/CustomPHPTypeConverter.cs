using UnityEngine;
using System;
using System.ComponentModel;
using System.Globalization;

namespace  CYDAVIK.Core.V1.Frameworks.Serialization.PHP
{
	public class CustomPHPTypeConverter
	{

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter using the context.
		/// </summary>
		/// <param name="context"> An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="sourceType">A <see cref="Type"/> that represents the type you want to convert from.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public virtual bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
		{
			return false;
		}
		
		/// <summary>
		/// Converts the given object to the type of this converter, using the context and culture information.
		/// </summary>
		/// <param name="context"> An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The object to convert</param>
		/// <returns>An <see cref="object"/>that represents the converted value.</returns>
		public virtual object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return null;
		}
		
		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destinationType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false</returns>
		public virtual bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}
		
		/// <summary>
		/// Converts the given object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The object to convert.</param>
		/// <param name="destinationType">The <see cref="Type"/> to convert the value parameter to.</param>
		/// <returns>An <see cref="object"/> that represents the converted value.</returns>
		public virtual object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return null;
		}
		
	}
	
}
