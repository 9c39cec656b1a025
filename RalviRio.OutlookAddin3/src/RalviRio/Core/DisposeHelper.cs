using System;

namespace RalviRio.Core
{
    /// <summary>
    /// Disposes objects held in fields or locals and clears the reference, so a second call does
    /// nothing.
    /// </summary>
    internal static class DisposeHelper
    {
        public static void DisposeAndNull<T>(ref T obj) where T : class, IDisposable
        {
            T value = obj;
            obj = null;

            if (value != null)
            {
                value.Dispose();
            }
        }

        /// <summary>
        /// Like DisposeAndNull, but an exception thrown by Dispose is swallowed.
        /// </summary>
        public static void SafeDisposeAndNull<T>(ref T obj) where T : class, IDisposable
        {
            T value = obj;
            obj = null;
            SafeDispose(value);
        }

        public static void SafeDispose(IDisposable obj)
        {
            if (obj == null)
            {
                return;
            }

            try
            {
                obj.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
