/*
 * Provides two groups of static helpers. One creates a self-signed RSA certificate and saves it to
 * a .cer file through a save dialog. The other makes late-bound calls on COM objects by member
 * name through reflection.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.Security.Certificates;

internal static class CertificateHelper
{
	public static Certificate CreateNewSelfSignedCertificate(string subject, int expiresInDays)
	{
		#region CertificateInfo

		CertificateInfo certificateInfo = new CertificateInfo();
		// Backdating by a day makes the certificate valid at once, including for checks against a
		// clock that runs slightly behind.
		certificateInfo.EffectiveDate = DateTime.Now.AddDays(-1);
		certificateInfo.ExpirationDate = DateTime.Now.AddDays(expiresInDays);
		certificateInfo.Subject = new DistinguishedName("CN=" + subject);
		certificateInfo.Usage = KeyUses.KeyEncipherment | KeyUses.DataEncipherment;
		// The serial number is the 16 bytes of a new random GUID, so each call gives a fresh
		// serial.
		certificateInfo.SetSerialNumber(Guid.NewGuid().ToByteArray());
		certificateInfo.SignatureHashAlgorithm = HashingAlgorithmId.SHA256;

		#endregion

		#region Low-level creation of certificate known as "self-signed"

		// private and public key
		PrivateKeyInfo privateKeyInfo;
		using (var rsa = new AsymmetricKeyAlgorithm())
		{
			// A 4096-bit RSA key is generated on each call, which can take noticeable time.
			rsa.GenerateKey(AsymmetricKeyAlgorithmId.RSA, 4096);
			privateKeyInfo = rsa.GetPrivateKey();
		}

		// sign the certificate with its own key
		Certificate generatedCert = CertificateIssuer.Issue(certificateInfo, privateKeyInfo);
		// The private key is linked to the returned object; the DER file written by ExportAsCer
		// holds only the certificate itself.
		generatedCert.Associate(privateKeyInfo);

		#endregion

		return generatedCert;
	}

	public static void ExportAsCer(IWin32Window owner, Certificate certificate)
	{
		var dialog = new SaveFileDialog();
		dialog.DefaultExt = "cer";
		dialog.Filter = "Microsoft Certificate File (*.cer)|*.cer";
		dialog.OverwritePrompt = true;

		// If the user cancels, nothing is written.
		if (dialog.ShowDialog(owner) == DialogResult.OK)
		{
			certificate.Save(dialog.FileName, CertificateFormat.Der);
		}
	}
}

internal static class ComInvokeExtensions
{
	public static object ComInvoke(this object obj, string methodName, params object[] args)
	{
		return obj.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod, null, obj, args);
	}

	public static object ComInvokeWithByRefArgs(this object obj, string methodName, int[] byRefArgs, params object[] args)
	{
		// Each index in byRefArgs marks that position of args as by-reference, so COM can write
		// results back into args. For example, index 1 with three args marks the second one, which
		// is read from args[1] after the call.
		ParameterModifier pmWithRef = new ParameterModifier(args.Length);
		for (int i = 0; i < byRefArgs.Length; i++)
		{
			pmWithRef[byRefArgs[i]] = true;
		}
		return obj.GetType().InvokeMember(methodName, BindingFlags.InvokeMethod, null, obj, args, new[] { pmWithRef }, null, null);
	}

	public static object ComGet(this object obj, string propertyName)
	{
		return obj.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, obj, null);
	}

	public static object ComSet(this object obj, string propertyName, object value)
	{
		return obj.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, obj, new[] { value });
	}

	public static IEnumerable ComEnum(this object obj)
	{
		return (IEnumerable)obj;
	}
}
