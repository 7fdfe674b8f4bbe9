/*
 * Carries a display string for enum fields, read by EnumUtils.StringValueOf.
 */
using System;

namespace Ers.Util {
	public class StringValueAttribute : Attribute 
	{
		private string _value;
		
		public StringValueAttribute(string value) 
		{
			_value = value;
		}

		public String Value
		{
			get{return _value;}
		}
	}
}
