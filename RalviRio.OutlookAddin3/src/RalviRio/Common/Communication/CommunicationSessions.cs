/*
 * Defines enums for an authentication session's type, context and state. Each member carries a
 * StringValue attribute whose text equals its member name.
 */
using RalviRio.Common;

namespace RalviRio.Common.Communication {
  public enum AuthenticationSessionType {
    [StringValue("None")]
    None = 0,
    [StringValue("Internal")]
    Internal = 1,
    [StringValue("OpenIDConnect")]
    OpenIDConnect = 2
  }

  public enum AuthenticationSessionContext {
    [StringValue("Web")]
    Web = 0,
    [StringValue("Client")]
    Client = 1,
    [StringValue("OutlookAddin")]
    OutlookAddin = 2,
    [StringValue("AuthenticationTest")]
    AuthenticationTest = 3
  }

  /// <summary>
  /// NotFound is 0, so an unset state variable reads as NotFound by default.
  /// </summary>
  public enum AuthenticationSessionState {
    [StringValue("NotFound")]
    NotFound = 0,
    [StringValue("OpenIDConnectInProgress")]
    OpenIDConnectInProgress = 1,
    [StringValue("OpenIDConnectFailed")]
    OpenIDConnectFailed = 2,
    [StringValue("OpenIDAuthenticated")]
    OpenIDAuthenticated = 3
  }
}
