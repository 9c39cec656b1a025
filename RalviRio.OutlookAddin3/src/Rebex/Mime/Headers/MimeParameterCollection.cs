/*
 * Names a serializable, COM-hidden MimeParameterList subtype that adds no members, so all its
 * behavior is inherited.
 */
using System;

namespace Rebex.Mime.Headers
{
    /// <summary>
    /// Collection of <see cref="MimeParameter"/>s.
    /// </summary>
    [System.Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class MimeParameterCollection : MimeParameterList
    {
        /// <summary>
        /// Internal, so only code inside this assembly can create instances.
        /// </summary>
        internal MimeParameterCollection()
        {
        }
    }
}
