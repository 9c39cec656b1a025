/*
 * A multi-step Windows Forms sign-in dialog for the add-in. It asks for a server name, then a user
 * name, then either a password or an OpenID Connect browser sign-in, and optionally an MFA
 * enrollment or MFA code step. The static ShowDialog builds the dialog, fills it from the ref
 * arguments, picks a starting step and copies results back only on OK. SetStep makes one step
 * panel visible, resizes the form and sets the default button, and the click handlers call the
 * server inside ProgressDialog and move between steps. SessionID, MFASecret, TrustedDeviceToken
 * and the static NextAllowedLoginTime are shared across these handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using RalviRio.Common;
using RalviRio.Common.Interfaces;
using RalviRio.Common.Progress;
using RalviRio.Common.Types;
using RalviRio.Controls;
using RalviRio.Core;
using RalviRio.Resources;
using Newtonsoft.Json;

namespace RalviRio.OutlookAddin3
{
	/// <summary>
	/// The constructor is private, so callers go through the static ShowDialog, which disposes the
	/// form when it returns.
	/// </summary>
	public class AddinLoginDialog : Form
	{
		/// <summary>
		/// Each value maps to one panel and one hidden tab page in SetVisibleStep, and to one
		/// height field and AcceptButton in SetStep.
		/// </summary>
		enum Step
		{
			Servername,
			Username,
			Password,
			FinalizeMfa,
			MfaCode
		}

		/// <summary>
		/// UTC time before which a new password attempt shows a countdown. It is static, so it
		/// outlives a single dialog. Its default value lies in the past, which the clamp in SetStep
		/// turns into a delta of 0.
		/// </summary>
		internal static DateTime NextAllowedLoginTime { get; set; }

		string language;
		string webAccessCulture;
		RemoteCertificateValidationCallback remoteCertificateValidationCallback;
		/// <summary>
		/// Not readonly, unlike the panel heights, because ApplyBranding subtracts the header
		/// height from it.
		/// </summary>
		int dlgHeightWithoutPanels;
		readonly int pnlServernameHeight;
		readonly int pnlUsernameHeight;
		readonly int pnlPasswordHeight;
		readonly int pnlMfaCodeHeight;
		readonly int pnlFinalizeMfaHeight;

		/// <summary>
		/// Copied from trustedDeviceTokenWasPresent. It presets both trust-device checkboxes each
		/// time an MFA step is entered.
		/// </summary>
		bool enableRequestTrustedDeviceTokenCheckbox;
		/// <summary>
		/// Chosen in ShowDialog and applied a second time by the Shown handler.
		/// </summary>
		Step initialStep;

		private AddinLoginDialog()
		{
			// Must run first, because every line below reads control sizes that it creates.
			InitializeComponent();

			// Window height without any step panel. It is the non-client border plus the header
			// image, because every step sets Height to this value plus its own panel height.
			dlgHeightWithoutPanels = Height - ClientSize.Height + picLoginDialogHeader.Height;
			// Panel heights are captured once at design size. SetStep relies on them because a
			// panel moved onto pnlMainContent could be resized by docking.
			pnlServernameHeight = pnlServerName.Height;
			pnlUsernameHeight = pnlUserName.Height;
			pnlPasswordHeight = pnlPassword.Height;
			pnlMfaCodeHeight = pnlMfaCode.Height;
			pnlFinalizeMfaHeight = pnlFinalizeMfa.Height;

			// Branding runs after the height fields are captured because it may reduce
			// dlgHeightWithoutPanels.
			ApplyBranding();
			Localize();
		}

		/// <summary>
		/// Returns true only when the dialog closes with OK. The ref values are written back only
		/// then, and on any other outcome sessionID is null and the refs keep their input values.
		/// </summary>
		public static bool ShowDialog(IWin32Window owner, RemoteCertificateValidationCallback remoteCertificateValidationCallback, ref string serverName, string language, string webAccessCulture, bool trustedDeviceTokenWasPresent, ref string userName, ref string password, ref bool rememberPassword, ref string trustedDeviceToken, out string sessionID)
		{
			// All result values are read inside the using block, before the form and its text
			// boxes are disposed.
			using (var dlg = new AddinLoginDialog())
			{
				// A null language or culture falls back to the current thread's UI culture or
				// culture.
				dlg.language = language ?? Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
				dlg.webAccessCulture = webAccessCulture ?? Thread.CurrentThread.CurrentCulture.Name;
				dlg.remoteCertificateValidationCallback = remoteCertificateValidationCallback;
				dlg.ServerName = serverName;
				dlg.UserName = userName;
				dlg.Password = password;
				dlg.RememberPassword = rememberPassword;
				dlg.TrustedDeviceToken = trustedDeviceToken;
				dlg.enableRequestTrustedDeviceTokenCheckbox = trustedDeviceTokenWasPresent;
				// Assigning text raises TextChanged only when the text actually changes. This
				// explicit call keeps the buttons in step with the values even when no event
				// fired.
				dlg.UpdateUI();

				// The check reads the userName argument, not the box. Example: server "srv", user
				// "bob" and a password give Step.Password. The same server with an empty password
				// gives Step.Username, and an empty server gives Step.Servername.
				if (string.IsNullOrEmpty(dlg.ServerName))
				{
					dlg.initialStep = Step.Servername;
				}
				else if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(password))
				{
					dlg.initialStep = Step.Password;
				}
				else
				{
					dlg.initialStep = Step.Username;
				}
				// This call sizes the form before CenterToParent. The Shown handler calls SetStep
				// again because focus set before the form is visible does not stick.
				dlg.SetStep(dlg.initialStep);
				dlg.CenterToParent();

				// This is the Form instance overload, not this static method, which takes many
				// more arguments.
				if (dlg.ShowDialog(owner) == DialogResult.OK)
				{
					userName = dlg.UserName;
					password = dlg.Password;
					rememberPassword = dlg.RememberPassword;
					// The session may come from a password sign-in, an MFA unlock or OpenID
					// Connect, depending on which handler set DialogResult to OK.
					sessionID = dlg.SessionID;
					serverName = dlg.ServerName;
					trustedDeviceToken = dlg.TrustedDeviceToken;

					return true;
				}

				sessionID = null;
				return false;
			}
		}

		/// <summary>
		/// Set by the password or OpenID sign-in. On the MFA steps, it names the session that
		/// HandleMfa asks the server to unlock.
		/// </summary>
		string SessionID { get; set; }

		/// <summary>
		/// Non-null only when the server returned a secret. It feeds the QR image and the secret
		/// label on the FinalizeMfa step.
		/// </summary>
		string MFASecret { get; set; }

		string ServerName
		{
			get => edtServerName.Text;
			set => edtServerName.Text = value;
		}

		/// <summary>
		/// The setter also copies the name to lblUserName. When ShowDialog prefills an already
		/// normalized name, the first Password step therefore sees no change and keeps the
		/// prefilled password.
		/// </summary>
		string UserName
		{
			get => edtUserName.Text;
			set
			{
				edtUserName.Text = value;
				lblUserName.Text = edtUserName.Text;
			}
		}

		string Password
		{
			get => edtPassword.Text;
			set => edtPassword.Text = value;
		}

		bool RememberPassword
		{
			get => chkRememberPassword.Checked;
			set => chkRememberPassword.Checked = value;
		}

		/// <summary>
		/// Sent with each password sign-in. Every result other than a plain session clears it, and
		/// HandleMfa may replace it.
		/// </summary>
		string TrustedDeviceToken { get; set; }

		/// <summary>
		/// Every step panel is first sent back to its hidden tab page and only the chosen one is
		/// moved onto pnlMainContent, so at most one panel is ever visible. The TabControl acts
		/// only as storage for the inactive panels.
		/// </summary>
		void SetVisibleStep(Step step)
		{
			pnlServerName.Parent = tbpServername;
			pnlUserName.Parent = tbpUsername;
			pnlPassword.Parent = tbpPassword;
			pnlMfaCode.Parent = tbpMfaCode;
			pnlFinalizeMfa.Parent = tbpFinalizeMfa;

			// There is no default case, so a value outside the enum leaves every panel on its tab
			// page and nothing visible.
			switch (step)
			{
				case Step.Servername:
					pnlServerName.Parent = pnlMainContent;
					break;
				case Step.Username:
					pnlUserName.Parent = pnlMainContent;
					break;
				case Step.Password:
					pnlPassword.Parent = pnlMainContent;
					break;
				case Step.MfaCode:
					pnlMfaCode.Parent = pnlMainContent;
					break;
				case Step.FinalizeMfa:
					pnlFinalizeMfa.Parent = pnlMainContent;
					break;
			}
		}

		/// <summary>
		/// Sets the window title, form height, AcceptButton and initial focus for one step. Layout
		/// is suspended so that reparenting the panel and changing Height take effect in a single
		/// pass. Focus is handled after the finally block, so it runs only when the switch
		/// completed.
		/// </summary>
		void SetStep(Step step)
		{
			SuspendLayout();
			MSTextBox initialFocusItem = null;
			try
			{
				SetVisibleStep(step);

				switch (step)
				{
					case Step.Servername:
						// Only the server step uses the Connect title, and every later step uses
						// the Login title.
						Text = SR.LoginDialogTitleConnect(AppInfo.GetFullAppName(false));
						initialFocusItem = edtServerName;

						Height = dlgHeightWithoutPanels + pnlServernameHeight;
						AcceptButton = btnServerNameConnect;
						break;

					case Step.Username:
						Text = SR.LoginDialogTitleLogin(AppInfo.GetFullAppName(false));
						initialFocusItem = edtUserName;

						// Example at design DPI: with the 81-pixel header and the 134-pixel user
						// name panel, the form is the non-client border plus 215 pixels high. When
						// ApplyBranding hides the header, it is the border plus 134.
						Height = dlgHeightWithoutPanels + pnlUsernameHeight;
						AcceptButton = btnUserNameNext;
						break;

					case Step.Password:
						Text = SR.LoginDialogTitleLogin(AppInfo.GetFullAppName(false));
						// If the user is not trying to login with the same user as before don't show a countdown right away
						int loginBlockHintDelta = 0;
						// lblUserName still holds the name the last password step was shown for.
						// If the edited name differs, the old password is dropped and no delay is
						// carried over, since the pending delay belonged to the previous user.
						if (lblUserName.Text != edtUserName.TextNormalized)
						{
							// Clearing the box raises TextChanged, which runs UpdateUI. The button
							// state is then set again below.
							edtPassword.Text = null;
						}
						else
						{
							// Seconds left until NextAllowedLoginTime, clamped to 0..int.MaxValue
							// before the cast so a past time gives 0 and a far future one cannot
							// overflow. Example: 4.6 s left rounds to 5, -3 s gives 0.
							loginBlockHintDelta = Math.Max(0, (int)Math.Round(Math.Min((NextAllowedLoginTime - DateTime.UtcNow).TotalSeconds, int.MaxValue)));
						}
						// Record the normalized name shown on this step, so the next visit can
						// tell whether the user changed.
						lblUserName.Text = edtUserName.TextNormalized;
						if (loginBlockHintDelta >= 2) // no countdown for less than 2 seconds
						{
							// The button stays disabled for the countdown. After that, the
							// predicate decides whether it re-enables, so an empty password keeps
							// it off.
							btnPasswordSignin.DisableFor(loginBlockHintDelta, () => edtPassword.TextNormalized != null);
						}
						else
						{
							// Clear any countdown left from an earlier attempt before setting
							// Enabled directly, otherwise a running counter could override it.
							btnPasswordSignin.DisableCounter();
							btnPasswordSignin.Enabled = edtPassword.TextNormalized != null;
						}

						initialFocusItem = edtPassword;

						Height = dlgHeightWithoutPanels + pnlPasswordHeight;
						AcceptButton = btnPasswordSignin;
						break;

					case Step.FinalizeMfa:
						Text = SR.LoginDialogTitleLogin(AppInfo.GetFullAppName(false));
						// The checkbox is reset on each entry, so a choice made on an earlier
						// visit is not kept.
						msCheckBoxTrustDeviceFinalizeMfa.Checked = enableRequestTrustedDeviceTokenCheckbox;
						initialFocusItem = edtFinalizeMfa;

						Height = dlgHeightWithoutPanels + pnlFinalizeMfaHeight;
						AcceptButton = btnOkFinalizeMfa;

						string issuerLabel;
						// Issuer shown in the authenticator app. URL-style server names use the
						// branded client name plus the URL path, and other names use the host
						// parsed with the default port 8462.
						if (ServerName.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
						{
							var path = new Uri(ServerName).AbsolutePath.TrimStart('/');
							issuerLabel = (AppInfo.ClientBranding.ClientName ?? "RalviRio Service Provider Edition") + " - " + path;
						}
						else
						{
							// Only the parsed host goes into the label, so the port, whether given
							// or defaulted, never appears in it.
							string host = HostPort.Parse(ServerName, AddinUtils.DefaultPort, HostPort.ParseMode.Legacy).Host;
							issuerLabel = "RalviRio Server - " + host;
						}

						// The QR image is rebuilt on each entry from the current UserName,
						// MFASecret and issuer label. The label below shows the same secret as
						// ToDisplayString renders it.
						pbQRCode.Image = MfaQrCodeGenerator.CreateQRImage(UserName, MFASecret, issuerLabel, false);
						lblMfaSecret.Text = MfaQrCodeGenerator.ToDisplayString(MFASecret);

						// The code box is cleared and OK disabled on each entry, so an old code
						// cannot be resubmitted. The TextChanged handler re-enables OK.
						edtFinalizeMfa.Text = string.Empty;
						btnOkFinalizeMfa.Enabled = false;
						break;

					case Step.MfaCode:
						Text = SR.LoginDialogTitleLogin(AppInfo.GetFullAppName(false));
						msCheckBoxTrustDeviceMfaCode.Checked = enableRequestTrustedDeviceTokenCheckbox;
						initialFocusItem = edtMfaCode;

						Height = dlgHeightWithoutPanels + pnlMfaCodeHeight;
						AcceptButton = btnOkMfaCode;
						break;
				}
			}
			finally
			{
				ResumeLayout();
			}

			if (initialFocusItem != null)
			{
				initialFocusItem.Focus();
				// Caret goes to the end of any prefilled text with nothing selected.
				initialFocusItem.SelectionStart = initialFocusItem.Text?.Length ?? 0;
				initialFocusItem.SelectionLength = 0;
			}
		}

		/// <summary>
		/// Recomputes the forward buttons from the current text. Password checks the raw Text, user
		/// name checks the normalized text, and the server name goes through
		/// AddinUtils.IsValidServerName.
		/// </summary>
		void UpdateUI()
		{
			btnPasswordSignin.Enabled = !String.IsNullOrEmpty(edtPassword.Text);
			btnUserNameNext.Enabled = StringUtil.Normalize(edtUserName.Text) != null;
			btnServerNameConnect.Enabled = AddinUtils.IsValidServerName(edtServerName.Text);
		}

		/// <summary>
		/// The highlight colour falls back to AppInfo.DefaultHighlightColor when branding supplies
		/// none. The same colour is applied to every icon and to the three back and change-user
		/// links.
		/// </summary>
		void ApplyBranding()
		{
			#region Branding
			//LoginDialogHeader
			if (AppInfo.ProductType == ProductType.ServiceProviderEdition)
			{
				if (AppInfo.ClientBranding.LoginHeaderImage != null)
				{
					picLoginDialogHeader.Image = AppInfo.ClientBranding.LoginHeaderImage;
				}
				else
				{
					// Without a branded header image in this edition, the header is hidden.
					// dlgHeightWithoutPanels must shrink by the same amount, or every later
					// SetStep would leave an empty band.
					Height -= picLoginDialogHeader.Height;
					dlgHeightWithoutPanels -= picLoginDialogHeader.Height;
					picLoginDialogHeader.Visible = false;
				}
			}

			Color bc2 = AppInfo.DefaultHighlightColor;
			if (AppInfo.ClientBranding.HighlightColor != null)
			{
				bc2 = (Color)AppInfo.ClientBranding.HighlightColor;
			}

			icoUserName2.HighlightColor = bc2;

			icoUserName.HighlightColor = bc2;

			icoPassword.HighlightColor = bc2;

			icoFinalizeMfa.HighlightColor = bc2;

			icoMfaCode.HighlightColor = bc2;

			icoServerName.HighlightColor = bc2;

			//lblChangeUser}
			lblChangeUserName.LinkColor = lblChangeUserName.ActiveLinkColor = bc2;

			//lblBackToUsernameFinalizeMfa}
			lblBackToUsernameFinalizeMfa.LinkColor = lblBackToUsernameFinalizeMfa.ActiveLinkColor = bc2;

			//lblBackToUsernameMfaCode}
			lblBackToUsernameMfaCode.LinkColor = lblBackToUsernameMfaCode.ActiveLinkColor = bc2;
			#endregion
		}

		/// <summary>
		/// Replaces the bracketed placeholder texts set in InitializeComponent with texts from SR.
		/// It must therefore run after InitializeComponent.
		/// </summary>
		void Localize()
		{
			edtServerName.CueBanner = SR.LoginServerName;
			btnServerNameConnect.Text = SR.LoginConnect;

			edtUserName.CueBanner = SR.LoginUserName;
			btnUserNameNext.Text = SR.LoginNext;

			edtPassword.CueBanner = SR.LoginPassword;
			chkRememberPassword.Text = SR.LoginRememberPassword;
			lblChangeUserName.Text = SR.LoginChangeUser;
			btnPasswordSignin.Text = SR.LoginSignin;

			lblInitializeText.Text = SR.LoginDialogFinalizeMfaInitializeHeader;
			lblConfirmText.Text = SR.LoginDialogFinalizeMfaConfirmText;
			edtFinalizeMfa.CueBanner = SR.LoginDialogMfaCodeCueBanner;
			msCheckBoxTrustDeviceFinalizeMfa.Text = SR.LoginDialogMfaTrustDevice;
			lblBackToUsernameFinalizeMfa.Text = SR.LoginChangeUser;
			btnOkFinalizeMfa.Text = SR.LoginOK;

			msLabelMfaCode.Text = SR.LoginDialogMfaDescription;
			edtMfaCode.CueBanner = SR.LoginDialogMfaCodeCueBanner;
			msCheckBoxTrustDeviceMfaCode.Text = SR.LoginDialogMfaTrustDevice;
			lblBackToUsernameMfaCode.Text = SR.LoginChangeUser;
			btnOkMfaCode.Text = SR.LoginOK;
		}

		/// <summary>
		/// Shared by the server, user name and password boxes, so any edit refreshes all three
		/// forward buttons.
		/// </summary>
		void TextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Posts a ClientInfo describing this client and the typed user name to the server's
		/// /outlook-auth URL. The returned session tells btnUserNameNext_Click which sign-in method
		/// the user has.
		/// </summary>
		static AuthenticationSession CreateAuthenticationSession(RemoteCertificateValidationCallback remoteCertificateValidationCallback, string serverName, string webAccessCulture, string webAccessUICulture, string username)
		{
			var request = new ClientInfo
			{
				ClientCulture = webAccessCulture,
				ClientUICulture = webAccessUICulture,
				ClientVersion = MSEnv.AppVersion,
				MachineName = Environment.MachineName,
				SessionContext = ClientType.OutlookAddin,
				UserAgent = AddinUtils.AddinName + " " + MSEnv.AppVersion,
				Username = username
			};

			return AddinUtils.PostJson<AuthenticationSession, ClientInfo>(AddinUtils.CreateUrl(serverName, "/outlook-auth"), request);
		}

		/// <summary>
		/// Start OpenID Connect authentication. Blocks until the sign-in process has been completed or failed.
		/// </summary>
		bool AuthenticateOpenID(IWin32Window owner, RemoteCertificateValidationCallback remoteCertificateValidationCallback, string serverName, string signinUrl, SessionContextToken openIDState, out string sessionID, out string userName)
		{
			// Both outs start as null, so every return other than the authenticated case hands
			// back nulls.
			sessionID = null;
			userName = null;

			try
			{
				// Start the sign-in process by launching a web browser with a URL that directs the user to the 3rd party identity provider.
				// The user signs with that identity provider and will eventually be redirected back to RalviRio Server.
				// In the meantime we need to periodically poll RalviRio Server for the sign-in result.

				if (!ShellUtils.OpenInWebBrowser(signinUrl, true))
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				ErrorDialog.Exception(this, ex);
				return false;
			}

			SessionStateRecord sessionStateResponse = null;
			try
			{
				// The poll URL is the /outlook-auth path followed by the session id taken from the
				// state returned by CreateAuthenticationSession.
				string stateUrl = AddinUtils.CreateUrl(serverName, "/outlook-auth/" + openIDState.SessionId);
				// Show a progress dialog while polling for the sign-in result.
				ProgressDialog.Show(owner, SR.OpenIDConnectTestProgressDialogMessage, ProgressDialogOptions.Threadsafe | ProgressDialogOptions.FakeCancellable, delegate (ProgressDialogContext dialog)
				{
					while (!dialog.CancellationRequested)
					{
						// Cancellation is allowed only around the server call and the sleep, never
						// while a request is in flight.
						dialog.SafeToCancel();
						sessionStateResponse = AddinUtils.GetJson<SessionStateRecord>(stateUrl, remoteCertificateValidationCallback);
						// Polls every 500 ms until the state leaves InProgress or the user
						// cancels. After a cancel, the last response is still examined below.
						if (sessionStateResponse.State != OpenIdLoginState.OpenIDConnectInProgress)
						{
							// The sign-in process completed or failed in some way.
							break;
						}

						// Yield for a moment and poll again.
						dialog.SafeToCancel();
						Thread.Sleep(500);
					}
				});

				// The browser had focus during sign-in, so the add-in is brought back before any
				// message or the dialog closing.
				WindowHelper.ApplicationBringToFront(this);

				// A state still InProgress, after a cancel, matches no case and falls through to
				// return false. NotFound and Failed show an error first.
				switch (sessionStateResponse.State)
				{
					case OpenIdLoginState.NotFound:
						ErrorDialog.Error(owner, SR.OpenIDConnectSessionNotFound);
						break;
					case OpenIdLoginState.OpenIDConnectFailed:
						ErrorDialog.Error(owner, SR.OpenIDConnectFailed);
						break;
					case OpenIdLoginState.OpenIDAuthenticated:
						// SessionID is a nullable value here, and only the authenticated state
						// reads it.
						sessionID = sessionStateResponse.SessionID.Value.ToString();
						userName = sessionStateResponse.UserName;
						return true;
				}
			}
			catch (ServerCancelledException)
			{
				return false;
			}

			return false;
		}

		/// <summary>
		/// Asks the server which sign-in method the user has, then moves to the Password step,
		/// completes an OpenID sign-in, or shows the server's login error.
		/// </summary>
		void btnUserNameNext_Click(object sender, EventArgs e)
		{
			// Repeats the rule UpdateUI uses to enable this button, so a click with a blank name
			// does nothing.
			if (StringUtil.Normalize(edtUserName.Text) == null)
			{
				return;
			}

			string userName = StringUtil.Normalize(edtUserName.Text);

			try
			{
				AuthenticationSession sessionCreateResponse = null;
				ProgressDialog.Show(this, SR.LoginPleaseWait, ProgressDialogOptions.Threadsafe, delegate (ProgressDialogContext dialog)
				{
					try
					{
						// webAccessCulture is passed as the client culture and language as the
						// client UI culture.
						sessionCreateResponse = CreateAuthenticationSession(remoteCertificateValidationCallback, ServerName, webAccessCulture, language, userName);
					}
					catch (WebException ex)
					{
						if (ex.Status == WebExceptionStatus.ProtocolError)
						{
							var response = ex.Response as HttpWebResponse;
							if (response != null)
							{
								if (response.StatusCode == HttpStatusCode.NotFound)
								{
									// The server doesn't support authentication sessions. Keep session == null
									// but allow the username to be "used" up to this point.
									sessionCreateResponse = null;
									return;
								}
								if (response.StatusCode == HttpStatusCode.Forbidden)
								{
									using (Stream responseStream = response.GetResponseStream())
									{
										// The 403 body is read as a LegacyWebAccessErrorResponse
										// to get its error code.
										var webException = BinarySerializer.ReadFromStream<LegacyWebAccessErrorResponse>(responseStream);
										// Error code 2005 on a 403 is turned into a
										// license-expired error. Any other 403 rethrows the
										// original WebException.
										if (webException.ErrorCode == 2005)
										{
											throw new ServerLicenseException(SR.LicenseExpired);
										}
										throw;
									}
								}
							}
						}
						throw;
					}
				});

				// No session, meaning the server answered 404, is treated as internal password
				// sign-in. This keeps servers without authentication sessions working.
				switch (sessionCreateResponse?.AuthenticationType ?? AuthenticationSource.Internal)
				{
					case AuthenticationSource.Internal:
						// Write the normalized name back so the password step compares against the
						// same text.
						edtUserName.Text = userName; // normalize text to requested value
						SetStep(Step.Password);
						UpdateUI();
						break;
					case AuthenticationSource.OpenIDConnect:

						// The out variable userName overwrites the local normalized name with the
						// name the server reports.
						if (AuthenticateOpenID(this, remoteCertificateValidationCallback, ServerName, sessionCreateResponse.OpenIDRedirectUrl, sessionCreateResponse.OpenIDState, out string sessionID, out userName))
						{
							SessionID = sessionID;
							UserName = userName;
							// An OpenID sign-in has no password, so none is returned and
							// remembering is turned off.
							Password = null;
							RememberPassword = false;
							// Setting DialogResult on a modal form closes it, and ShowDialog then
							// copies the values out.
							DialogResult = DialogResult.OK;
						}
						break;
					// With no method available, the dialog stays on the user name step and shows
					// only the server's message, if there is one.
					case AuthenticationSource.None:
						if (sessionCreateResponse.LoginException != null)
						{
							ErrorDialog.Error(this, sessionCreateResponse.LoginException.Message);
						}
						break;
				}
			}
			catch (ServerLicenseException ex)
			{
				ErrorDialog.Error(this, ex.Message);
			}
			catch (WebException ex)
			{
				// A certificate validation failure surfaces only as a generic WebException, so the
				// exception captured during validation is preferred when present.
				DebugLog.ExceptionInContext(nameof(AddinLoginDialog), CertificateVerifierFactory.LastCaughtCertificateValidationException ?? ex, nameof(btnUserNameNext_Click));
				ErrorDialog.Exception(this, CertificateVerifierFactory.LastCaughtCertificateValidationException ?? ex);
			}
			catch (Exception ex)
			{
				DebugLog.ExceptionInContext(nameof(AddinLoginDialog), ex, nameof(btnUserNameNext_Click));
				ErrorDialog.Exception(this, ex);
			}
		}

		/// <summary>
		/// The sign-in result is dispatched on its runtime type. A result of any type not listed
		/// leaves the dialog unchanged.
		/// </summary>
		void btnPasswordSignin_Click(object sender, EventArgs e)
		{
			if (String.IsNullOrEmpty(edtPassword.Text))
			{
				return;
			}

			try
			{
				object result = null;

				ProgressDialog.Show(this, ProgressDialogOptions.Threadsafe | ProgressDialogOptions.FakeCancellable, delegate (ProgressDialogContext dialog)
				{
					result = AddinUtils.BasicAuthentication(ServerName, language, webAccessCulture, UserName, Password, TrustedDeviceToken);
				});

				switch (result)
				{
					case ErrorResult basicAuthenticationFailedResponse:
						// Every outcome except a plain session discards the trusted-device token,
						// so it is not kept after it failed or a new MFA round started.
						TrustedDeviceToken = null;
						ErrorDialog.Error(this, basicAuthenticationFailedResponse.ErrorMessage);
						break;

					case LoginDelayResult authenticationFailedResponse:
						TrustedDeviceToken = null;
						// The server-imposed delay is stored statically so it also applies to a
						// later dialog instance in this process. Delays under 2 seconds show no
						// countdown.
						NextAllowedLoginTime = DateTime.UtcNow.AddSeconds(authenticationFailedResponse.LoginDelay);
						if (authenticationFailedResponse.LoginDelay >= 2)
						{
							btnPasswordSignin.DisableFor(authenticationFailedResponse.LoginDelay, () => edtPassword.TextNormalized != null);
						}

						// A failed sign-in with the literal admin/admin pair gets a dedicated hint
						// message.
						if (UserName.ToLowerInvariant() == "admin" && Password == "admin")
						{
							ErrorDialog.Error(this, SR.LoginFailedInitCred);
						}
						else
						{
							ErrorDialog.Error(this, SR.LoginFailed);
						}
						break;

					case MfaChallengeResult twoFactorResponse:
						TrustedDeviceToken = null;
						SessionID = twoFactorResponse.SessionId;
						MFASecret = twoFactorResponse.MfaSecret;
						// Success or MFA clears any pending delay.
						NextAllowedLoginTime = DateTime.UtcNow;
						// A returned secret means MFA is not yet enrolled, so the QR enrollment
						// step is shown. Otherwise only a code is asked for.
						SetStep(twoFactorResponse.MfaSecret != null ? Step.FinalizeMfa : Step.MfaCode);
						break;

					case SessionResult outlookAuthenticateBasicResponse:
						SessionID = outlookAuthenticateBasicResponse.SessionId;
						NextAllowedLoginTime = DateTime.UtcNow;
						DialogResult = DialogResult.OK;
						break;
				}
			}
			catch (ServerCancelledException)
			{
			}
			catch (Exception ex)
			{
				ErrorDialog.Error(this, ex.Message);
			}
		}

		/// <summary>
		/// Checks that the server answers, with the default port appended, before moving to the
		/// Username step. The out value from CheckConnection is discarded.
		/// </summary>
		void btnServernameConnect_Click(object sender, EventArgs e)
		{
			bool connectionOkay = false;
			ProgressDialog.Show(this, SR.LoginPleaseWait, ProgressDialogOptions.Threadsafe, dialog =>
			{
				// The same appended name is computed again below, after the check passes.
				connectionOkay = AddinUtils.CheckConnection(AddinUtils.AppendDefaultPortToServerName(ServerName), language, webAccessCulture, out _);
			});

			if (!connectionOkay)
			{
				ErrorDialog.Error(this, SR.ConnectionFailed);
				edtServerName.Focus();
				return;
			}

			// The default port is appended only after the connection check passes, so the stored
			// name matches what was tested.
			ServerName = AddinUtils.AppendDefaultPortToServerName(ServerName);
			SetStep(Step.Username);
			UpdateUI();
		}

		/// <summary>
		/// Posts the session id, the code and the trusted-device request to
		/// /outlook-signin/mfaunlock. It returns the server's Success flag, and a token only when
		/// Success is true.
		/// </summary>
		bool UnlockSessionWithMfaCode(string serverName, string sessionId, string mfaCode, bool requestTrustedDeviceToken, out string trustedDeviceToken)
		{
			var mfaUnlockRequest = new MfaVerifyRequest
			{
				SessionId = sessionId,
				MfaCode = mfaCode,
				RequestTrustedDeviceToken = requestTrustedDeviceToken
			};
			// Set before the try block, so the out value is defined on a false result and when an
			// exception is rethrown.
			trustedDeviceToken = null;
			string mfaUnlockUrl = AddinUtils.CreateUrl(serverName, "/outlook-signin/mfaunlock");
			try
			{
				TrustedDeviceResult mfaUnlockResponse = AddinUtils.PostJson<TrustedDeviceResult, MfaVerifyRequest>(mfaUnlockUrl, mfaUnlockRequest);
				if (mfaUnlockResponse.Success)
				{
					trustedDeviceToken = mfaUnlockResponse.TrustedDeviceToken;
				}
				return mfaUnlockResponse.Success;
			}
			catch (Exception ex)
			{
				DebugLog.ExceptionInContext(nameof(AddinLoginDialog), ex, nameof(UnlockSessionWithMfaCode));
				// The exception is logged and rethrown, so HandleMfa chooses the message and the
				// next step.
				throw;
			}
		}

		/// <summary>
		/// Repeats the step setup once the form is visible, so the initial focus takes effect.
		/// </summary>
		private void AddinLoginDialog_Shown(object sender, EventArgs e)
		{
			SetStep(initialStep);
		}

		/// <summary>
		/// OK is enabled only while the normalized code is non-null. This matches the reset SetStep
		/// performs when entering FinalizeMfa.
		/// </summary>
		private void edtFinalizeMfa_TextChanged(object sender, EventArgs e)
		{
			btnOkFinalizeMfa.Enabled = edtFinalizeMfa.TextNormalized != null;
		}

		private void edtMfaCode_TextChanged(object sender, EventArgs e)
		{
			btnOkMfaCode.Enabled = edtMfaCode.TextNormalized != null;
		}

		private void btnOkFinalizeMfa_Click(object sender, EventArgs e)
		{
			HandleMfa(edtFinalizeMfa, msCheckBoxTrustDeviceFinalizeMfa.Checked);
		}

		private void btnOkMfaCode_Click(object sender, EventArgs e)
		{
			HandleMfa(edtMfaCode, msCheckBoxTrustDeviceMfaCode.Checked);
		}

		/// <summary>
		/// Shared by both MFA steps. It takes the code from the given box and the trust-device
		/// choice of that step's checkbox.
		/// </summary>
		private void HandleMfa(MSTextBox textBox, bool requestTrustedDeviceToken)
		{
			try
			{
				// The old token is cleared first. A new one is kept only when the user asked for
				// it and the server returned one.
				TrustedDeviceToken = null;
				if (UnlockSessionWithMfaCode(ServerName, SessionID, textBox.TextNormalized, requestTrustedDeviceToken, out string trustedDeviceToken))
				{
					if (requestTrustedDeviceToken && trustedDeviceToken != null)
					{
						TrustedDeviceToken = trustedDeviceToken;
					}
					DialogResult = DialogResult.OK;
				}
				else
				{
					ErrorDialog.Error(this, SR.LoginDialogMfaCodeInvalid);
					// Clearing the box raises TextChanged, which disables OK again until a new
					// code is typed.
					textBox.Text = string.Empty;
					textBox.Focus();
				}
			}
			catch (ServerLoginFailedException)
			{
				// This catch is kept for the session-expired case, which resets the dialog to the
				// user name step.
				ErrorDialog.Error(this, SR.LoginDialogSessionTimedOut);
				SetStep(Step.Username);
			}
			catch (Exception e)
			{
				ErrorDialog.Exception(this, e);
				// Any other failure also returns to the Username step after showing the exception.
				SetStep(Step.Username);
			}
		}

		private void lblChangeUsername_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			BackToUsernameAndReset();
		}

		private void lblBackToUsernameMfaCode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			BackToUsernameAndReset();
		}

		private void lblBackToUsernameFinalizeMfa_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			BackToUsernameAndReset();
		}

		/// <summary>
		/// Returns to the user name step, keeping the typed name, and refreshes the forward
		/// buttons. It does not clear SessionID, MFASecret or TrustedDeviceToken.
		/// </summary>
		void BackToUsernameAndReset()
		{
			SetStep(Step.Username);
			UpdateUI();
		}

		IContainer components = null;
		Panel pnlUserName;
		Panel pnlPassword;
		BrandableButton btnUserNameNext;
		DisableableButton btnPasswordSignin;
		Line lineUserName;
		MSTextBox edtUserName;
		PictureBox picLoginDialogHeader;
		MSLabel lblUserName;
		MSCheckBox chkRememberPassword;
		Line linePassword;
		MSTextBox edtPassword;
		MSLinkLabel lblChangeUserName;
		Panel pnlServerName;
		Line lineServerName;
		MSTextBox edtServerName;
		BrandableButton btnServerNameConnect;
		BrandableIcon icoUserName;
		BrandableIcon icoPassword;
		BrandableIcon icoUserName2;
		BrandableIcon icoServerName;
		MSPanel pnlMainContent;
		TabControl tabControl1;
		TabPage tbpServername;
		TabPage tbpUsername;
		TabPage tbpPassword;
		TabPage tbpFinalizeMfa;
		TabPage tbpMfaCode;
		Panel pnlMfaCode;
		MSCheckBox msCheckBoxTrustDeviceMfaCode;
		MSLabel msLabelMfaCode;
		BrandableIcon icoMfaCode;
		BrandableButton btnOkMfaCode;
		Line lineMfaCode;
		MSTextBox edtMfaCode;
		Panel pnlBackToLoginMfaCode;
		MSLinkLabel lblBackToUsernameMfaCode;
		Panel pnlFinalizeMfa;
		MSPictureBox pbQRCode;
		MSLabel lblMfaSecret;
		MSLabel lblInitializeText;
		Panel pnlBackToLoginFinalizeMfa;
		MSLinkLabel lblBackToUsernameFinalizeMfa;
		MSCheckBox msCheckBoxTrustDeviceFinalizeMfa;
		MSLabel lblConfirmText;
		BrandableIcon icoFinalizeMfa;
		BrandableButton btnOkFinalizeMfa;
		Line lineFinalizeMfa;
		MSTextBox edtFinalizeMfa;

		/// <summary>
		/// Disposes the components container only when disposing and only if it is set, then lets
		/// the base Form dispose its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds every control. Each step panel is docked to the top of its own tab page, and the
		/// pixel sizes set here are the design heights the constructor captures. The bracketed
		/// texts are placeholders that Localize replaces, and the form's client area is the
		/// 81-pixel header plus the 481-pixel content panel.
		/// </summary>
		void InitializeComponent()
		{
			picLoginDialogHeader = new PictureBox();
			pnlMainContent = new MSPanel();
			tabControl1 = new TabControl();
			tbpServername = new TabPage();
			pnlServerName = new Panel();
			icoServerName = new BrandableIcon();
			lineServerName = new Line();
			edtServerName = new MSTextBox();
			btnServerNameConnect = new BrandableButton();
			tbpUsername = new TabPage();
			pnlUserName = new Panel();
			icoUserName = new BrandableIcon();
			lineUserName = new Line();
			edtUserName = new MSTextBox();
			btnUserNameNext = new BrandableButton();
			tbpPassword = new TabPage();
			pnlPassword = new Panel();
			icoPassword = new BrandableIcon();
			icoUserName2 = new BrandableIcon();
			lblChangeUserName = new MSLinkLabel();
			chkRememberPassword = new MSCheckBox();
			linePassword = new Line();
			edtPassword = new MSTextBox();
			lblUserName = new MSLabel();
			btnPasswordSignin = new DisableableButton();
			tbpMfaCode = new TabPage();
			pnlMfaCode = new Panel();
			btnOkMfaCode = new BrandableButton();
			pnlBackToLoginMfaCode = new Panel();
			lblBackToUsernameMfaCode = new MSLinkLabel();
			msCheckBoxTrustDeviceMfaCode = new MSCheckBox();
			msLabelMfaCode = new MSLabel();
			icoMfaCode = new BrandableIcon();
			lineMfaCode = new Line();
			edtMfaCode = new MSTextBox();
			tbpFinalizeMfa = new TabPage();
			pnlFinalizeMfa = new Panel();
			btnOkFinalizeMfa = new BrandableButton();
			pbQRCode = new MSPictureBox();
			lblMfaSecret = new MSLabel();
			lblInitializeText = new MSLabel();
			pnlBackToLoginFinalizeMfa = new Panel();
			lblBackToUsernameFinalizeMfa = new MSLinkLabel();
			msCheckBoxTrustDeviceFinalizeMfa = new MSCheckBox();
			lblConfirmText = new MSLabel();
			icoFinalizeMfa = new BrandableIcon();
			lineFinalizeMfa = new Line();
			edtFinalizeMfa = new MSTextBox();
			((ISupportInitialize)picLoginDialogHeader).BeginInit();
			pnlMainContent.SuspendLayout();
			tabControl1.SuspendLayout();
			tbpServername.SuspendLayout();
			pnlServerName.SuspendLayout();
			tbpUsername.SuspendLayout();
			pnlUserName.SuspendLayout();
			tbpPassword.SuspendLayout();
			pnlPassword.SuspendLayout();
			tbpMfaCode.SuspendLayout();
			pnlMfaCode.SuspendLayout();
			pnlBackToLoginMfaCode.SuspendLayout();
			tbpFinalizeMfa.SuspendLayout();
			pnlFinalizeMfa.SuspendLayout();
			((ISupportInitialize)pbQRCode).BeginInit();
			pnlBackToLoginFinalizeMfa.SuspendLayout();
			SuspendLayout();

			// picLoginDialogHeader
			picLoginDialogHeader.Dock = DockStyle.Top;
			picLoginDialogHeader.Image = Images.LoginDialogHeader;
			picLoginDialogHeader.Location = new Point(0, 0);
			picLoginDialogHeader.Name = "picLoginDialogHeader";
			picLoginDialogHeader.Size = new Size(410, 81);
			picLoginDialogHeader.SizeMode = PictureBoxSizeMode.Zoom;
			picLoginDialogHeader.TabIndex = 11;
			picLoginDialogHeader.TabStop = false;

			// pnlMainContent
			pnlMainContent.Controls.Add(tabControl1);
			pnlMainContent.Dock = DockStyle.Top;
			pnlMainContent.Location = new Point(0, 81);
			pnlMainContent.Name = "pnlMainContent";
			pnlMainContent.SeparatorColor = null;
			pnlMainContent.Size = new Size(410, 481);
			pnlMainContent.TabIndex = 13;

			// tabControl1
			tabControl1.Controls.Add(tbpServername);
			tabControl1.Controls.Add(tbpUsername);
			tabControl1.Controls.Add(tbpPassword);
			tabControl1.Controls.Add(tbpMfaCode);
			tabControl1.Controls.Add(tbpFinalizeMfa);
			tabControl1.Dock = DockStyle.Top;
			tabControl1.Location = new Point(0, 0);
			tabControl1.Name = "tabControl1";
			tabControl1.SelectedIndex = 0;
			tabControl1.Size = new Size(410, 477);
			tabControl1.TabIndex = 0;

			// tbpServername
			tbpServername.Controls.Add(pnlServerName);
			tbpServername.Location = new Point(4, 22);
			tbpServername.Name = "tbpServername";
			tbpServername.Padding = new Padding(3);
			tbpServername.Size = new Size(402, 451);
			tbpServername.TabIndex = 0;
			tbpServername.Text = "[Servername]";
			tbpServername.UseVisualStyleBackColor = true;

			// pnlServerName
			pnlServerName.BackColor = Color.Transparent;
			pnlServerName.Controls.Add(icoServerName);
			pnlServerName.Controls.Add(lineServerName);
			pnlServerName.Controls.Add(edtServerName);
			pnlServerName.Controls.Add(btnServerNameConnect);
			pnlServerName.Dock = DockStyle.Top;
			pnlServerName.Location = new Point(3, 3);
			pnlServerName.Name = "pnlServerName";
			pnlServerName.Size = new Size(396, 134);
			pnlServerName.TabIndex = 12;

			// icoServerName
			icoServerName.HighlightColor = Color.FromArgb(17, 27, 88);
			icoServerName.Location = new Point(17, 26);
			icoServerName.Margin = new Padding(0);
			icoServerName.Name = "icoServerName";
			icoServerName.Shape = Icons.GlobeShape16;
			icoServerName.Size = new Size(16, 16);
			icoServerName.TabIndex = 21;
			icoServerName.TabStop = false;

			// lineServerName
			lineServerName.Location = new Point(40, 47);
			lineServerName.Margin = new Padding(2);
			lineServerName.Name = "lineServerName";
			lineServerName.PenColor = Color.FromArgb(229, 229, 229);
			lineServerName.PenTexture = null;
			lineServerName.Size = new Size(352, 4);
			lineServerName.TabIndex = 20;
			lineServerName.TabStop = false;

			// edtServerName
			edtServerName.BorderStyle = BorderStyle.None;
			edtServerName.CueBanner = "[Servername]";
			edtServerName.CueBannerShowWhenFocused = true;
			edtServerName.Location = new Point(41, 28);
			edtServerName.Name = "edtServerName";
			edtServerName.Size = new Size(351, 14);
			edtServerName.TabIndex = 18;
			edtServerName.TextChanged += TextBox_TextChanged;

			// btnServerNameConnect
			btnServerNameConnect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnServerNameConnect.Cursor = Cursors.Hand;
			btnServerNameConnect.FlatStyle = FlatStyle.Flat;
			btnServerNameConnect.Location = new Point(293, 75);
			btnServerNameConnect.Name = "btnServerNameConnect";
			btnServerNameConnect.Size = new Size(85, 33);
			btnServerNameConnect.TabIndex = 2;
			btnServerNameConnect.Text = "[Connect]";
			btnServerNameConnect.UseVisualStyleBackColor = true;
			btnServerNameConnect.Click += btnServernameConnect_Click;

			// tbpUsername
			tbpUsername.Controls.Add(pnlUserName);
			tbpUsername.Location = new Point(4, 22);
			tbpUsername.Name = "tbpUsername";
			tbpUsername.Padding = new Padding(3);
			tbpUsername.Size = new Size(402, 451);
			tbpUsername.TabIndex = 1;
			tbpUsername.Text = "[Username]";
			tbpUsername.UseVisualStyleBackColor = true;

			// pnlUserName
			pnlUserName.BackColor = Color.Transparent;
			pnlUserName.Controls.Add(icoUserName);
			pnlUserName.Controls.Add(lineUserName);
			pnlUserName.Controls.Add(edtUserName);
			pnlUserName.Controls.Add(btnUserNameNext);
			pnlUserName.Dock = DockStyle.Top;
			pnlUserName.Location = new Point(3, 3);
			pnlUserName.Name = "pnlUserName";
			pnlUserName.Size = new Size(396, 134);
			pnlUserName.TabIndex = 0;

			// icoUserName
			icoUserName.HighlightColor = Color.FromArgb(17, 27, 88);
			icoUserName.Location = new Point(17, 26);
			icoUserName.Margin = new Padding(0);
			icoUserName.Name = "icoUserName";
			icoUserName.Shape = Icons.UserNew16Shape;
			icoUserName.Size = new Size(16, 16);
			icoUserName.TabIndex = 21;
			icoUserName.TabStop = false;

			// lineUserName
			lineUserName.Location = new Point(40, 47);
			lineUserName.Margin = new Padding(2);
			lineUserName.Name = "lineUserName";
			lineUserName.PenColor = Color.FromArgb(229, 229, 229);
			lineUserName.PenTexture = null;
			lineUserName.Size = new Size(352, 4);
			lineUserName.TabIndex = 20;
			lineUserName.TabStop = false;

			// edtUserName
			edtUserName.BorderStyle = BorderStyle.None;
			edtUserName.CueBanner = "[Username]";
			edtUserName.CueBannerShowWhenFocused = true;
			edtUserName.Location = new Point(41, 28);
			edtUserName.Name = "edtUserName";
			edtUserName.Size = new Size(351, 14);
			edtUserName.TabIndex = 18;
			edtUserName.TextChanged += TextBox_TextChanged;

			// btnUserNameNext
			btnUserNameNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnUserNameNext.Cursor = Cursors.Hand;
			btnUserNameNext.FlatStyle = FlatStyle.Flat;
			btnUserNameNext.Location = new Point(293, 75);
			btnUserNameNext.Name = "btnUserNameNext";
			btnUserNameNext.Size = new Size(85, 33);
			btnUserNameNext.TabIndex = 2;
			btnUserNameNext.Text = "[Next]";
			btnUserNameNext.UseVisualStyleBackColor = true;
			btnUserNameNext.Click += btnUserNameNext_Click;

			// tbpPassword
			tbpPassword.Controls.Add(pnlPassword);
			tbpPassword.Location = new Point(4, 22);
			tbpPassword.Name = "tbpPassword";
			tbpPassword.Size = new Size(402, 451);
			tbpPassword.TabIndex = 2;
			tbpPassword.Text = "[Password]";
			tbpPassword.UseVisualStyleBackColor = true;

			// pnlPassword
			pnlPassword.BackColor = Color.Transparent;
			pnlPassword.Controls.Add(icoPassword);
			pnlPassword.Controls.Add(icoUserName2);
			pnlPassword.Controls.Add(lblChangeUserName);
			pnlPassword.Controls.Add(chkRememberPassword);
			pnlPassword.Controls.Add(linePassword);
			pnlPassword.Controls.Add(edtPassword);
			pnlPassword.Controls.Add(lblUserName);
			pnlPassword.Controls.Add(btnPasswordSignin);
			pnlPassword.Dock = DockStyle.Top;
			pnlPassword.Location = new Point(0, 0);
			pnlPassword.Name = "pnlPassword";
			pnlPassword.Size = new Size(402, 168);
			pnlPassword.TabIndex = 1;

			// icoPassword
			icoPassword.HighlightColor = Color.FromArgb(17, 27, 88);
			icoPassword.Location = new Point(17, 60);
			icoPassword.Margin = new Padding(0);
			icoPassword.Name = "icoPassword";
			icoPassword.Shape = Icons.Password16Shape;
			icoPassword.Size = new Size(16, 16);
			icoPassword.TabIndex = 35;
			icoPassword.TabStop = false;

			// icoUserName2
			icoUserName2.HighlightColor = Color.FromArgb(17, 27, 88);
			icoUserName2.Location = new Point(17, 26);
			icoUserName2.Margin = new Padding(0);
			icoUserName2.Name = "icoUserName2";
			icoUserName2.Shape = Icons.UserNew16Shape;
			icoUserName2.Size = new Size(16, 16);
			icoUserName2.TabIndex = 34;
			icoUserName2.TabStop = false;

			// lblChangeUserName
			lblChangeUserName.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			lblChangeUserName.Cursor = Cursors.Default;
			lblChangeUserName.LinkBehavior = LinkBehavior.NeverUnderline;
			lblChangeUserName.LinkColor = Color.FromArgb(17, 27, 88);
			lblChangeUserName.Location = new Point(71, 119);
			lblChangeUserName.Name = "lblChangeUserName";
			lblChangeUserName.Size = new Size(215, 13);
			lblChangeUserName.TabIndex = 33;
			lblChangeUserName.TabStop = true;
			lblChangeUserName.Text = "<Change Username>";
			lblChangeUserName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			lblChangeUserName.LinkClicked += lblChangeUsername_LinkClicked;

			// chkRememberPassword
			chkRememberPassword.AutoSize = true;
			chkRememberPassword.Location = new Point(40, 90);
			chkRememberPassword.Name = "chkRememberPassword";
			chkRememberPassword.Size = new Size(134, 17);
			chkRememberPassword.TabIndex = 30;
			chkRememberPassword.Text = "[Remember Password]";

			// linePassword
			linePassword.Location = new Point(40, 81);
			linePassword.Margin = new Padding(2);
			linePassword.Name = "linePassword";
			linePassword.PenColor = Color.FromArgb(229, 229, 229);
			linePassword.PenTexture = null;
			linePassword.Size = new Size(352, 4);
			linePassword.TabIndex = 31;
			linePassword.TabStop = false;

			// edtPassword
			edtPassword.BorderStyle = BorderStyle.None;
			edtPassword.CueBanner = "[Password]";
			edtPassword.CueBannerShowWhenFocused = true;
			edtPassword.Location = new Point(41, 62);
			edtPassword.Name = "edtPassword";
			edtPassword.Size = new Size(351, 14);
			edtPassword.TabIndex = 29;
			edtPassword.UseSystemPasswordChar = true;
			edtPassword.TextChanged += TextBox_TextChanged;

			// lblUserName
			lblUserName.Font = new Font("Tahoma", 8.25F);
			lblUserName.ForeColor = SystemColors.GrayText;
			lblUserName.Location = new Point(38, 28);
			lblUserName.Name = "lblUserName";
			lblUserName.Size = new Size(355, 14);
			lblUserName.TabIndex = 28;
			lblUserName.Text = "[Username]";

			// btnPasswordSignin
			btnPasswordSignin.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnPasswordSignin.Cursor = Cursors.Hand;
			btnPasswordSignin.FlatStyle = FlatStyle.Flat;
			btnPasswordSignin.Location = new Point(299, 109);
			btnPasswordSignin.Name = "btnPasswordSignin";
			btnPasswordSignin.Size = new Size(85, 33);
			btnPasswordSignin.TabIndex = 5;
			btnPasswordSignin.Text = "[Signin]";
			btnPasswordSignin.UseVisualStyleBackColor = true;
			btnPasswordSignin.Click += btnPasswordSignin_Click;

			// tbpMfaCode
			tbpMfaCode.Controls.Add(pnlMfaCode);
			tbpMfaCode.Location = new Point(4, 22);
			tbpMfaCode.Name = "tbpMfaCode";
			tbpMfaCode.Size = new Size(402, 451);
			tbpMfaCode.TabIndex = 4;
			tbpMfaCode.Text = "[MfaCode]";
			tbpMfaCode.UseVisualStyleBackColor = true;

			// pnlMfaCode
			pnlMfaCode.Controls.Add(btnOkMfaCode);
			pnlMfaCode.Controls.Add(pnlBackToLoginMfaCode);
			pnlMfaCode.Controls.Add(msCheckBoxTrustDeviceMfaCode);
			pnlMfaCode.Controls.Add(msLabelMfaCode);
			pnlMfaCode.Controls.Add(icoMfaCode);
			pnlMfaCode.Controls.Add(lineMfaCode);
			pnlMfaCode.Controls.Add(edtMfaCode);
			pnlMfaCode.Dock = DockStyle.Top;
			pnlMfaCode.Location = new Point(0, 0);
			pnlMfaCode.Margin = new Padding(2);
			pnlMfaCode.Name = "pnlMfaCode";
			pnlMfaCode.Size = new Size(402, 164);
			pnlMfaCode.TabIndex = 21;

			// btnOkMfaCode
			btnOkMfaCode.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOkMfaCode.Cursor = Cursors.Hand;
			btnOkMfaCode.FlatAppearance.BorderSize = 0;
			btnOkMfaCode.FlatStyle = FlatStyle.Flat;
			btnOkMfaCode.Location = new Point(299, 105);
			btnOkMfaCode.Margin = new Padding(2);
			btnOkMfaCode.Name = "btnOkMfaCode";
			btnOkMfaCode.Size = new Size(85, 33);
			btnOkMfaCode.TabIndex = 1;
			btnOkMfaCode.Text = "<OKMfa>";
			btnOkMfaCode.UseVisualStyleBackColor = true;
			btnOkMfaCode.Click += btnOkMfaCode_Click;

			// pnlBackToLoginMfaCode
			pnlBackToLoginMfaCode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			pnlBackToLoginMfaCode.Controls.Add(lblBackToUsernameMfaCode);
			pnlBackToLoginMfaCode.Location = new Point(20, 114);
			pnlBackToLoginMfaCode.Name = "pnlBackToLoginMfaCode";
			pnlBackToLoginMfaCode.Size = new Size(258, 19);
			pnlBackToLoginMfaCode.TabIndex = 35;

			// lblBackToUsernameMfaCode
			lblBackToUsernameMfaCode.AutoSize = true;
			lblBackToUsernameMfaCode.Cursor = Cursors.Default;
			lblBackToUsernameMfaCode.Dock = DockStyle.Right;
			lblBackToUsernameMfaCode.LinkBehavior = LinkBehavior.NeverUnderline;
			lblBackToUsernameMfaCode.LinkColor = Color.FromArgb(17, 27, 88);
			lblBackToUsernameMfaCode.Location = new Point(213, 0);
			lblBackToUsernameMfaCode.Name = "lblBackToUsernameMfaCode";
			lblBackToUsernameMfaCode.Size = new Size(45, 13);
			lblBackToUsernameMfaCode.TabIndex = 0;
			lblBackToUsernameMfaCode.TabStop = true;
			lblBackToUsernameMfaCode.Text = "<Back>";
			lblBackToUsernameMfaCode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			lblBackToUsernameMfaCode.LinkClicked += lblBackToUsernameMfaCode_LinkClicked;

			// msCheckBoxTrustDeviceMfaCode
			msCheckBoxTrustDeviceMfaCode.AutoSize = true;
			msCheckBoxTrustDeviceMfaCode.Location = new Point(40, 90);
			msCheckBoxTrustDeviceMfaCode.Name = "msCheckBoxTrustDeviceMfaCode";
			msCheckBoxTrustDeviceMfaCode.Size = new Size(99, 17);
			msCheckBoxTrustDeviceMfaCode.TabIndex = 33;
			msCheckBoxTrustDeviceMfaCode.Text = "<TrustDevice>";

			// msLabelMfaCode
			msLabelMfaCode.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
			msLabelMfaCode.ForeColor = Color.Black;
			msLabelMfaCode.Location = new Point(15, 4);
			msLabelMfaCode.Name = "msLabelMfaCode";
			msLabelMfaCode.Size = new Size(375, 46);
			msLabelMfaCode.TabIndex = 32;
			msLabelMfaCode.Text = "<DescriptionMfaCode>";
			msLabelMfaCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// icoMfaCode
			icoMfaCode.HighlightColor = Color.FromArgb(17, 27, 88);
			icoMfaCode.Location = new Point(17, 56);
			icoMfaCode.Margin = new Padding(0);
			icoMfaCode.Name = "icoMfaCode";
			icoMfaCode.Shape = Icons.MfaCode16;
			icoMfaCode.Size = new Size(16, 16);
			icoMfaCode.TabIndex = 18;
			icoMfaCode.TabStop = false;

			// lineMfaCode
			lineMfaCode.Location = new Point(40, 77);
			lineMfaCode.Margin = new Padding(2);
			lineMfaCode.Name = "lineMfaCode";
			lineMfaCode.PenColor = Color.FromArgb(229, 229, 229);
			lineMfaCode.PenTexture = null;
			lineMfaCode.Size = new Size(352, 4);
			lineMfaCode.TabIndex = 17;
			lineMfaCode.TabStop = false;

			// edtMfaCode
			edtMfaCode.BorderStyle = BorderStyle.None;
			edtMfaCode.CueBanner = "[MFA Code]";
			edtMfaCode.CueBannerShowWhenFocused = true;
			edtMfaCode.Location = new Point(41, 58);
			edtMfaCode.Name = "edtMfaCode";
			edtMfaCode.Size = new Size(351, 14);
			edtMfaCode.TabIndex = 0;
			edtMfaCode.TextChanged += edtMfaCode_TextChanged;

			// tbpFinalizeMfa
			tbpFinalizeMfa.Controls.Add(pnlFinalizeMfa);
			tbpFinalizeMfa.Location = new Point(4, 22);
			tbpFinalizeMfa.Name = "tbpFinalizeMfa";
			tbpFinalizeMfa.Size = new Size(402, 451);
			tbpFinalizeMfa.TabIndex = 3;
			tbpFinalizeMfa.Text = "[FinalizeMfa]";
			tbpFinalizeMfa.UseVisualStyleBackColor = true;

			// pnlFinalizeMfa
			pnlFinalizeMfa.Controls.Add(btnOkFinalizeMfa);
			pnlFinalizeMfa.Controls.Add(pbQRCode);
			pnlFinalizeMfa.Controls.Add(lblMfaSecret);
			pnlFinalizeMfa.Controls.Add(lblInitializeText);
			pnlFinalizeMfa.Controls.Add(pnlBackToLoginFinalizeMfa);
			pnlFinalizeMfa.Controls.Add(msCheckBoxTrustDeviceFinalizeMfa);
			pnlFinalizeMfa.Controls.Add(lblConfirmText);
			pnlFinalizeMfa.Controls.Add(icoFinalizeMfa);
			pnlFinalizeMfa.Controls.Add(lineFinalizeMfa);
			pnlFinalizeMfa.Controls.Add(edtFinalizeMfa);
			pnlFinalizeMfa.Dock = DockStyle.Top;
			pnlFinalizeMfa.Location = new Point(0, 0);
			pnlFinalizeMfa.Margin = new Padding(2);
			pnlFinalizeMfa.Name = "pnlFinalizeMfa";
			pnlFinalizeMfa.Size = new Size(402, 448);
			pnlFinalizeMfa.TabIndex = 34;

			// btnOkFinalizeMfa
			btnOkFinalizeMfa.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOkFinalizeMfa.Cursor = Cursors.Hand;
			btnOkFinalizeMfa.FlatAppearance.BorderSize = 0;
			btnOkFinalizeMfa.FlatStyle = FlatStyle.Flat;
			btnOkFinalizeMfa.Location = new Point(299, 389);
			btnOkFinalizeMfa.Margin = new Padding(2);
			btnOkFinalizeMfa.Name = "btnOkFinalizeMfa";
			btnOkFinalizeMfa.Size = new Size(85, 33);
			btnOkFinalizeMfa.TabIndex = 1;
			btnOkFinalizeMfa.Text = "<OKMfa>";
			btnOkFinalizeMfa.UseVisualStyleBackColor = true;
			btnOkFinalizeMfa.Click += btnOkFinalizeMfa_Click;

			// pbQRCode
			pbQRCode.Location = new Point(89, 52);
			pbQRCode.Name = "pbQRCode";
			pbQRCode.Size = new Size(224, 224);
			pbQRCode.SizeMode = PictureBoxSizeMode.StretchImage;
			pbQRCode.TabIndex = 39;
			pbQRCode.TabStop = false;

			// lblMfaSecret
			lblMfaSecret.Font = new Font("Tahoma", 8.25F);
			lblMfaSecret.ForeColor = Color.Black;
			lblMfaSecret.Location = new Point(89, 278);
			lblMfaSecret.Name = "lblMfaSecret";
			lblMfaSecret.Size = new Size(224, 17);
			lblMfaSecret.TabIndex = 38;
			lblMfaSecret.Text = "<MfaSecret>";
			lblMfaSecret.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			// lblInitializeText
			lblInitializeText.Font = new Font("Tahoma", 8.25F);
			lblInitializeText.ForeColor = Color.Black;
			lblInitializeText.Location = new Point(15, 4);
			lblInitializeText.Name = "lblInitializeText";
			lblInitializeText.Size = new Size(375, 46);
			lblInitializeText.TabIndex = 36;
			lblInitializeText.Text = "<InitializeHeader>";
			lblInitializeText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// pnlBackToLoginFinalizeMfa
			pnlBackToLoginFinalizeMfa.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			pnlBackToLoginFinalizeMfa.Controls.Add(lblBackToUsernameFinalizeMfa);
			pnlBackToLoginFinalizeMfa.Location = new Point(20, 398);
			pnlBackToLoginFinalizeMfa.Name = "pnlBackToLoginFinalizeMfa";
			pnlBackToLoginFinalizeMfa.Size = new Size(266, 19);
			pnlBackToLoginFinalizeMfa.TabIndex = 34;

			// lblBackToUsernameFinalizeMfa
			lblBackToUsernameFinalizeMfa.AutoSize = true;
			lblBackToUsernameFinalizeMfa.Cursor = Cursors.Default;
			lblBackToUsernameFinalizeMfa.Dock = DockStyle.Right;
			lblBackToUsernameFinalizeMfa.LinkBehavior = LinkBehavior.NeverUnderline;
			lblBackToUsernameFinalizeMfa.LinkColor = Color.FromArgb(17, 27, 88);
			lblBackToUsernameFinalizeMfa.Location = new Point(221, 0);
			lblBackToUsernameFinalizeMfa.Name = "lblBackToUsernameFinalizeMfa";
			lblBackToUsernameFinalizeMfa.Size = new Size(45, 13);
			lblBackToUsernameFinalizeMfa.TabIndex = 0;
			lblBackToUsernameFinalizeMfa.TabStop = true;
			lblBackToUsernameFinalizeMfa.Text = "<Back>";
			lblBackToUsernameFinalizeMfa.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			lblBackToUsernameFinalizeMfa.LinkClicked += lblBackToUsernameFinalizeMfa_LinkClicked;

			// msCheckBoxTrustDeviceFinalizeMfa
			msCheckBoxTrustDeviceFinalizeMfa.AutoSize = true;
			msCheckBoxTrustDeviceFinalizeMfa.Location = new Point(40, 374);
			msCheckBoxTrustDeviceFinalizeMfa.Name = "msCheckBoxTrustDeviceFinalizeMfa";
			msCheckBoxTrustDeviceFinalizeMfa.Size = new Size(99, 17);
			msCheckBoxTrustDeviceFinalizeMfa.TabIndex = 33;
			msCheckBoxTrustDeviceFinalizeMfa.Text = "<TrustDevice>";

			// lblConfirmText
			lblConfirmText.Font = new Font("Tahoma", 8.25F);
			lblConfirmText.ForeColor = Color.Black;
			lblConfirmText.Location = new Point(15, 292);
			lblConfirmText.Name = "lblConfirmText";
			lblConfirmText.Size = new Size(375, 46);
			lblConfirmText.TabIndex = 32;
			lblConfirmText.Text = "<ConfirmText>";
			lblConfirmText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// icoFinalizeMfa
			icoFinalizeMfa.HighlightColor = Color.FromArgb(17, 27, 88);
			icoFinalizeMfa.Location = new Point(17, 340);
			icoFinalizeMfa.Margin = new Padding(0);
			icoFinalizeMfa.Name = "icoFinalizeMfa";
			icoFinalizeMfa.Shape = Icons.MfaCode16;
			icoFinalizeMfa.Size = new Size(16, 16);
			icoFinalizeMfa.TabIndex = 18;
			icoFinalizeMfa.TabStop = false;

			// lineFinalizeMfa
			lineFinalizeMfa.Location = new Point(40, 361);
			lineFinalizeMfa.Margin = new Padding(2);
			lineFinalizeMfa.Name = "lineFinalizeMfa";
			lineFinalizeMfa.PenColor = Color.FromArgb(229, 229, 229);
			lineFinalizeMfa.PenTexture = null;
			lineFinalizeMfa.Size = new Size(352, 4);
			lineFinalizeMfa.TabIndex = 17;
			lineFinalizeMfa.TabStop = false;

			// edtFinalizeMfa
			edtFinalizeMfa.BorderStyle = BorderStyle.None;
			edtFinalizeMfa.CueBanner = "[MFA Code]";
			edtFinalizeMfa.CueBannerShowWhenFocused = true;
			edtFinalizeMfa.Location = new Point(41, 342);
			edtFinalizeMfa.Name = "edtFinalizeMfa";
			edtFinalizeMfa.Size = new Size(351, 14);
			edtFinalizeMfa.TabIndex = 0;
			edtFinalizeMfa.TextChanged += edtFinalizeMfa_TextChanged;

			// AddinLoginDialog
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = Color.White;
			ClientSize = new Size(410, 562);
			Controls.Add(pnlMainContent);
			Controls.Add(picLoginDialogHeader);
			Font = new Font("Tahoma", 8.25F);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "AddinLoginDialog";
			StartPosition = FormStartPosition.CenterScreen;
			Shown += AddinLoginDialog_Shown;

			((ISupportInitialize)picLoginDialogHeader).EndInit();
			pnlMainContent.ResumeLayout(false);
			tabControl1.ResumeLayout(false);
			tbpServername.ResumeLayout(false);
			pnlServerName.ResumeLayout(false);
			pnlServerName.PerformLayout();
			tbpUsername.ResumeLayout(false);
			pnlUserName.ResumeLayout(false);
			pnlUserName.PerformLayout();
			tbpPassword.ResumeLayout(false);
			pnlPassword.ResumeLayout(false);
			pnlPassword.PerformLayout();
			tbpMfaCode.ResumeLayout(false);
			pnlMfaCode.ResumeLayout(false);
			pnlMfaCode.PerformLayout();
			pnlBackToLoginMfaCode.ResumeLayout(false);
			pnlBackToLoginMfaCode.PerformLayout();
			tbpFinalizeMfa.ResumeLayout(false);
			pnlFinalizeMfa.ResumeLayout(false);
			pnlFinalizeMfa.PerformLayout();
			((ISupportInitialize)pbQRCode).EndInit();
			pnlBackToLoginFinalizeMfa.ResumeLayout(false);
			pnlBackToLoginFinalizeMfa.PerformLayout();
			ResumeLayout(false);
		}
	}
}
