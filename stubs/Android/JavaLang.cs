// Stand-in for the Java boxed values (Java.Lang) that the game's Android files pass to analytics.
using System.Globalization;

namespace Java.Lang
{
    public sealed class Boolean
    {
        private readonly bool _value;

        private Boolean(bool value)
        {
            _value = value;
        }

        public static explicit operator Boolean(bool value)
        {
            return new Boolean(value);
        }

        public override string ToString()
        {
            // Gives "1" or "0", where Java's Boolean gives "true" or "false".
            return _value ? "1" : "0";
        }
    }

    public sealed class Double
    {
        private readonly double _value;

        private Double(double value)
        {
            _value = value;
        }

        public static explicit operator Double(double value)
        {
            return new Double(value);
        }

        public override string ToString()
        {
            // Whole numbers print without ".0", unlike Java's Double.toString.
            return _value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public sealed class Long
    {
        private readonly long _value;

        private Long(long value)
        {
            _value = value;
        }

        public static explicit operator Long(long value)
        {
            return new Long(value);
        }

        public override string ToString()
        {
            return _value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
