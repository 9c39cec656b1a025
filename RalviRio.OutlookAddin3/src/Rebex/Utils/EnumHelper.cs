/*
 * Validates enum arguments. A generic helper replaces an enum's zero value with a fallback, and
 * one overload per enum type throws an argument-out-of-range exception, built by Messages, when a
 * value falls outside the accepted numeric range.
 */
namespace Rebex.Utils {
    using System;
    using Rebex.IO;

    internal static class EnumHelper {
        /// <summary>
        /// Gets the value or default.
        /// </summary>
        /// <typeparam name="T">Enum type.</typeparam>
        /// <param name="value">Value.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Value or default.</returns>
        public static T GetValueOrDefault<T>(T value, T defaultValue) where T : struct {
            // The constraint admits any struct, so non-enum types such as int are rejected only at
            // run time.
            if (!typeof(T).IsEnum)
                throw new ArgumentException("Not an enum.", "value");

            // Zero, the default of every enum, counts as unset, so a member defined as zero is
            // also replaced by defaultValue.
            if (value.Equals(default(T)))
                return defaultValue;

            return value;
        }

        public static void CheckDefined(TimeComparisonGranularity value, string paramName) {
            // Casting to uint turns negative values into large ones, so -1 fails as 4294967295;
            // only 0 to 2 and Days pass.
            if ((uint)value > 2 && value != TimeComparisonGranularity.Days)
                throw Messages.CreateArgumentOutOfRangeException(paramName, value, "Invalid enum value.");
        }

        public static void CheckDefined(TraversalMode value, string paramName) {
            if ((uint)value > 3)
                throw Messages.CreateArgumentOutOfRangeException(paramName, value, "Invalid enum value.");
        }

        public static void CheckDefined(TransferMethod value, string paramName) {
            if ((uint)value > 1)
                throw Messages.CreateArgumentOutOfRangeException(paramName, value, "Invalid enum value.");
        }

        public static void CheckDefined(ActionOnExistingFiles value, string paramName) {
            if ((uint)value > 7)
                throw Messages.CreateArgumentOutOfRangeException(paramName, value, "Invalid enum value.");
        }

        public static void CheckDefined(LinkProcessingMode value, string paramName) {
            if ((uint)value > 2)
                throw Messages.CreateArgumentOutOfRangeException(paramName, value, "Invalid enum value.");
        }

        public static void CheckDefined(LinkType value, string paramName) {
            if ((uint)value > 1)
                throw Messages.CreateArgumentOutOfRangeException(paramName, value, "Invalid enum value.");
        }

        public static void CheckDefined(MoveMode value, string paramName) {
            if ((uint)value > 1)
                throw Messages.CreateArgumentOutOfRangeException(paramName, value, "Invalid enum value.");
        }

        public static void CheckDefined(ItemDateTimes value, string paramName) {
            // Checked as a bit mask: any combination of the three lowest bits passes, so 5 is
            // accepted while 8 or -1 throws.
            if (((int)value & ~7) != 0)
                throw Messages.CreateArgumentOutOfRangeException(paramName, value, "Invalid enum value.");
        }
    }
}
