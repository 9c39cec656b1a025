using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents the result of a signature validation operation.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class SignatureValidationResult
	{
		private SignatureValidationStatus _status;
		private ValidationStatus _certificateStatus;

		/// <summary>
		/// Gets a value indicating the status of the validation.
		/// </summary>
		public SignatureValidationStatus Status { get { return _status; } }
		/// <summary>
		/// Gets a value indicating the status of the certificate validation operation that was performed as part of the
		/// signature validation.
		/// </summary>
		public ValidationStatus CertificateValidationStatus { get { return _certificateStatus; } }
		/// <summary>
		/// Gets a value indicating if the signature is valid.
		/// </summary>
		public bool Valid { get { return _status == 0; } }

		/// <summary>
		/// Problems are flags combined with OR and never cleared, so once Valid is false it stays
		/// false.
		/// </summary>
		internal void AddProblem(SignatureValidationStatus problem)
		{
			_status |= problem;
		}

		internal void AddResult(SignatureValidationResult result)
		{
			_status |= result._status;
			_certificateStatus |= result._certificateStatus;
		}

		internal void SetCertificateValidationResult(ValidationResult result)
		{
			// An invalid certificate also marks the signature as not valid, so Valid covers both
			// the signature and the certificate check.
			_certificateStatus |= result.Status;
			if (!result.Valid)
				_status |= SignatureValidationStatus.CertificateNotValid;
		}

		internal SignatureValidationResult()
		{ }
	}
}
