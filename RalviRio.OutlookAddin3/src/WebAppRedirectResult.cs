/*
 * Carries whether a web app redirect succeeded, plus its URL, and reads and writes it as binary.
 * Deserialize reads the signature, flag and URL in the same order Serialize writes them, so both
 * must change together.
 */
using System.IO;

internal sealed class WebAppRedirectResult
{
	private const string Signature = "ASOR1";

	public bool Success { get; set; }

	public string WebAppRedirectUrl { get; set; }

	public static WebAppRedirectResult Successful(string webAppRedirectUrl)
	{
		return new WebAppRedirectResult() { Success = true, WebAppRedirectUrl = webAppRedirectUrl};
	}

	/// <summary>
	/// A failed result still carries the given URL.
	/// </summary>
	public static WebAppRedirectResult Failed(string webAppRedirectUrl)
	{
		return new WebAppRedirectResult() { Success = false, WebAppRedirectUrl = webAppRedirectUrl };
	}

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, Signature);
		writer.Write(this.Success);
		BinaryWriteHelper.MSWriteSafeShortString(writer, this.WebAppRedirectUrl);
	}

	public static WebAppRedirectResult Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, Signature);
		return new WebAppRedirectResult()
		{
			Success = reader.ReadBoolean(),
			WebAppRedirectUrl = BinaryReadHelper.MSReadSafeShortString(reader)
		};
	}
}
