using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	/// <summary>
	/// The exception that is thrown when the object has encountered an error while working with Transport Layer Security protocol.
	/// </summary>
	[ComVisible(false)]
	[Serializable]
	public class TlsException : NetworkSessionException
	{
		/// <summary>
		/// The alert is kept in the exception's Data dictionary under the key "TlsAlert", so it
		/// travels with the base class's serialized state rather than in a field of this class.
		/// </summary>
		internal Alert Alert
		{
			get { return this.Data["TlsAlert"] as Alert; }
			set
			{
				// A null alert clears the protocol code and message but leaves any earlier
				// "TlsAlert" and "TlsIsFatal" entries in Data, so the getter can still return a
				// previous alert.
				if (value != null)
				{
					Data["TlsAlert"] = value;
					Data["TlsIsFatal"] = value.IsFatal;

					// The protocol code is the alert's numeric description, formatted invariantly
					// so it does not depend on the current culture's digit settings.
					ProtocolCode = ((int)value.Description).ToString(CultureInfo.InvariantCulture);
					ProtocolMessage = ToString((AlertDescription)value.Description);
				}
				else
				{
					ProtocolCode = null;
					ProtocolMessage = null;
				}
			}
		}

		internal bool IsRemote
		{
			// This reads as false when the entry is missing or holds a non-bool, as after
			// deserializing data that lacks it.
			get { return Data["TlsIsRemote"] is bool && (bool)Data["TlsIsRemote"]; }
			set
			{
				Data["TlsIsRemote"] = value;
				// Setting this also overwrites Status, so a SetStatus call must come after any
				// IsRemote assignment or it is lost.
				Status = (value) ? (NetworkSessionExceptionStatus.ProtocolError) : (NetworkSessionExceptionStatus.OperationFailure);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TlsException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		public TlsException(
			SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
		}

		private static string ToString(AlertDescription value)
		{
			switch (value)
			{
				case AlertDescription.CloseNotify: return "CloseNotify";
				case AlertDescription.UnexpectedMessage: return "UnexpectedMessage";
				case AlertDescription.BadRecordMac: return "BadRecordMac";
				case AlertDescription.DecryptionFailed: return "DecryptionFailed";
				case AlertDescription.RecordOverflow: return "RecordOverflow";
				case AlertDescription.DecompressionFailure: return "DecompressionFailure";
				case AlertDescription.HandshakeFailure: return "HandshakeFailure";
				case AlertDescription.NoCertificate: return "NoCertificate";
				case AlertDescription.BadCertificate: return "BadCertificate";
				case AlertDescription.UnsupportedCertificate: return "UnsupportedCertificate";
				case AlertDescription.CertificateRevoked: return "CertificateRevoked";
				case AlertDescription.CertificateExpired: return "CertificateExpired";
				case AlertDescription.CertificateUnknown: return "CertificateUnknown";
				case AlertDescription.IllegalParameter: return "IllegalParameter";
				case AlertDescription.UnknownCa: return "UnknownCa";
				case AlertDescription.AccessDenied: return "AccessDenied";
				case AlertDescription.DecodeError: return "DecodeError";
				case AlertDescription.DecryptError: return "DecryptError";
				case AlertDescription.ExportRestriction: return "ExportRestriction";
				case AlertDescription.ProtocolVersion: return "ProtocolVersion";
				case AlertDescription.InsufficientSecurity: return "InsufficientSecurity";
				case AlertDescription.InternalError: return "InternalError";
				case AlertDescription.UserCanceled: return "UserCanceled";
				case AlertDescription.NoRenegotiation: return "NoRenegotiation";
				// Values that are not listed, including numbers outside the enum, map to
				// "UnknownError" instead of throwing.
				default: return "UnknownError";
			}
		}

		internal static string GetAlertDescription(AlertDescription value, bool remote)
		{
			string text = ToString(value);
			// The message always says "Fatal", even when the exception is built with a non-fatal
			// alert level.
			return (remote) ? (String.Format("Fatal error '{0}' has been reported by the remote connection end.", text)) : (String.Format("Fatal error '{0}' has been encountered on the local connection end.", text));
		}

		private static string GetAlertDescription(AlertDescription value)
		{
			return GetAlertDescription(value, false);
		}

		internal TlsException(AlertLevel level, AlertDescription description) :
			this(level, description, GetAlertDescription(description), null)
		{
		}

		internal TlsException(AlertDescription description, Exception inner) :
			this(AlertLevel.Fatal, description, GetAlertDescription(description), inner)
		{
		}

		internal TlsException(AlertDescription description) :
			this(AlertLevel.Fatal, description, GetAlertDescription(description), null)
		{
		}

		internal TlsException(AlertDescription description, string message) :
			this(AlertLevel.Fatal, description, message, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TlsException" /> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public TlsException(string message) :
			this(message, null)
		{
		}

		internal TlsException(bool isRemote, string message) : this(message, null)
		{
			IsRemote = isRemote;
		}

		/// <summary>
		/// Every alert-based constructor ends here and marks the failure as local, giving it the
		/// OperationFailure status.
		/// </summary>
		internal TlsException(AlertLevel level, AlertDescription description, string message, Exception inner) :
			base(message, inner)
		{
			Alert = new Alert(level, description);
			IsRemote = false;
		}

		internal void SetStatus(NetworkSessionExceptionStatus status)
		{
			Status = status;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TlsException" /> class with a specified error message
		/// and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="inner">The exception that is the cause of the current exception.</param>
		public TlsException(string message, Exception inner) :
			base(message, inner)
		{
			// Wrapping another TlsException copies its alert, its remote flag and any "TlsData"
			// entry, so these survive re-throwing with a new message.
			var tlsInner = inner as TlsException;

			if (tlsInner != null)
			{
				Alert = tlsInner.Alert;
				IsRemote = tlsInner.IsRemote;

				object innerData = tlsInner.Data["TlsData"];

				if (innerData != null)
					Data["TlsData"] = innerData;
			}
			else
			{
				// Without a TLS inner exception there is no alert, and the status defaults to
				// OperationFailure.
				Alert = null;
				IsRemote = false;
			}
		}
	}
}
