namespace Rebex.Utils {
    using System;

    /// <summary>
    /// Helper class for OAutomation types.
    /// </summary>
    internal static class OAHelper {
        /// <summary>
        /// Converts an OAutomation <see cref="long"/>, given in the units of currency (i.e. multiplied by 10,000), into a <see cref="decimal"/>.
        /// </summary>
        /// <param name="value">The OAutomation <see cref="long"/> value to convert, in the units of currency (i.e. multiplied by 10,000).</param>
        /// <returns>
        /// The <see cref="decimal"/> that is the result of converting <code>value</code> from units of currency to <see cref="decimal"/>.
        /// </returns>
        public static decimal OACurrencyToDecimal(long value) {
            // Divides by 10,000, e.g. 12345 becomes 1.2345.
            return decimal.FromOACurrency(value);
        }

        /// <summary>
        /// Converts an OAutomation <see cref="double"/> value to a <see cref="DateTime"/> value.
        /// </summary>
        /// <param name="value">The <see cref="double"/> value to convert.</param>
        /// <returns>The <see cref="DateTime"/> that is the result of converting <code>value</code> from a OAutomation <see cref="double"/> to <see cref="DateTime"/>.</returns>
        public static DateTime OADateToDateTime(double value) {
            // The whole part counts days and the fraction is the time of day, e.g. 0.5 adds twelve
            // hours. Values outside the supported range throw ArgumentException, and the result
            // has Kind Unspecified.
            return DateTime.FromOADate(value);
        }

        /// <summary>
        /// Converts a <see cref="decimal"/> number to an OAutomation <see cref="long"/> in the units of the bank currency, that is the decimal number multiplied by 10,000.
        /// </summary>
        /// <param name="value">The decimal number to convert.</param>
        /// <returns>The OAutomation <see cref="long"/> in the units of the bank currency, that is the decimal number multiplied by 10,000.</returns>
        public static long DecimalToOACurrency(decimal value) {
            // Multiplies by 10,000, e.g. 1.5m gives 15000. Values beyond the long range throw
            // OverflowException.
            return decimal.ToOACurrency(value);
        }

        /// <summary>
        /// Converts a date/time value to an OAutomation double value.
        /// </summary>
        /// <param name="value">A date/time value to be converted.</param>
        /// <returns>An OAutomation double value that is equivalent to the date/time value.</returns>
        public static double DateTimeToOADate(DateTime value) {
            // Kind is not taken into account, and the ticks are converted as they are.
            return value.ToOADate();
        }
    }
}
