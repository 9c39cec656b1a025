/*
 * Two exception types wrap an error from add-in or plug-in code in a fixed message and keep the
 * original as InnerException.
 */
using System;
using ObroVik.Projects.Common;

#pragma warning disable 1591
namespace ObroVik.MSO {
	#region public class ADXExternalException

	public class ADXExternalException : Exception {
		public ADXExternalException(string message, Exception innerException) : 
			base(message, innerException) { }

		public static ADXExternalException Wrap(Exception err)
		{
			return new ADXExternalException("An error has occured in the code of the add-in.", err);
		}
	}
	#endregion ADXExternalException


    internal class ADXExtensionsException : Exception
    {
        public ADXExtensionsException(string message, Exception innerException) : 
            base(message, innerException) { }

        public static ADXExtensionsException Wrap(Exception err, string extID)
        {
			// The plug-in ID is appended to the message; with extID "P1" the message ends in
			// "(plug-in ID = P1)."
			return new ADXExtensionsException("An error has occured in the code of the plug-in for Add-in Express (plug-in ID = " 
				+ extID + ").", err);
        }
    }

}
