using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// Includes all necessary data required for proper BCryptAesGcmTransform initialization.
	/// </summary>
	class BCryptAesGcmTransformParams
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BCryptAesGcmTransformParams"/> class.
		/// </summary>
		/// <param name="bCryptTransformParams">Basic params necessary for BCryptAesGcmTransform initialization.</param>
		/// <param name="authTag">The authentication tag.</param>
		/// <param name="preferredAuthTagSize">Authentication tag size in bytes</param>
		/// <param name="associatedData">The additional authenticated data.</param>
		public BCryptAesGcmTransformParams(BCryptTransformParams bCryptTransformParams, byte[] authTag,
			int preferredAuthTagSize, byte[] associatedData)
		{
			if (bCryptTransformParams == null)
				throw new ArgumentNullException(nameof(bCryptTransformParams));

			BCryptTransformParams = bCryptTransformParams;
			PreferredAuthTagSize = preferredAuthTagSize;
			// Both arrays are cloned so later caller changes do not reach the transform; null
			// associated data becomes an empty array.
			AuthTag = authTag == null ? null : ByteArrayHelper.Clone(authTag);
			AssociatedData = associatedData != null ? ByteArrayHelper.Clone(associatedData) : new byte[0];
		}

		/// <summary>
		/// Gets the basic params necessary for BCryptAesGcmTransform initialization.
		/// </summary>
		/// <value>The <see cref="BCryptTransformParams"/>.</value>
		public BCryptTransformParams BCryptTransformParams { get; private set; }

		/// <summary>
		/// Gets the SAuthentication tag size in bytes.
		/// </summary>
		/// <value>The SAuthentication tag size in bytes.</value>
		public int PreferredAuthTagSize { get; private set; }

		/// <summary>
		/// Gets the authentication tag.
		/// </summary>
		/// <value>The authentication tag.</value>
		public byte[] AuthTag { get; private set; }

		/// <summary>
		/// Gets the additional authenticated data.
		/// </summary>
		/// <value>The additional authenticated data.</value>
		public byte[] AssociatedData { get; private set; }

		/// <summary>
		/// Performs an implicit conversion from <see cref="BCryptAesGcmTransformParams"/> to <see cref="BCryptTransformParams"/>.
		/// </summary>
		public static implicit operator BCryptTransformParams(BCryptAesGcmTransformParams aesGcm)
		{
			// Throws NullReferenceException when the argument is null.
			return aesGcm.BCryptTransformParams;
		}
	}
}
