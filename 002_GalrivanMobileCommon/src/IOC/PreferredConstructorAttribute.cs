/*
 * Marker attribute that can be placed only on constructors and carries no data.
 */
using System;

namespace Galrivan.Mobile.Common.IOC
{
	[AttributeUsage(AttributeTargets.Constructor)]
	public sealed class PreferredConstructorAttribute : Attribute
	{
		public PreferredConstructorAttribute ()
		{
		}
	}
}
