using System;
using System.Windows.Forms;

namespace ObroVik.MSO
{
	/// <summary>Shows the framework's error message for an exception no handler took care of.</summary>
	internal static class ADXExceptionManager
	{
		internal enum UserErrorDefaultButton { Default, Button1, Button2, Button3 }

		/// <summary>Shows the message, the details and the exception's message; returns the button pressed.</summary>
		internal static DialogResult ShowDialog(string message, string details, Exception e, MessageBoxButtons buttons, MessageBoxIcon icon, UserErrorDefaultButton defaultButton)
		{
			string text = message;
			if (!string.IsNullOrEmpty(details))
				text += Environment.NewLine + Environment.NewLine + details;
			if (e != null)
				text += Environment.NewLine + Environment.NewLine + e.GetType().FullName + ": " + e.Message;
			MessageBoxDefaultButton button = defaultButton == UserErrorDefaultButton.Button2 ? MessageBoxDefaultButton.Button2
				: defaultButton == UserErrorDefaultButton.Button3 ? MessageBoxDefaultButton.Button3 : MessageBoxDefaultButton.Button1;
			return MessageBox.Show(text, "Add-in error", buttons, icon, button);
		}
	}

	/// <summary>Turns an image into an OLE picture for the host.</summary>
	internal class PictureConverter : AxHost
	{
		private PictureConverter() : base(string.Empty) { }

		/// <summary>The OLE picture of the image; null where the runtime has no OLE pictures (Mono), so the host shows no image.</summary>
		internal static IPictureDisp ImageToPictureDisp(System.Drawing.Image image)
		{
			try
			{
				return (IPictureDisp)GetIPictureDispFromPicture(image);
			}
			catch (NotImplementedException)
			{
				return null;
			}
		}
	}
}
