using System;
using System.ComponentModel;

namespace Rebex.Security.Certificates
{
	/// <summary>
	/// Represents the result of certificate validation performed by the <see cref="CertificateChain"/> class.
	/// </summary>
	[Serializable, System.Runtime.InteropServices.ComVisible(false)]
	public class ValidationResult
	{
		long _status;
		bool _valid;
		int _errorCode;

		/// <summary>
		/// Gets certificate validation status.
		/// </summary>
		public ValidationStatus Status
		{
			// Status is held as a long and cast to the enum, so a value built from several ORed
			// flags may match no single named member.
			get { return (ValidationStatus)_status; }
		}

		/// <summary>
		/// Gets value determining overall validation result.
		/// </summary>
		public bool Valid
		{
			get { return _valid; }
		}

		/// <summary>
		/// This member is obsolete, because the format of this property has changed.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		[Obsolete("ErrorCode property has been deprecated and will be removed. Use NativeErrorCode instead.", true)]
		public int ErrorCode
		{
			// Always returns 0. The Obsolete attribute is set to error, so any code that uses this
			// property fails to compile.
			get { return 0; }
		}

		/// <summary>
		/// Gets native error code indicating certificate validation error(s).
		/// Returns 0 if there is no native error.
		/// </summary>
		public int NativeErrorCode
		{
			get { return _errorCode; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValidationResult"/> class.
		/// </summary>
		/// <param name="valid">Overall validation result (valid/invalid).</param>
		/// <param name="status">Certificate validation status.</param>
		/// <param name="errorCode">Native error code (if any). Returns 0 if there is no native error.</param>
		internal ValidationResult(bool valid, long status, int errorCode)
		{
			_valid = valid;
			_status = status;
			_errorCode = errorCode;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValidationResult"/> class.
		/// </summary>
		/// <param name="status">Certificate validation status.</param>
		public ValidationResult(ValidationStatus status)
			: this(status == ValidationStatus.Success, (long)status, 0)
		{ }

		/// <summary>
		/// Merges a further validation step. The result stays valid only while every step is valid,
		/// and status flags are ORed in, so a flag once set is never cleared.
		/// </summary>
		internal void Update(bool valid, long status)
		{
			_valid &= valid;
			_status |= status;
		}
	}
}
