/*
 * An attribute whose constructor accepts a link string and keeps nothing.
 */
using System;

namespace SmartAssembly.Attributes 
{
	public sealed class PoweredByAttribute : Attribute
    {
        public PoweredByAttribute(string link)
        {
        }
	}
}
