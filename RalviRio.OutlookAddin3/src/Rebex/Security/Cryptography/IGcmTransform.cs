/*
 * GCM cipher contracts. The shared transform takes an IV and additional authenticated data. The
 * encryptor copies out the authentication tag, and the decryptor is given the tag. The provider
 * creates either one from a key and GCM parameters.
 */
using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	internal interface IGcmTransform : ICryptoTransform, IDisposable
	{
		void SetIV(byte[] rgbIV);
		void SetAuthData(byte[] data);
		int TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
	}

	internal interface IGcmEncryptor : IGcmTransform, ICryptoTransform, IDisposable
	{
		int CopyAuthTagTo(byte[] buffer, int offset);
	}

	internal interface IGcmDecryptor : IGcmTransform, ICryptoTransform, IDisposable
	{
		void SetAuthTag(byte[] buffer, int offset, int count);
	}

	internal interface IGcmTransformProvider
	{
		IGcmEncryptor CreateEncryptor(byte[] rgbKey, GcmTransformParameters parameters);
		IGcmDecryptor CreateDecryptor(byte[] rgbKey, GcmTransformParameters parameters);
	}
}
