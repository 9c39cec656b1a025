/*
 * Declares the contracts and constant sets a networking library shares. There are socket
 * abstractions at several levels: a minimal byte pipe, a connectable socket, a factory that
 * creates such sockets and a full TLS-capable socket. There are hooks for starting sessions and
 * validating certificates, and enums for error statuses, proxy kinds, SSH and TLS settings and
 * states. The types hold no behaviour; their implementers supply it, and the enum values are the
 * numbers those implementers store and compare. Public types carry ComVisible(false), which keeps
 * them out of COM type libraries, while internal ones stay visible only inside the assembly.
 */
using Rebex.Net;
using Rebex.Security.Certificates;
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Rebex.Net
{
	/// <summary>
	/// Start receives an already-created System.Net.Sockets.Socket. ReportError carries a LogLevel
	/// together with a text description and the exception.
	/// </summary>
	internal interface ISessionRunner
	{
		void Start(Socket socket);
		void ReportError(LogLevel level, string description, Exception error);
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Smallest socket contract here: a timeout, polling, byte transfer and close, with no connect
	/// or address members, so a holder can only work with a connection that is already open.
	/// </summary>
	internal interface ISimpleSocket
	{
		int Timeout { get; set; }
		bool Poll(int timeout);
		int Receive(byte[] buffer, int offset, int count);
		int Send(byte[] buffer, int offset, int count);
		void Close();
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Public abstraction over a connectable socket whose members mirror a subset of
	/// System.Net.Sockets.Socket signatures. This lets an implementation other than a plain Socket
	/// stand in wherever the library expects an ISocket.
	/// </summary>
	[ComVisible(false)]
	public interface ISocket
	{
		int Timeout { get; set; }
		bool Connected { get; }
		EndPoint LocalEndPoint { get; }
		EndPoint RemoteEndPoint { get; }
		bool Poll(int microSeconds, SocketSelectMode mode);
		void Connect(EndPoint remoteEP);
		/// <summary>
		/// Overload taking a host name and port instead of an already resolved EndPoint.
		/// </summary>
		void Connect(string serverName, int serverPort);
		int Send(byte[] buffer, int offset, int count, SocketFlags socketFlags);
		int Receive(byte[] buffer, int offset, int count, SocketFlags socketFlags);
		void Shutdown(SocketShutdown how);
		void Close();
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Each CreateSocket call yields an ISocket; ITlsSocket exposes an instance of this factory
	/// through its Factory property.
	/// </summary>
	[ComVisible(false)]
	public interface ISocketFactory
	{
		ISocket CreateSocket();
	}
}
namespace Rebex.Net
{
	using Rebex.Utils.Functional;

	/// <summary>
	/// Exposes the underlying connection in two shapes, the library's ISocket or a
	/// System.Net.Sockets.Socket, each wrapped in Optional so an owner need not hold both.
	/// </summary>
	internal interface ISocketOwner
	{
		Optional<ISocket> RebexSocket { get; }
		Optional<Socket> NetSocket { get; }
	}
}
namespace Rebex.Net
{
	using Rebex.Security.Certificates;
	using System.Net.Sockets;

	/// <summary>
	/// Full TLS socket contract: plain socket operations plus session details (cipher, certificate
	/// chains, compression, session ID) and TLS control through Negotiate, Renegotiate and
	/// Unprotect. It is IDisposable and also declares Close, so callers have both ways to end it.
	/// </summary>
	internal interface ITlsSocket : IDisposable
	{
		event EventHandler<TlsDebugEventArgs> Debug;
		Socket Socket { get; }
		int Timeout { get; set; }
		EndPoint RemoteEndPoint { get; }
		EndPoint LocalEndPoint { get; }
		SocketInformation Information { get; }
		bool Connected { get; }
		int Available { get; }
		string SessionID { get; }
		TlsSession Session { get; }
		TlsCipher Cipher { get; }
		CertificateChain ServerCertificate { get; }
		CertificateChain ClientCertificate { get; }
		bool IsSecure { get; }
		TlsConnectionEnd Entity { get; }
		TlsCompressionMethod CompressionMethod { get; }
		TlsParameters Parameters { get; set; }
		TlsDebugLevel DebugLevel { get; set; }
		ILogWriter LogWriter { get; set; }
		ISocketFactory Factory { get; }
		SocketState GetConnectionState();
		bool Poll(int microSeconds, SocketSelectMode mode);
		int Send(byte[] buffer);
		int Send(byte[] buffer, SocketFlags socketFlags);
		int Send(byte[] buffer, int size, SocketFlags socketFlags);
		int Send(byte[] buffer, int offset, int size);
		int Receive(byte[] buffer);
		int Receive(byte[] buffer, SocketFlags socketFlags);
		int Receive(byte[] buffer, int size, SocketFlags socketFlags);
		int Receive(byte[] buffer, int offset, int size);
		void Negotiate();
		void Renegotiate();
		void Unprotect();
		void Connect(EndPoint remoteEP);
		void Connect(string serverName, int serverPort);
		/// <summary>
		/// Asynchronous members follow the Begin/End pairing: the IAsyncResult returned by a BeginX
		/// call is the argument the matching EndX call takes.
		/// </summary>
		IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state);
		IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state);
		void EndConnect(IAsyncResult asyncResult);
		/// <summary>
		/// Listening takes a controlSocket, a separate ISocket, and the End call yields an
		/// EndPoint, as the synchronous Listen does.
		/// </summary>
		IAsyncResult BeginListen(ISocket controlSocket, AsyncCallback callback, object state);
		EndPoint EndListen(IAsyncResult asyncResult);
		IAsyncResult BeginAccept(AsyncCallback callback, object state);
		ISocket EndAccept(IAsyncResult asyncResult);
		EndPoint Listen(ISocket controlSocket);
		ISocket Accept();
		int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags);
		IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state);
		int EndSend(IAsyncResult asyncResult);
		int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags);
		IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state);
		int EndReceive(IAsyncResult asyncResult);
		object GetObject(object arg);
		void Shutdown(SocketShutdown how);
		void Close();
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Lets a caller test HasValidatingCertificate before calling CallValidatingCertificateEvent,
	/// and read the SslSettings in use.
	/// </summary>
	internal interface IValidatingCertificateEvent
	{
		bool HasValidatingCertificate { get; }
		void CallValidatingCertificateEvent(SslCertificateValidationEventArgs e);
		SslSettings Settings { get; }
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Values are explicit and run contiguously from 0 to 10; they are stored and compared as
	/// numbers, so renumbering a member changes what existing values mean.
	/// </summary>
	[ComVisible(false)]
	public enum NetworkSessionExceptionStatus
	{
		UnclassifiableError = 0,
		OperationFailure = 1,
		ConnectFailure = 2,
		ConnectionClosed = 3,
		SocketError = 4,
		NameResolutionFailure = 5,
		ProtocolError = 6,
		OperationAborted = 7,
		ServerProtocolViolation = 8,
		Timeout = 9,
		AsyncError = 10,
	}
}
namespace Rebex.Net
{
	[ComVisible(false)]
	public enum ProxyAuthentication
	{
		Basic = 0,
		Ntlm = 1,
		Digest = 2,
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Numbering differs from NetworkSessionExceptionStatus: ConnectFailure is 0 here but 2 there,
	/// so a cast between the two enums does not carry the meaning across.
	/// </summary>
	[ComVisible(false)]
	public enum ProxySocketExceptionStatus
	{
		ConnectFailure = 0,
		ConnectionClosed = 1,
		SocketError = 2,
		NameResolutionFailure = 3,
		ProtocolError = 4,
		ProxyNameResolutionFailure = 5,
		ReceiveFailure = 6,
		UnclassifiableError = 7,
		ServerProtocolViolation = 8,
		AsyncError = 9,
		NotConnected = 10,
		SendRetryTimeout = 11,
		Timeout = 12,
	}
}
namespace Rebex.Net
{
	[ComVisible(false)]
	public enum ProxyType
	{
		None = 0,
		Socks4 = 1,
		Socks4a = 2,
		Socks5 = 3,
		HttpConnect = 4,
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Has a single member, so every Poll call that takes this enum passes 0.
	/// </summary>
	[ComVisible(false)]
	public enum SocketSelectMode
	{
		SelectRead = 0,
	}
}

namespace Rebex.Net
{
	[ComVisible(false)]
	public enum SocketState
	{
		NotConnected = 0,
		Connected = 1,
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Members combine with bitwise OR; Any is 15, which is 1|2|4|8, every method at once.
	/// </summary>
	[Flags]
	[ComVisible(false)]
	public enum SshAuthenticationMethod
	{
		None = 0,
		Password = 1,
		KeyboardInteractive = 2,
		PublicKey = 4,
		GssapiWithMic = 8,
		Any = 15,
	}
}
namespace Rebex.Net
{
	[ComVisible(false)]
	public enum SshChannelExtendedDataMode
	{
		Discard = 0,
		TreatAsNormalData = 1,
	}
}
namespace Rebex.Net
{
	internal enum SshChannelRequestResult
	{
		None = 0,
		OK = 1,
		Failure = 2,
	}
}
namespace Rebex.Net
{
	[ComVisible(false)]
	public enum SshChannelState
	{
		None = 0,
		Connected = 1,
		Closed = 2,
	}
}
namespace Rebex.Net
{
	[ComVisible(false)]
	public enum SshChannelType
	{
		Session = 0,
		DirectTcpIp = 1,
		ForwardedTcpIp = 2,
	}
}
namespace Rebex.Net
{
	[Flags]
	[ComVisible(false)]
	public enum SshEncryptionAlgorithm : long
	{
		None = 0L,
		RC4 = (1 << 0),
		TripleDES = (1 << 1),
		AES = (1 << 2),
		Blowfish = (1 << 3),
		Twofish = (1 << 4),
		Chacha20Poly1305 = (1 << 5),
		Any = (RC4 | TripleDES | AES | Blowfish | Twofish | Chacha20Poly1305),
	}
}
namespace Rebex.Net
{
	[ComVisible(false)]
	public enum SshExceptionStatus
	{
		UnclassifiableError = 0,
		ConnectFailure = 1,
		ConnectionClosed = 2,
		ProtocolError = 3,
		UnexpectedMessage = 4,
		Timeout = 5,
		OperationFailure = 6,
		PasswordChangeRequired = 7,
		SocketError = 8,
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Members are powers of two, yet the enum has no Flags attribute, so a combined value such as
	/// 3 prints as the number 3 rather than as member names.
	/// </summary>
	[ComVisible(false)]
	public enum SshGssApiMechanisms
	{
		Ntlm = (1 << 0),
		KerberosV5 = (1 << 1),
	}
}
namespace Rebex.Net
{
	[Flags]
	[ComVisible(false)]
	public enum SshHostKeyAlgorithm
	{
		None = 0,
		RSA = (1 << 0),
		DSS = (1 << 1),
		Certificate = (1 << 2),
		ED25519 = (1 << 3),
		ECDsaNistP256 = (1 << 4),
		ECDsaNistP384 = (1 << 5),
		ECDsaNistP521 = (1 << 6),
		Any = (RSA | DSS | Certificate | ED25519 | ECDsaNistP256 | ECDsaNistP384 | ECDsaNistP521),
	}
}
namespace Rebex.Net
{
	using System;

	/// <summary>
	/// No explicit values, so Transport is 0 and Authentication is 1 by declaration order.
	/// </summary>
	internal enum SshLayer
	{
		Transport,
		Authentication,
	}
}
namespace Rebex.Net
{
	[Flags]
	[ComVisible(false)]
	public enum SshOptions
	{
		None = 0,
		DoNotSplitChannelPackets = 1,
		WaitForServerWelcomeMessage = 65536,
		TryPasswordFirst = 131072,
		PostponeChannelClose = 262144,
		EnableSignaturePadding = 524288,
		EnsureKeyAcceptable = 1048576,
	}
}
namespace Rebex.Net
{
	[ComVisible(false)]
	public enum SshPasswordChangeResult
	{
		Success = 0,
		ChangedButNotAuthenticated = 1,
		Failure = 2,
	}
}
namespace Rebex.Net
{
	[ComVisible(false)]
	public enum SshPrivateKeyFormat
	{
		Pkcs8 = 0,
		Putty = 1,
		OpenSsh = 2,
		NewOpenSsh = 4,
	}
}
namespace Rebex.Net
{
	using System;

	[ComVisible(false)]
	public enum SshPublicKeyFormat
	{
		Ssh2Base64 = 0,
		Ssh2Raw = 1,
		Pkcs8 = 2,
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Not marked Flags. Connecting, KeyExchange and Ready are 1, 2 and 4, but Closed is 5, the
	/// same bits as Connecting|Ready. A bitwise test such as (state &amp; Connecting) != 0
	/// therefore also matches Closed, whereas an equality test keeps the states apart.
	/// </summary>
	[ComVisible(false)]
	public enum SshState
	{
		None = 0,
		Connecting = (1 << 0),
		KeyExchange = (1 << 1),
		Ready = (1 << 2),
		Closed = 5,
	}
}
namespace Rebex.Net
{
	[ComVisible(false)]
	public enum SslMode
	{
		None = 0,
		Implicit = 1,
		Explicit = 2,
	}
}
namespace Rebex.Net
{
	[ComVisible(false)]
	public enum TlsBulkCipherAlgorithm
	{
		None = 0,
		RC4 = 1,
		RC2 = 2,
		DES = 3,
		TripleDES = 4,
		AES = 5,
		Twofish = 6,
	}
}
namespace Rebex.Net
{
	using System;
	using System.ComponentModel;

	[ComVisible(false)]
	public enum TlsBulkCipherMode
	{
		None = 0,
		CBC = 1,
		Stream = 2,
		[Obsolete("TlsBulkCipherMode.GCM has been superseded by TlsBulkCipherMode.AEAD.")]
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		GCM = 4,
		/// <summary>
		/// AEAD is defined as GCM, so both names stand for 4 and compare equal; GCM is obsolete and
		/// hidden from editors, leaving AEAD as the name to write.
		/// </summary>
		AEAD = GCM,
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Accept is 0, four cases are negative and the rest positive, so a sign check separates them.
	/// Other (46) is declared after UnknownAuthority (48), so declaration order is not numeric
	/// order.
	/// </summary>
	[ComVisible(false)]
	public enum TlsCertificateAcceptance
	{
		Accept = 0,
		CommonNameMismatch = -1,
		RevocationCheckFailed = -2,
		UnsupportedSignatureAlgorithm = -3,
		InvalidKeyUsage = -4,
		Bad = 42,
		Unsupported = 43,
		Revoked = 44,
		Expired = 45,
		UnknownAuthority = 48,
		Other = 46,
	}
}
namespace Rebex.Net
{
	[ComVisible(false)]
	public enum TlsCertificatePolicy
	{
		NoClientCertificate = 0,
		AllowClientCertificate = 1,
		RequireClientCertificate = 2,
	}
}
