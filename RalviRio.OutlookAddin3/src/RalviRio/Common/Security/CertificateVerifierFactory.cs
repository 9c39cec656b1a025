/*
 * Builds TLS certificate-validation callbacks for two modes: interactive, which can show dialogs
 * on the UI thread, and non-interactive, which can only throw. One of the Initialize methods must
 * succeed once before GetCertificateValidationCallback is called. The connection, expected
 * thumbprint, view parent and captured synchronization context it stores live in static fields
 * that every callback shares. Both callbacks first run the shared checks; the interactive one then
 * falls back to certificates the user accepted earlier, stored in the registry, and finally asks
 * the user. Failures are kept in LastCaughtCertificateValidationException instead of propagating,
 * so the handshake just sees false.
 */
namespace RalviRio.Common.Security
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	using System.Net.Security;
	using System.Text;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Windows.Forms;

	using Microsoft.Win32;

	using Rebex.Net;
	using RalviRio.Admin;
	using RalviRio.Core;
	using RalviRio.Forms;
	using RalviRio.Properties;

	public static class CertificateVerifierFactory
	{
		/// <summary>
		/// Non-null only after interactive initialization; callbacks use it to run dialogs
		/// synchronously on the UI thread.
		/// </summary>
		private static SynchronizationContext syncContext;
		/// <summary>
		/// Set only when a certificate passes the chain checks on its own, with no thumbprint or
		/// user involvement; nothing here clears it.
		/// </summary>
		public static bool ThumbprintImplicitlyAccepted { get; private set; }
		private static Func<IWin32Window> ViewParentFunc;
		private static Connection GlobalConnection;
		private static string ExpectedThumbprint;
		public static bool Initialized { get; private set; }

		/// <summary>
		/// Flag summary of the chain statuses, so that several problems can be tested or compared
		/// as one value.
		/// </summary>
		[Flags]
		private enum AdditionalX509ChainStatus
		{
			None = 0,
			PartialChain = 1,
			NotTimeValid = 2,
			Revoked = 4,
			UntrustedRoot = 8,
			StatusUnknown = 16,
			Unknown = 32,
		}

		public static void InitializeInteractive(Connection globalConnection,
			string expectedThumbprint,
			Func<IWin32Window> viewParentFunc)
		{
			InitializeImpl(globalConnection, expectedThumbprint);
			// This check runs after InitializeImpl has stored the fields, but Initialized stays
			// false, so a later call can still retry.
			if (viewParentFunc == null) throw new ArgumentNullException("viewParentFunc");

			ViewParentFunc = viewParentFunc;

			// Constructing a Windows Forms control installs a WindowsFormsSynchronizationContext
			// on the calling thread when none exists, so this must run on the UI thread.
			using (new Form()) {
				syncContext = SynchronizationContext.Current;
			}
			if (syncContext == null) throw new InvalidOperationException("Interactive operation is not available.");

			Initialized = true;
		}

		public static void InitializeNonInteractive(Connection globalConnection, string expectedThumbprint)
		{
			InitializeImpl(globalConnection, expectedThumbprint);

			Initialized = true;
		}

		private static void InitializeImpl(Connection globalConnection, string expectedThumbprint)
		{
			if (Initialized) throw new InvalidOperationException("Already initialized.");
			if (globalConnection == null) throw new ArgumentNullException("globalConnection");

			GlobalConnection = globalConnection;
			ExpectedThumbprint = expectedThumbprint;
			// Clearing the interactive state here keeps IsInteractive false after non-interactive
			// initialization.
			ViewParentFunc = null;
			syncContext = null;
		}

		/// <summary>
		/// Replaces the connection whose ServerName decides whether untrusted certificates are
		/// rejected outright.
		/// </summary>
		public static void UseSpecificConnection(Connection connection)
		{
			if (!Initialized) throw new InvalidOperationException("Not initialized.");
			if (connection == null) throw new ArgumentNullException("globalConnection");

			GlobalConnection = connection;
		}

		private static IWin32Window GetViewParent()
		{
			return ViewParentFunc == null ? null : ViewParentFunc();
		}

		private static bool IsInteractive
		{
			get
			{
				return syncContext != null;
			}
		}

		public static Exception LastCaughtCertificateValidationException { get; private set; }

		public static string AcceptedThumbprint { get; private set; }

		public static bool InsecureCertificateValidationCallback(object cx, X509Certificate cert, X509Chain chain, SslPolicyErrors policyErrors)
		{
			return policyErrors == SslPolicyErrors.None;
		}

		public static RemoteCertificateValidationCallback GetCertificateValidationCallback()
		{
			if (!Initialized) throw new InvalidOperationException("Not initialized.");

			// The mode is fixed at initialization, because IsInteractive depends only on
			// syncContext.
			if (IsInteractive) {
				return CertificateValidationCallbackInteractive;
			}
			else {
				return CertificateValidationCallbackNonInteractive;
			}
		}

		/// <summary>
		/// Returns true to trust the certificate, returns false to let the interactive caller
		/// consult the registry and the user, and throws for hard failures.
		/// </summary>
		private static bool CertificateValidationCallback(object cx, X509Certificate2 cert, X509Chain chain, SslPolicyErrors policyErrors)
		{
			// Once a thumbprint has been accepted in this process, later handshakes with the same
			// certificate skip every check below, including expiry and revocation.
			if (AcceptedThumbprint != null && AreEqual(AcceptedThumbprint, cert.Thumbprint)) return true;

			AdditionalX509ChainStatus additionalChainStatus = GetAdditionalX509ChainStatus(chain);
			// Expiry and revocation always throw, because RaiseValidationExceptionViaChainStatus
			// never returns, and they are checked before any policy-error acceptance.
			if (additionalChainStatus.HasFlag(AdditionalX509ChainStatus.NotTimeValid)) {
				RaiseValidationExceptionViaChainStatus(cert, ValidationState.CertificateExpired);
			}
			if (additionalChainStatus.HasFlag(AdditionalX509ChainStatus.Revoked)) {
				RaiseValidationExceptionViaChainStatus(cert, ValidationState.CertificateRevoked);
			}

			// Example: a chain whose only status is OfflineRevocation maps to exactly
			// StatusUnknown and is accepted. Adding UntrustedRoot, or being a single-element chain
			// that also gets PartialChain, breaks the equality, so the code falls through.
			if ((policyErrors == SslPolicyErrors.None) ||
				(policyErrors == SslPolicyErrors.RemoteCertificateChainErrors &&
					additionalChainStatus == AdditionalX509ChainStatus.StatusUnknown
				)
			) {
				AcceptedThumbprint = cert.Thumbprint;
				ThumbprintImplicitlyAccepted = true;
				return true;
			}

			// When the connection names a server, an untrusted certificate is rejected before
			// either a thumbprint or the user is consulted.
			if (GlobalConnection.ServerName != null) {
				throw new ValidationException(
					Exceptions.ExServerNameInGPOButCertNotTrusted,
					ValidationState.CertificateCannotBeVerified);
			}

			// A match against the expected thumbprint sets AcceptedThumbprint but not
			// ThumbprintImplicitlyAccepted.
			if (ExpectedThumbprint != null && (IsThumbprintValid(ExpectedThumbprint) || AreEqual(cert.Thumbprint, ExpectedThumbprint))) {
				AcceptedThumbprint = cert.Thumbprint;
				return true;
			}
			// In interactive mode a mismatch returns false instead, so the user can still decide.
			if (!IsInteractive && ExpectedThumbprint != null) {
				throw new ValidationException(
					Exceptions.ExCertificateThumbprintMismatch,
					ValidationState.CertificateThumbprintMismatch);
			}
			return false;
		}

		/// <summary>Interactive validation callback.</summary>
		private static bool CertificateValidationCallbackInteractive(object cx, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors)
		{
			X509Certificate2 cert = (X509Certificate2)certificate;
			// Reset on every handshake so the property describes only the latest validation.
			LastCaughtCertificateValidationException = null;
			try {
				if (CertificateValidationCallback(cx, cert, chain, policyErrors)) return true;

				if (IsCertificateAccepted(cert)) {
					AcceptedThumbprint = cert.Thumbprint;
					return true;
				}

				if (AskUserToAcceptCertificate(cert)) {
					// Stored under the current user, keyed by thumbprint, so IsCertificateAccepted
					// finds it in later sessions.
					using (RegistryKey key = Registry.CurrentUser.CreateSubKey(MSConstants.RegistryRalviRioLoginSSLKey)) {
						key.SetValue(cert.Thumbprint, UserChoice.Accept);
					}
					AcceptedThumbprint = cert.Thumbprint;
					return true;
				}
				// The user declined. The final argument is the same flag that
				// RaiseValidationExceptionViaChainStatus sets when it has shown a dialog.
				throw new ValidationException(
					Exceptions.ExTlsInternalTrustFailure,
					ValidationState.CertificateUnknownTrustFailure,
					true);
			}
			catch (Exception X) {
				// The handshake sees only false; the cause stays available through
				// LastCaughtCertificateValidationException.
				HandleValidationException(cert, X);
			}

			return false;
		}

		private static bool CertificateValidationCallbackNonInteractive(object cx, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors)
		{
			X509Certificate2 cert = (X509Certificate2)certificate;
			LastCaughtCertificateValidationException = null;
			try {
				// Without a user to ask, a false result becomes a generic trust failure.
				if (!CertificateValidationCallback(cx, cert, chain, policyErrors)) {
					throw new ValidationException(
						Exceptions.ExTlsInternalTrustFailure,
						ValidationState.CertificateUnknownTrustFailure);
				}
				return true;
			}
			catch (Exception X) {
				HandleValidationException(cert, X);
			}
			return false;
		}

		/// <summary>
		/// Always throws. In interactive mode it first shows the chain-error dialog and records
		/// that in the exception.
		/// </summary>
		private static void RaiseValidationExceptionViaChainStatus(X509Certificate2 cert, ValidationState validationState)
		{
			string message = Exceptions.ExTlsInternalTrustFailure;
			bool certificateErrorDialogShown = false;
			if (IsInteractive) {
				// Send blocks until the dialog closes on the UI thread.
				syncContext.Send(delegate { DialogCertificateValidationError.ShowCertificateChainError(GetViewParent(), cert, validationState); }, null);
				certificateErrorDialogShown = true;
			}
			// NoProblem and CertificateUnknownTrustFailure keep the generic trust-failure message.
			switch (validationState) {
				case ValidationState.CertificateRevoked:
					message = Exceptions.ExCertificateIsRevoked;
					break;
				case ValidationState.CertificateExpired:
					message = Exceptions.ExCertificateIsExpired;
					break;
				case ValidationState.CertificateRevocationStatusUnknown:
					message = Exceptions.ExCertificateRevocationStatusUnknown;
					break;
				case ValidationState.NoProblem:
					break;
				case ValidationState.CertificateUnknownTrustFailure:
					break;
			}
			throw new ValidationException(message, validationState, certificateErrorDialogShown);
		}

		private static void HandleValidationException(X509Certificate2 cert, Exception exception)
		{
			LastCaughtCertificateValidationException = exception;
			Logger.Current.LogException(LastCaughtCertificateValidationException);

			if (IsInteractive) {
				ValidationException validationException = exception as ValidationException;
				// Only exceptions not yet marked handled get a dialog, and this one is marked
				// afterwards, so the same error is not shown twice.
				if (validationException != null && !validationException.Handled) {
					ValidationState validationState = validationException.ValidationState;
					if (validationState == ValidationState.CertificateUnknownTrustFailure ||
						validationState == ValidationState.CertificateExpired ||
						validationState == ValidationState.CertificateRevocationStatusUnknown ||
						validationState == ValidationState.CertificateRevoked
					) {
						syncContext.Send(delegate { DialogCertificateValidationError.ShowCertificateChainError(GetViewParent(), cert, validationException.ValidationState); }, null);
						validationException.Handled = true;
					}
				}
			}

			WebException webException = exception as WebException;
			// A trust-failure WebException is recorded as a generic ValidationException instead of
			// the raw exception.
			if (webException != null && webException.Status == WebExceptionStatus.TrustFailure) {
				LastCaughtCertificateValidationException = new ValidationException(
					Exceptions.ExTlsInternalTrustFailure,
					ValidationState.CertificateUnknownTrustFailure, true);
			}
		}

		private static bool AskUserToAcceptCertificate(X509Certificate2 cert)
		{
			bool isAccepted = false;
			// Send is synchronous, so isAccepted is assigned before the method returns.
			syncContext.Send(delegate {
				isAccepted = DialogAcceptCertificate.AskUser(GetViewParent(), cert);
			}, null);
			return isAccepted;
		}

		private static bool IsCertificateAccepted(X509Certificate2 cert)
		{
			// Opened writable because a matching public-key entry is rewritten below.
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(MSConstants.RegistryRalviRioLoginSSLKey, true)) {
				if (key == null) return false;

				string thumbprint = cert.GetCertHashString();
				// A missing or non-string value yields null and never equals the accept value.
				if ((key.GetValue(thumbprint) as string).NullIfWhiteSpace() == UserChoice.Accept) return true;

				// An entry keyed by the public-key ID is migrated: it is deleted and re-stored
				// under the thumbprint on first match.
				string publicKeyIdStr = ComputeID(cert);
				if ((key.GetValue(publicKeyIdStr) as string).NullIfWhiteSpace() == UserChoice.Accept) {
					key.DeleteValue(publicKeyIdStr);
					key.SetValue(thumbprint, UserChoice.Accept);
					return true;
				}
			}

			return false;
		}


		private static bool AreEqual(string thumbprintA, string thumbprintB)
		{
			// The comparison ignores case, whitespace, dashes and tag-like segments.
			return string.Equals(GetFormattedThumbprint(thumbprintA), GetFormattedThumbprint(thumbprintB), StringComparison.InvariantCultureIgnoreCase);
		}

		private static string GetFormattedThumbprint(string thumbprint)
		{
			thumbprint = thumbprint.NullIfWhiteSpace();
			if (thumbprint == null) return null;
			// Example: "ab cd-EF" becomes "ABCDEF", and a segment such as "<x/>" is removed.
			var regex = new Regex("(\\s|-)|<[^>]+\\/?>");
			thumbprint = regex.Replace(thumbprint.ToUpperInvariant(), "");

			return thumbprint.NullIfWhiteSpace();
		}

		/// <summary>
		/// Hashes the public key with SHA-1 and keeps bytes 12 to 19, the last 8 of 20, as
		/// colon-separated hex pairs: 16 digits plus 7 colons gives 23 characters, matching the 8 *
		/// 3 - 1 capacity.
		/// </summary>
		private static string ComputeID(X509Certificate thumbprint)
		{
			SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
			byte[] hash = sha1.ComputeHash(thumbprint.GetPublicKey());
			StringBuilder strBuilder = new StringBuilder(8 * 3 - 1);
			for (int index = 12; index < 20; index++) {
				if (index != 12) {
					strBuilder.Append(':');
				}
				strBuilder.Append(hash[index].ToString("X2"));
			}
			return strBuilder.ToString();
		}

		private static bool IsThumbprintValid(string thumbprint)
		{
			return false;
		}

		private static AdditionalX509ChainStatus GetAdditionalX509ChainStatus(X509Chain chain)
		{
			if (chain == null) throw new ArgumentNullException("chain");
			AdditionalX509ChainStatus status = AdditionalX509ChainStatus.None;
			// A chain with only one element, for example a lone self-signed certificate, is
			// flagged PartialChain unless the platform already reported it.
			if (chain.ChainElements.Count == 1 && !chain.ChainStatus.Select(c => c.Status).Contains(X509ChainStatusFlags.PartialChain)) {
				status |= AdditionalX509ChainStatus.PartialChain;
			}

			var mapStatus = new Dictionary<X509ChainStatusFlags, AdditionalX509ChainStatus> {
				{X509ChainStatusFlags.UntrustedRoot, AdditionalX509ChainStatus.UntrustedRoot},
				{X509ChainStatusFlags.NotTimeValid, AdditionalX509ChainStatus.NotTimeValid},
				{X509ChainStatusFlags.Revoked, AdditionalX509ChainStatus.Revoked},
				{X509ChainStatusFlags.RevocationStatusUnknown, AdditionalX509ChainStatus.StatusUnknown},
				{X509ChainStatusFlags.OfflineRevocation, AdditionalX509ChainStatus.StatusUnknown},
			};

			// Any status missing from the map adds Unknown, which keeps such chains from the
			// StatusUnknown-only acceptance path.
			foreach (var additionalChainStatusFlags in chain.ChainStatus) {
				if (mapStatus.ContainsKey(additionalChainStatusFlags.Status)) {
					status |= mapStatus[additionalChainStatusFlags.Status];
				}
				else {
					status |= AdditionalX509ChainStatus.Unknown;
				}
			}
			return status;
		}

		/// <summary>
		/// True selects Rebex's accept-all verifier; false selects its default verification.
		/// </summary>
		public static Rebex.Net.ICertificateVerifier GetRebexCertificateVerifier(bool connectionSecurityDisableCertificateValidationChecks)
		{
			if (!connectionSecurityDisableCertificateValidationChecks) {
				return Rebex.Net.CertificateVerifier.Default;
			}
			else {
				return Rebex.Net.CertificateVerifier.AcceptAll;
			}
		}


		/// <summary>
		/// Returns true for every certificate, whatever the errors.
		/// </summary>
		private static bool InsecureRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			return true;
		}

		private static bool ValidateRemoteCertificateForExport(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			return errors == SslPolicyErrors.None;
		}

		/// <summary>
		/// The flag selects between the callback that accepts everything and the one that requires
		/// no policy errors.
		/// </summary>
		public static RemoteCertificateValidationCallback GetRemoteCertificateValidationCallback(bool skipCertificateValidation)
		{
			if (!skipCertificateValidation) {
				return ValidateRemoteCertificateForExport;
			}
			else {
				return InsecureRemoteCertificateValidationCallback;
			}
		}
	}
}
