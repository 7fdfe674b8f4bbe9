/*
 * Tests for EnumUtils, the fallback to the default value on unknown input, DateTimeUtils and the
 * zero thresholds in NumericUtils. Blue has no StringValue, so it tests the fallback to the member
 * name both ways.
 */
using System;
using System.Diagnostics;
using Xunit;

namespace Ers.Util.Tests
{
    public enum Color
    {
        [StringValue("r")] Red = 1,
        [StringValue("g")] Green = 2,
        Blue = 3
    }

    public class UtilsTest
    {
        [Fact]
        public void EnumStringValues()
        {
            Assert.Equal("g", EnumUtils.StringValueOf(Color.Green));
            Assert.Equal("Blue", EnumUtils.StringValueOf(Color.Blue));
            Assert.Equal(Color.Green, EnumUtils.EnumValueOf<Color>("g"));
            Assert.Equal(Color.Red, EnumUtils.EnumValueOf<Color>("Red"));
            Assert.Equal(Color.Blue, EnumUtils.EnumValueOf<Color>(3));
        }

        [Fact]
        public void UnknownEnumValueGivesDefault()
        {
            // default(Color) is 0, which no member uses. An unknown number or code therefore gives
            // a value outside the enum.
            Assert.Equal(default(Color), EnumUtils.EnumValueOf<Color>(7));
            Assert.Equal(default(Color), EnumUtils.EnumValueOf<Color>("x"));
            Assert.Equal(TraceLevel.Off, Logger.StringToLevel("Loud"));
        }

        [Fact]
        public void Dates()
        {
            // MIN_DATE counts as undefined, while a real date near it counts as defined.
            Assert.False(DateTimeUtils.IsDefined(DateTimeUtils.MIN_DATE));
            Assert.True(DateTimeUtils.IsDefined(new DateTime(1900, 1, 2)));
            DateTime a = new DateTime(2020, 1, 1), b = new DateTime(2021, 1, 1);
            Assert.Equal(b, DateTimeUtils.Max(a, b));
            Assert.Equal(b, DateTimeUtils.Max(b, a));
        }

        [Fact]
        public void Numbers()
        {
            // The cutoffs the tests pin: for float, 0.001 is non-zero and 0.000001 is zero. For
            // double, 0.00001 is non-zero and 0.000009 is zero, with the sign ignored. For
            // decimal, 0.000001 is zero.
            Assert.True(NumericUtils.IsNonZero(-0.001f));
            Assert.False(NumericUtils.IsNonZero(0.000001f));
            Assert.True(NumericUtils.IsNonZero(0.00001));
            Assert.False(NumericUtils.IsNonZero(-0.000009));
            Assert.True(NumericUtils.IsNonZero(-1m));
            Assert.False(NumericUtils.IsNonZero(0.000001m));
        }
    }
}
