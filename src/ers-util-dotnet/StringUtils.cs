/*
 * Null-tolerant string helpers for blank tests, trimming, cleanup, byte and Base64 conversion, and
 * readable log text for collections and nullable values. "Blank" here means null, empty or
 * whitespace only, and Equals, Trim, TrimArray and NullSafeToString all build on that rule. There
 * are two byte conversions: ToBytes and ToString use UTF-8, while GetBytes and GetString copy raw
 * UTF-16 characters, and each pair only reverses its own partner.
 */
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ers.Util
{
    public static class StringUtils
    {
        public static bool IsBlank(string str)
        {
            return str == null || str.Trim().Length == 0;
        }

        public static bool IsNotBlank(string str)
        {
            return str != null && str.Trim().Length > 0;
        }

        public static bool Equals(string str1, string str2)
        {
            // Any two blank strings are equal, so null, "" and "  " all match each other.
            // Non-blank strings compare ordinally and case-sensitively without trimming, so "a"
            // and "a " differ.
            if (IsBlank(str1))
            {
                return IsBlank(str2);
            }
            if (IsBlank(str2))
            {
                return false;
            }
            return str1.Equals(str2);
        }

        public static string Trim(string value)
        {
            string result = null ;
            if ( value != null ) {
                result = value.Trim();
                // Whitespace-only input becomes null, so callers need only test for null; "  x "
                // gives "x".
                if ( String.IsNullOrEmpty(result)) {
                    result = null;
                }
            }
            return result;
        }
        
        public static string[] TrimArray(string[] strArray)
        {
            List<string> result = new List<string>();
            foreach (string curStr in strArray)
            {
                // Blank entries are dropped, but kept entries are not trimmed: {" a ", "", null}
                // gives {" a "}.
                if (IsNotBlank(curStr))
                {
                    result.Add(curStr);
                }
            }
            return result.ToArray();
        }

        public static string ASCIIClean(string str)
        {
            if (str != null)
            {
                // Removes every character above U+007F instead of replacing it, so "café" becomes
                // "caf".
                return Regex.Replace(str, "[^\\u0000-\\u007F]", string.Empty);
            }
            return null;
        }

        public static string StripWhiteSpace(string str)
        {
            if (str != null)
            {
                // Removes whitespace everywhere, not just at the ends: "a b\tc" becomes "abc".
                return Regex.Replace(str, @"\s+", string.Empty);
            }
            return null;
        }

        /// <summary>
        /// Check whether the specified string is HTML content or not.
        /// </summary>
        /// <param name="str">The string to check.</param>
        /// <returns>True if it is HTML.</returns>
        public static bool IsHtml(string str)
        {
            // Only the first and last non-whitespace characters are checked, so "<b>x" is false
            // and "<3 >" is true.
            return str != null && str.Trim().StartsWith("<") && str.Trim().EndsWith(">");
        }

        public static byte[] ToBytes(string str)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(str);
        }

        public static string ToString(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }

        public static byte[] GetBytes(string str)
        {
            // Two bytes per char in memory order, with no encoding step: "ab" gives four bytes
            // here, but only two from ToBytes.
            byte[] bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        public static string GetString(byte[] bytes)
        {
            // Reverses GetBytes, not ToBytes; bytes produced by UTF-8 come back as unrelated
            // characters.
            char[] chars = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        public static string ToBase64(byte[] value)
        {
            return Convert.ToBase64String(value);
        }

        public static byte[] FromBase64(string value)
        {
            return Convert.FromBase64String(value);
        }

        public static string ToString<T>(IList<T> list)
        {
            return ToString(list, ", ");
        }

        public static string ToString<T>(IList<T> list, string separator)
        {
            // The "<null>" and "<empty>" markers let log text tell a missing list from an empty
            // one; elements print through their own ToString.
            if (list == null)
            {
                return "<null>";
            }

            if (list.Count == 0)
            {
                return "<empty>";
            }

            List<string> strings = new List<string>();
            foreach (T obj in list)
            {
                strings.Add(obj.ToString());
            }
            return string.Join(separator, strings.ToArray());
        }

        public static string ToString(IDictionary dictionary)
        {
            return ToString(dictionary, ", ");
        }

        public static string ToString(IDictionary dictionary, string separator)
        {
            if (dictionary == null)
            {
                return "<null>";
            }

            if (dictionary.Count == 0)
            {
                return "<empty>";
            }

            List<string> list = new List<string>();
            foreach (DictionaryEntry kv in dictionary)
            {
                // Each entry reads "key => value", and a null value adds no text after the arrow.
                list.Add(kv.Key.ToString() + " => " + kv.Value);
            }
            return string.Join(separator, list.ToArray());
        }

        public static string NullSafeToString(string value)
        {
            if (value == null)
            {
                return "<null>";
            }

            // Whitespace-only text reports "<empty>"; other text is returned as it is, untrimmed.
            if (value.Trim().Length == 0)
            {
                return "<empty>";
            }
            return value.ToString();
        }

        public static string NullSafeToString(DateTime value)
        {
            return value.ToString();
        }

        public static string NullSafeToString(int? value)
        {
            return value == null ? "<null>" : value.ToString();
        }

        public static string NullSafeToString(bool value)
        {
            return value.ToString();
        }

        public static string NullSafeToString(Enum value)
        {
            // Any enum-typed argument binds to this overload, not the object one, so the
            // StringValue text is printed when the member has one.
            return value == null ? "<null>" : EnumUtils.StringValueOf(value);
        }

        public static string NullSafeToString(object value)
        {
            return value == null ? "<null>" : value.ToString();
        }
    }
}
