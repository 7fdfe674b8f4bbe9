/*
 * Tests for StringUtils: blank checks, trimming and cleaning, conversions between text, bytes and
 * Base64, and the text built for tracing. That text covers lists, dictionaries, nullable values,
 * enums and TraceObject. Null and whitespace-only inputs are checked throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xunit;

namespace Ers.Util.Tests
{
    public class StringUtilsTest
    {
        [Fact]
        public void ChecksAndCleaning()
        {
            Assert.True(StringUtils.IsBlank(" \t"));
            Assert.True(StringUtils.IsBlank(null));
            Assert.False(StringUtils.IsBlank(" a "));
            Assert.True(StringUtils.IsNotBlank("a"));
            Assert.False(StringUtils.IsNotBlank(" "));
            // Equals treats null and whitespace-only strings as equal and still compares case
            // exactly.
            Assert.True(StringUtils.Equals(null, "  "));
            Assert.False(StringUtils.Equals("a", " "));
            Assert.False(StringUtils.Equals("a", "A"));
            Assert.Equal("a b", StringUtils.Trim("  a b "));
            // Trim returns null, not "", when nothing is left.
            Assert.Null(StringUtils.Trim("  "));
            // TrimArray drops null and blank entries and keeps the others untrimmed, so " b" stays
            // as it is.
            Assert.Equal(new[] { "a", " b" }, StringUtils.TrimArray(new[] { "a", null, " ", " b" }));
            // Non-ASCII characters are dropped and ASCII punctuation is kept.
            Assert.Equal("caf!", StringUtils.ASCIIClean("café!"));
            Assert.Equal("abc", StringUtils.StripWhiteSpace(" a\tb\n c "));
            Assert.Null(StringUtils.StripWhiteSpace(null));
            Assert.True(StringUtils.IsHtml(" <p>x</p> "));
            Assert.False(StringUtils.IsHtml("<p>x"));
        }

        [Fact]
        public void BytesAndBase64()
        {
            // ToBytes and ToString use UTF-8, which makes "cé" three bytes. GetBytes and GetString
            // use two bytes per character, low byte first, which makes it four bytes.
            Assert.Equal(new byte[] { 0x63, 0xC3, 0xA9 }, StringUtils.ToBytes("cé"));
            Assert.Equal("cé", StringUtils.ToString(new byte[] { 0x63, 0xC3, 0xA9 }));
            Assert.Equal(new byte[] { 0x63, 0, 0xE9, 0 }, StringUtils.GetBytes("cé"));
            Assert.Equal("cé", StringUtils.GetString(new byte[] { 0x63, 0, 0xE9, 0 }));
            // Three bytes encode to exactly four Base64 characters, so no padding appears.
            Assert.Equal("AQL/", StringUtils.ToBase64(new byte[] { 1, 2, 255 }));
            Assert.Equal(new byte[] { 1, 2, 255 }, StringUtils.FromBase64("AQL/"));
        }

        [Fact]
        public void TraceText()
        {
            Assert.Equal("1, 2", StringUtils.ToString(new List<int> { 1, 2 }));
            Assert.Equal("a|b", StringUtils.ToString(new[] { "a", "b" }, "|"));
            Assert.Equal("<null>", StringUtils.ToString((IList<int>)null));
            Assert.Equal("<empty>", StringUtils.ToString(new List<string>()));
            // Each entry prints as "key => value" in the SortedList's key order. A null value
            // prints as nothing.
            Assert.Equal("k => v; n => ", StringUtils.ToString(new SortedList { { "k", "v" }, { "n", null } }, "; "));
            Assert.Equal("<null>", StringUtils.ToString((IDictionary)null));
            Assert.Equal("<empty>", StringUtils.ToString(new Hashtable()));
            Assert.Equal("<empty>", StringUtils.NullSafeToString(" "));
            Assert.Equal("<null>", StringUtils.NullSafeToString((string)null));
            Assert.Equal("<null>", StringUtils.NullSafeToString((int?)null));
            Assert.Equal("5", StringUtils.NullSafeToString((int?)5));
            Assert.Equal("r", StringUtils.NullSafeToString(Color.Red));
            Assert.Equal("<null>", StringUtils.NullSafeToString((object)null));
            // Named values print as name=value. Empty and null values are skipped, and unnamed
            // values print bare.
            Assert.Equal("{ Obj: a=1, b=2, x }", new TraceObject("Obj").Append("1", "a").Append("", "e")
                .Append((object)null, "n").Append((object)2, "b").Append((object)"x").Append((object)null).ToString());
        }
    }
}
