using System;
using System.Reflection;

namespace RalviRio.Core
{
    /// <summary>
    /// Late binding by name: on COM objects this goes through IDispatch, on .NET objects through
    /// reflection.
    /// </summary>
    internal static class MSDynamic
    {
        public static object Get(object obj, string name)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return obj.GetType().InvokeMember(name, BindingFlags.GetProperty | BindingFlags.GetField, null, obj, null);
        }

        public static object Invoke(object obj, string name, params object[] args)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return obj.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, obj, args);
        }
    }
}
