/*
 * Temporarily switches the current thread's culture and UI culture; disposing the returned handle
 * restores both.
 */
using System;
using System.Globalization;
using System.Threading;

internal static class LocaleScope
{
    public static IDisposable UseLocale(string locale)
    {
        // The old cultures are captured before the switch. Dispose the handle on the same thread,
        // because it sets the cultures of whichever thread runs Dispose.
        IDisposable handle = GetHandle();
        Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(locale);

        return handle;
    }

    private static IDisposable GetHandle()
    {
        return new LocaleRestorer() { _oldCulture = Thread.CurrentThread.CurrentCulture, _oldUICulture = Thread.CurrentThread.CurrentUICulture };
    }

    private class LocaleRestorer : IDisposable
    {
        internal CultureInfo _oldCulture;
        internal CultureInfo _oldUICulture;

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _oldCulture;
            Thread.CurrentThread.CurrentUICulture = _oldUICulture;
        }
    }
}
