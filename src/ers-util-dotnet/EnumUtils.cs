/*
 * Converts between enum values and their text or integer forms. Text comes from a StringValue
 * attribute's text where a field has one, and from the field name otherwise. Unknown inputs are
 * logged and give default(T).
 */
using System;

namespace Ers.Util
{
    public static class EnumUtils
    {
        public static string StringValueOf(object value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribs = (StringValueAttribute[]) field.GetCustomAttributes(typeof(StringValueAttribute), false);
            // The reflection lookup finds the field named by the value's name, so a member without
            // the attribute falls back to that name.
            return attribs.Length > 0 ? attribs[0].Value : value.ToString();
        }

        public static T EnumValueOf<T>(int value)
        {
            if (!Enum.IsDefined(typeof(T), value))
            {
                Logger.LogError("Enumeration " + typeof (T).Name + " does not support the value: " + value);
                // default(T) is the enum's zero value, for example TraceLevel.Off.
                return default(T);
            }
            return (T)Enum.ToObject(typeof(T), value);
        }

        public static T EnumValueOf<T>(string value)
        {
            foreach (int i in Enum.GetValues(typeof(T)))
            {
                T v = EnumValueOf<T>(i);
                // Either form matches, exactly and case-sensitively, and the first member in value
                // order wins; for example "Warning" finds TraceLevel.Warning by its name.
                if (StringValueOf(v).Equals(value) || v.ToString() == value)
                {
                    return v;
                }
            }
            Logger.LogError("Enumeration " + typeof(T).Name + " does not support the value: " + value);
            return default(T);
        }
    }
}
