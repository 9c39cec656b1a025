/*
 * Decides whether a server's TLS certificate is trusted and hands out matching callbacks: the
 * interactive or non-interactive RemoteCertificateValidationCallback, plain accept-all or
 * errors-only callbacks, and Rebex verifiers. One of the Initialize methods must run exactly once
 * before GetRemoteCertificateValidationCallback or ChangeGroupPolicies. Both interactive and
 * non-interactive callbacks run SharedRemoteCertificateValidationCallback first, which applies
 * policy, expiry, revocation and the configured thumbprint. The interactive callback then checks
 * thumbprints the user accepted earlier and stored in the registry, and otherwise asks the user,
 * showing dialogs on the UI thread through the captured SynchronizationContext. The static state
 * (accepted thumbprint, last exception, policies) is shared by all callbacks for the life of the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;

using Rebex.Net;

using RalviRio.Common;
using RalviRio.Core;

/// <summary>
/// Creates and returns CertificateVerifier to be used with rebex or
/// additional RC verifiers to be used with other API's that accept TLS
/// certificate callbacks like, for example, <see cref="System.Net.HttpWebRequest" />.
/// </summary>
internal static class CertificateVerifierFactory
{
	#region CertificateVerifierFactory methods

	/// <summary>
	/// Initializes the <see cref="CertificateVerifierFactory" /> class
	/// to provide interactive certificate verification behaviour using
	/// dialogs to prompt the user.
	/// </summary>
	/// <param name="groupPolicies">Group policies.</param>
	/// <param name="additionalAcceptedThumbPrint">Additional accepted thumb print.</param>
	/// <param name="getParentWindowCallback">
	/// Callback method provider that can be called at any time during interactive certificate
	/// validation to get a parent window suitable for parenting UI dialogs.
	/// </param>
	public static void InitializeInteractive(IServerInfo groupPolicies, string additionalAcceptedThumbPrint, Func<IWin32Window> getParentWindowCallback)
	{
		// Runs before the callback check, so a second initialization or null policies fail first;
		// it also clears any previous callback and context.
		InitializeInternal(groupPolicies, additionalAcceptedThumbPrint);

		if (getParentWindowCallback == null)
		{
			throw new ArgumentNullException("getParentWindowCallback");
		}

		CertificateVerifierFactory.getParentWindowCallback = getParentWindowCallback;

		// Creating a WinForms Form installs a WindowsFormsSynchronizationContext on the calling
		// thread if none is set, so this method must be called on the UI thread whose context
		// later shows the dialogs.
		using (new Form()) // create dummy form to force MWF setting of SynchronizationContext
		{
			synchronizationContext = SynchronizationContext.Current;
		}

		// Without a context IsInteractive would be false and the interactive callback could not
		// marshal dialogs, so initialization is refused.
		if (synchronizationContext == null)
		{
			throw new InvalidOperationException("synchronizationContext is null.");
		}

		// Only from here on do GetRemoteCertificateValidationCallback and ChangeGroupPolicies
		// accept calls, and any further Initialize call throws.
		Initialized = true;
	}

	/// <summary>
	/// Initializes the <see cref="CertificateVerifierFactory" /> class
	/// to provide non-interactive certificate verification behaviour.
	/// </summary>
	/// <param name="groupPolicies">Group policies.</param>
	/// <param name="additionalAcceptedThumbPrint">Additional accepted thumb print.</param>
	public static void InitializeNonInteractive(IServerInfo groupPolicies, string additionalAcceptedThumbPrint)
	{
		InitializeInternal(groupPolicies, additionalAcceptedThumbPrint);

		Initialized = true;
	}

	/// <summary>
	/// Shared by both modes; clearing the context here is what leaves IsInteractive false after
	/// non-interactive initialization. A null additionalAcceptedThumbPrint turns off the thumbprint
	/// branch of the shared check.
	/// </summary>
	private static void InitializeInternal(IServerInfo groupPolicies, string additionalAcceptedThumbPrint)
	{
		if (Initialized)
		{
			throw new InvalidOperationException("Initialization of CertificateVerifierFactory is only allowed once.");
		}

		if (groupPolicies == null)
		{
			throw new ArgumentNullException("groupPolicies");
		}

		CertificateVerifierFactory.groupPolicies = groupPolicies;
		CertificateVerifierFactory.additionalAcceptedThumbPrint = additionalAcceptedThumbPrint;
		getParentWindowCallback = null;
		synchronizationContext = null;
	}

	/// <summary>
	/// Change the group policies after initialization.
	/// </summary>
	/// <param name="groupPolicies">Group policies.</param>
	public static void ChangeGroupPolicies(IServerInfo groupPolicies)
	{
		if (!Initialized)
		{
			throw new InvalidOperationException("CertificateVerifierFactory not initialized.");
		}
		if (groupPolicies == null)
		{
			throw new ArgumentNullException("groupPolicies");
		}
		// Every validation reads this field, so the new policies apply from the next handshake on.
		CertificateVerifierFactory.groupPolicies = groupPolicies;
	}

	static IWin32Window GetParentWindow()
	{
		// Yields null in non-interactive mode, where no callback is stored.
		return getParentWindowCallback?.Invoke();
	}

	private static bool IsInteractive
	{
		get
		{
			// Interactive mode depends only on the captured context, which only
			// InitializeInteractive sets.
			return synchronizationContext != null;
		}
	}

	#endregion

	#region CertificateVerifierFactory properties

	/// <summary>
	/// Returns true if the specified certificate is implicitly accepted without any further
	/// checks (thus self signed certificates are implicitly accepted for certificate checks
	/// that involve Rebex internals)
	/// </summary>
	public static bool ThumbprintImplicitlyAccepted { get; private set; }

	/// <summary>
	/// Gets a value indicating whether this <see cref="CertificateVerifierFactory"/> is initialized.
	/// </summary>
	/// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
	public static bool Initialized { get; private set; }

	#endregion

	#region CertificateVerifierFactory members

	private static SynchronizationContext synchronizationContext;

	private static Func<IWin32Window> getParentWindowCallback;

	private static IServerInfo groupPolicies;

	private static string additionalAcceptedThumbPrint;

	/// <summary>
	/// Gets the last caught cert validation exception (for debugging purposes only). This
	/// value is expected to be wrapped inside e.g. a Rebex network exception if a
	/// Rebex API ist used and intermediately during handling TLS certificate callbacks.
	/// </summary>
	public static Exception LastCaughtCertificateValidationException { get; private set; }

	/// <summary>
	/// Gets the accepted thumbprint (for debugging purposes only). This
	/// can, in most cases, be used to compare this thumbprint to thumbprints
	/// of internal TLS exceptions.
	/// </summary>
	public static string AcceptedThumbprint { get; private set; }

	/// <summary>
	/// Tries to mimic the behaviour that would be used if the SSL/TLS validation
	/// callback is not set.
	/// </summary>
	/// <param name="sender">N/A.</param>
	/// <param name="certificate">The X509 certificate.</param>
	/// <param name="chain">The chain.</param>
	/// <param name="sslPolicyErrors">The SSL policy errors.</param>
	///
	/// <returns>Returns <c>true</c> if no errors are found; otherwise, <c>false</c>.</returns>
	public static bool FallbackRemoteCertificateValidationCallback(
		object sender,
		X509Certificate certificate,
		X509Chain chain,
		SslPolicyErrors sslPolicyErrors)
	{
		return sslPolicyErrors == SslPolicyErrors.None;
	}

	/// <summary>
	/// Gets the <see cref="RemoteCertificateValidationCallback" /> to be used wherever a <see cref="RemoteCertificateValidationCallback" />
	/// is expected.
	/// </summary>
	public static RemoteCertificateValidationCallback GetRemoteCertificateValidationCallback()
	{
		if (!Initialized)
		{
			throw new InvalidOperationException("CertificateVerifierFactory not initialized.");
		}

		// The mode is read when the delegate is handed out, so a caller keeps the callback it got
		// at that time.
		if (IsInteractive)
		{
			return InteractiveRemoteCertificateValidationCallback;
		}

		return NonInteractiveCertificateValidationCallback;
	}

	/// <summary>
	/// Returns true to accept, false to let the interactive caller try registry and dialog, or
	/// throws a ValidationException for a hard rejection; every caller catches these in a try
	/// block.
	/// </summary>
	static bool SharedRemoteCertificateValidationCallback(object sender, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		// if accepted by us before we can assume that all errors were handled beforehand
		// this is regardless of the sslPolicyErrors, as sslPolicyErrors might indicate
		// unknown issuer if the issuer is not contained in the local store.
		// if this root CA was accepted by us before we can safely assume that all
		// aforementioned errors have been checked and dismissed...
		if (AcceptedThumbprint != null && ThumbprintsAreEqual(AcceptedThumbprint, certificate.Thumbprint))
		{
			// A thumbprint accepted earlier in this process is accepted again before the expiry
			// and revocation checks below run.
			return true;
		}

		CertificateChainStatus certificateChainStatus = GetCertificateChainStatus(chain);
		// HandleInvalidCertificate always throws, and expiry is tested first, so a certificate
		// that is both expired and revoked reports Expired.
		if (certificateChainStatus.HasFlag(CertificateChainStatus.Expired))
		{
			HandleInvalidCertificate(certificate, ValidationState.Expired);
		}

		if (certificateChainStatus.HasFlag(CertificateChainStatus.Revoked))
		{
			HandleInvalidCertificate(certificate, ValidationState.Revoked);
		}

		// Accepts a chain whose only problem is unknown revocation: OfflineRevocation alone with
		// RemoteCertificateChainErrors passes, but SelfSigned plus RevocationStatusUnknown no
		// longer equals the single flag and falls through.
		if (sslPolicyErrors == SslPolicyErrors.None ||
			sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors &&
			certificateChainStatus == CertificateChainStatus.RevocationStatusUnknown)
		{

			// root CA is accepted
			AcceptedThumbprint = certificate.Thumbprint;
			// Only this path sets ThumbprintImplicitlyAccepted; configured-thumbprint, registry
			// and dialog acceptance leave it unchanged.
			ThumbprintImplicitlyAccepted = true;
			return true;
		}

		// When policy names a server, an untrusted certificate is rejected before any thumbprint
		// or user override; Handled is false so HandleException can still show the dialog.
		if (groupPolicies.ServerName != null)
		{
			throw new ValidationException(
				SR.ExServerNameInGPOButCertNotTrusted,
				ValidationState.ServerNameInGPOButCertNotTrusted,
				false,
				null);
		}

		if (additionalAcceptedThumbPrint != null)
		{
			// The comparison is normalized, so a configured "ab cd 12" matches a certificate
			// thumbprint "ABCD12".
			if (IsAcceptedWildcardThumbprintInDebugBuild(additionalAcceptedThumbPrint) || ThumbprintsAreEqual(certificate.Thumbprint, additionalAcceptedThumbPrint))
			{
				AcceptedThumbprint = certificate.Thumbprint;
				return true;
			}

			// the incoming Thumbprint did not match the expected one. As we may ask the user whether
			// they accept the certificate despite the fact that it cannot be validated we have to
			// provide them with the actually used certificate. If we wouldn't do that we would allow
			// attackers to perform man-in-the-middle attacks.
			// We can only proceed when in the case of an interactive callback. Don't continue if no
			// graphical session is available; in this case, throw an exception.
			if (!IsInteractive)
			{
				// In interactive mode a mismatch falls through to return false, so the user sees
				// and decides on the certificate actually presented.
				throw new ValidationException(SR.ExCertificateThumbprintMismatch, ValidationState.ThumbPrintMismatch, false, null);
			}
		}

		// Also reached when no additional thumbprint is configured: the interactive caller then
		// checks the registry and prompts, the non-interactive one throws.
		return false;
	}

	static bool InteractiveRemoteCertificateValidationCallback(
		object sender,
		X509Certificate cert,
		X509Chain chain,
		SslPolicyErrors sslPolicyErrors)
	{
		var certificate = (X509Certificate2)cert;

		// Cleared per call so the property reflects only the latest validation.
		LastCaughtCertificateValidationException = null;
		try
		{
			if (SharedRemoteCertificateValidationCallback(sender, certificate, chain, sslPolicyErrors))
			{
				return true;
			}

			// everything above here deals with the automatic logic the user sees when turning automatic login on.
			// we delegate down here to the RalviRio manual thumbprint accept method.
			if (IsManuallyAcceptedThumbPrint(certificate))
			{
				// the user has previously explicitly said that he trusts this thumbprint which is negotiated.
				AcceptedThumbprint = certificate.Thumbprint;
				return true;
			}

			// Blocks this thread until the user closes the dialog on the UI thread.
			if (AskUserIfHeAcceptsCertificateManually(certificate))
			{
				// CreateSubKey opens or creates the key; Thumbprint and GetCertHashString both
				// give the hex SHA-1 hash, so IsManuallyAcceptedThumbPrint finds this value next
				// time.
				using (RegistryKey sslKey = Registry.CurrentUser.CreateSubKey(MSConstants.RegistryRalviRioLoginSSLKey))
				{
					sslKey.SetValue(certificate.Thumbprint, "accept");
				}
				AcceptedThumbprint = certificate.Thumbprint;
				return true;
			}

			// Handled is true because the user has already seen the certificate and declined, so
			// HandleException shows nothing more.
			throw new ValidationException(
				SR.ExTlsInternalTrustFailure,
				ValidationState.UnspecifiedError,
				true,
				null);
		}
		catch (Exception ex)
		{
			// No exception leaves the callback; the TLS layer only sees false, and details stay in
			// LastCaughtCertificateValidationException.
			HandleException(certificate, ex);
		}
		return false;
	}

	static bool NonInteractiveCertificateValidationCallback(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		var certificate = (X509Certificate2)cert;

		LastCaughtCertificateValidationException = null;
		try
		{
			// Non-interactive mode never reads the registry or prompts; anything the shared check
			// does not accept fails here.
			if (!SharedRemoteCertificateValidationCallback(sender, certificate, chain, sslPolicyErrors))
			{
				throw new ValidationException(
					SR.ExTlsInternalTrustFailure,
					ValidationState.UnspecifiedError,
					false,
					null);
			}
			return true;
		}
		catch (Exception ex)
		{
			HandleException(certificate, ex);
			return false;
		}
	}

	/// <summary>
	/// Always throws. In interactive mode the dialog is shown synchronously first and the exception
	/// is marked handled so HandleException does not show it a second time.
	/// </summary>
	static void HandleInvalidCertificate(X509Certificate2 certificate, ValidationState validationState)
	{
		string exceptionText = SR.ExTlsInternalTrustFailure;
		bool handled = false;
		if (IsInteractive)
		{
			synchronizationContext.Send(
				a =>
				RalviRio.Common.Security.CertificateVerifierUI.RemoteCertificateInvalidDialog.ShowDialog(
					GetParentWindow(),
					certificate,
					validationState),
				null);
			handled = true;
		}

		// States not listed keep the generic trust-failure text.
		switch (validationState)
		{
			case ValidationState.Revoked:
				exceptionText = SR.ExCertificateIsRevoked;
				break;
			case ValidationState.Expired:
				exceptionText = SR.ExCertificateIsExpired;
				break;
			case ValidationState.RevocationStatusUnknown:
				exceptionText = SR.ExCertificateRevocationStatusUnknown;
				break;
		}

		throw new ValidationException(exceptionText, validationState, handled, null);
	}

	static void HandleException(X509Certificate2 certificate, Exception e)
	{
		// Recorded before any dialog so the property holds the exception even if showing the
		// dialog fails.
		LastCaughtCertificateValidationException = e;
		ExceptionFormatter.PreserveStackTraceBeforeRethrow(LastCaughtCertificateValidationException);
		if (IsInteractive)
		{
			var rcex = e as ValidationException;
			// Only unhandled ValidationExceptions in the listed states get a dialog;
			// ThumbPrintMismatch and UnspecifiedError show nothing here.
			if (rcex != null && !rcex.Handled)
			{
				switch (rcex.ValidationState)
				{
					case ValidationState.Revoked:
					case ValidationState.Expired:
					case ValidationState.ServerNameInGPOButCertNotTrusted:
					case ValidationState.RevocationStatusUnknown:
						synchronizationContext.Send(
							a =>
							RalviRio.Common.Security.CertificateVerifierUI.RemoteCertificateInvalidDialog.
								ShowDialog(
									GetParentWindow(),
									certificate,
									rcex.ValidationState),
							null);
						rcex.Handled = true;
						break;
				}
			}
		}

		// A WebException with TrustFailure is replaced in the property by a generic,
		// already-handled ValidationException.
		if (e is System.Net.WebException webException &&
			webException.Status == System.Net.WebExceptionStatus.TrustFailure)
		{
			LastCaughtCertificateValidationException =
				new ValidationException(
					SR.ExTlsInternalTrustFailure,
					ValidationState.UnspecifiedError,
					true,
					null);
		}
	}

	static bool AskUserIfHeAcceptsCertificateManually(X509Certificate2 certificate)
	{
		bool result = false;

		// Send runs the dialog on the UI thread and waits for it; the closure writes result before
		// Send returns. Only the interactive callback calls this, so the context is set.
		synchronizationContext.Send(
			_ =>
			result = RalviRio.Common.Security.CertificateVerifierUI.RemoteCertificateValidationDialog.ShowDialog(
				GetParentWindow(),
				certificate),
			null);

		return result;
	}

	static bool IsManuallyAcceptedThumbPrint(X509Certificate2 certificate)
	{
		// Opened writable because a legacy entry is migrated below; a missing key means nothing
		// was ever accepted.
		using (RegistryKey sslKey = Registry.CurrentUser.OpenSubKey(MSConstants.RegistryRalviRioLoginSSLKey, true))
		{
			if (sslKey == null)
			{
				return false;
			}

			string certHashString = certificate.GetCertHashString();
			// Only a value that normalizes to "accept" counts; an absent value gives null and
			// fails.
			if (StringUtil.Normalize(sslKey.GetValue(certHashString) as string) == "accept")
			{
				return true;
			}

			// legacy thumb print format is a truncated hash over the public key only,
			// not over the whole certificate
			string legacyThumbPrint = GetLegacyThumbprint(certificate);
			// Legacy names are migrated on first match: the old value is deleted and the full hash
			// stored, so later lookups hit the first check.
			if (StringUtil.Normalize(sslKey.GetValue(legacyThumbPrint) as string) == "accept")
			{
				// the user has previously accepted the thumb print with the old style legacy style format.
				// we have to update it to the new format.
				sslKey.DeleteValue(legacyThumbPrint);
				sslKey.SetValue(certHashString, "accept");
				return true;
			}
		}
		return false;
	}

	static bool ThumbprintsAreEqual(string thumbprint1, string thumbprint2)
	{
		// Both sides are normalized, then compared case-insensitively.
		return string.Equals(NormalizeThumbprint(thumbprint1), NormalizeThumbprint(thumbprint2), StringComparison.InvariantCultureIgnoreCase);
	}

	static string NormalizeThumbprint(string thumbprint)
	{
		thumbprint = StringUtil.Normalize(thumbprint);
		if (thumbprint == null)
		{
			return null;
		}
		// Uppercases first, then drops every character that is not a hex digit, so "ab:cd 12"
		// becomes "ABCD12".
		var rgx = new Regex(@"[^A-F\d]");
		thumbprint = rgx.Replace(thumbprint.ToUpperInvariant(), "");
		return StringUtil.Normalize(thumbprint);
	}

	/// <summary>
	/// SHA-1 of the public key gives 20 bytes; only bytes 12 to 19 are written as lowercase hex
	/// with a colon before each pair but the first, e.g. eight pairs making a 23-character string.
	/// </summary>
	static string GetLegacyThumbprint(X509Certificate cert)
	{
		var provider = new SHA1CryptoServiceProvider();
		byte[] data = provider.ComputeHash(cert.GetPublicKey());
		var sb = new StringBuilder(data.Length * 3);
		for (int i = 0; i < 20; i++)
		{
			if (i >= 12)
			{
				if (i > 12)
				{
					sb.Append(':');
				}
				sb.Append(data[i].ToString("x2"));
			}
		}
		return sb.ToString();
	}

	static bool IsAcceptedWildcardThumbprintInDebugBuild(string thumbprint)
	{
		return false;
	}

	static CertificateChainStatus GetCertificateChainStatus(X509Chain chain)
	{
		if (chain == null)
		{
			throw new ArgumentNullException("chain");
		}

		// Analyze status flags other than Issuer/PartialChain(expected!)
		CertificateChainStatus certificateChainStatus = CertificateChainStatus.OK;
		// A lone element counts as self-signed only without PartialChain, which would mean the
		// issuer was not found rather than absent.
		if (chain.ChainElements.Count == 1 &&
			!chain.ChainStatus.Select(s => s.Status).Contains(X509ChainStatusFlags.PartialChain))
		{
			certificateChainStatus |= CertificateChainStatus.SelfSigned;
		}

		// NotTimeValid maps to Expired, both revocation-unknown flags collapse into one, and any
		// unmapped flag sets Other, which blocks the revocation-unknown acceptance in the shared
		// check.
		var flagMappings = new Dictionary<X509ChainStatusFlags, CertificateChainStatus>
		{
			{ X509ChainStatusFlags.UntrustedRoot, CertificateChainStatus.UntrustedRoot },
			{ X509ChainStatusFlags.NotTimeValid, CertificateChainStatus.Expired },
			{ X509ChainStatusFlags.Revoked, CertificateChainStatus.Revoked },
			{ X509ChainStatusFlags.RevocationStatusUnknown, CertificateChainStatus.RevocationStatusUnknown },
			{ X509ChainStatusFlags.OfflineRevocation, CertificateChainStatus.RevocationStatusUnknown }
		};

		foreach (X509ChainStatus status in chain.ChainStatus)
		{
			if (flagMappings.ContainsKey(status.Status))
			{
				certificateChainStatus |= flagMappings[status.Status];
			}
			else
			{
				certificateChainStatus |= CertificateChainStatus.Other;
			}
		}

		return certificateChainStatus;
	}

	/// <summary>
	/// Bit flags so one chain can report several problems at once; OK is the empty set.
	/// </summary>
	[Flags]
	enum CertificateChainStatus
	{
		OK = 0,
		SelfSigned = 1 << 0,
		Expired = 1 << 1,
		Revoked = 1 << 2,
		UntrustedRoot = 1 << 3,
		RevocationStatusUnknown = 1 << 4,
		Other = 1 << 5
	}

	#endregion

	/// <summary>
	/// Gets the certificate verifier to be used with the rebex API's.
	/// </summary>
	/// <param name="ignoreSSLPolicyErrors">If set to <c>true</c>, no TLS certificate verification will happen.</param>
	/// <returns>a valid (existing) <see cref="ICertificateVerifier" /> that can be used in Rebex connections</returns>
	public static ICertificateVerifier GetCertificateVerifier(
		bool ignoreSSLPolicyErrors)
	{
		// Returns Rebex's built-in verifiers, which use none of the interactive or thumbprint
		// logic above and need no initialization.
		if (ignoreSSLPolicyErrors)
		{
			return CertificateVerifier.AcceptAll;
		}
		return CertificateVerifier.Default;
	}

	static bool ExternalRcvcAcceptAll(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		return true;
	}

	static bool ExternalRcvcDefault(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		return sslPolicyErrors == SslPolicyErrors.None;
	}

	/// <summary>
	/// Gets a remote certificate validation callback suitable for API's that deliver a <see cref="RemoteCertificateValidationCallback" />.
	/// </summary>
	/// <param name="ignoreSSLPolicyErrors">If set to <c>true</c>, no TLS certificate verification will happen.</param>
	/// <returns>a valid (existing) <see cref="RemoteCertificateValidationCallback" /> that can be used e.g. in <see cref="System.Net.HttpWebRequest.ServerCertificateValidationCallback" /> to initialize an instance of 3rd party components</returns>
	public static RemoteCertificateValidationCallback GetExternalRemoteCertificateValidationCallback(
		bool ignoreSSLPolicyErrors)
	{
		// These callbacks likewise ignore initialization, policies and any accepted thumbprint.
		if (ignoreSSLPolicyErrors)
		{
			return ExternalRcvcAcceptAll;
		}
		return ExternalRcvcDefault;
	}
}
