/*
 * Describes one candidate mail server: protocol, host, port, security mode and user-name pattern,
 * all fixed at construction. CompareTo orders candidates so the preferred one sorts first.
 * GetMailHostType folds protocol and security mode into a single MailHostType. Serialize and
 * Deserialize store an endpoint in a fixed binary layout.
 */
using System;
using System.IO;

using Rebex.Net;

using RalviRio.Common.Types;
using RalviRio.Common.Types.AutoConfig;

internal sealed class ServerEndpoint : IComparable<ServerEndpoint>
{
	public ServerEndpoint(ThunderbirdServerType serverType, string hostName, int port, MailSecurityMode socketType, string userNamePattern)
	{
		this.ServerType = serverType;
		this.HostName = hostName;
		this.Port = port;
		this.SocketType = socketType;
		this.UserNamePattern = userNamePattern;
	}

	#region Properties

	public ThunderbirdServerType ServerType
	{
		get
		{
			return serverType;
		}
		// Setters are private, so an endpoint does not change after construction.
		private set
		{
			this.serverType = value;
		}
	}

	public string HostName
	{
		get
		{
			return hostName;
		}
		private set
		{
			this.hostName = value;
		}
	}

	public int Port
	{
		get
		{
			return port;
		}
		private set
		{
			this.port = value;
		}
	}

	public string UserNamePattern
	{
		get
		{
			return userNamePattern;
		}
		private set
		{
			this.userNamePattern = value;
		}
	}

	public MailSecurityMode SocketType
	{
		get
		{
			return socketType;
		}
		private set
		{
			this.socketType = value;
		}
	}

	#endregion

	#region IComparable<ServerEndpoint> Members

	/// <summary>
	/// An ascending sort puts preferred endpoints first. Encryption is compared first, and protocol
	/// only breaks ties. Example: IMAP over Plain against POP3 over Ssl returns 1, so POP3/Ssl
	/// sorts ahead; Ssl against StartTls on the same protocol returns 0.
	/// </summary>
	public int CompareTo(ServerEndpoint other)
	{
		// Prefer encrypted connections to unencrypted ones
		if ((this.SocketType == MailSecurityMode.Plain) && (other.SocketType != MailSecurityMode.Plain))
		{
			return 1;
		}
		else if ((this.SocketType != MailSecurityMode.Plain) && (other.SocketType == MailSecurityMode.Plain))
		{
			return -1;
		}

		// Prefer ThunderbirdServerType.IMAP to POP3 because it's more capable
		if ((this.ServerType == ThunderbirdServerType.Pop3) && (other.ServerType == ThunderbirdServerType.Imap))
		{
			return 1;
		}
		else if ((this.ServerType == ThunderbirdServerType.Imap) && (other.ServerType == ThunderbirdServerType.Pop3))
		{
			return -1;
		}

		return 0;
	}

	#endregion

	public MailHostType GetMailHostType()
	{
		switch (this.ServerType)
		{
			case ThunderbirdServerType.Pop3:
				{
					switch (this.SocketType)
					{
						case MailSecurityMode.Plain:
							return MailHostType.Pop3;
						case MailSecurityMode.Ssl:
							return MailHostType.Pop3Ssl;
						case MailSecurityMode.StartTls:
							return MailHostType.Pop3Tls;
					}
					break;
				}
			case ThunderbirdServerType.Imap:
				{
					switch (this.SocketType)
					{
						case MailSecurityMode.Plain:
							return MailHostType.Imap;
						case MailSecurityMode.Ssl:
							return MailHostType.ImapSsl;
						case MailSecurityMode.StartTls:
							return MailHostType.ImapTls;
					}
					break;
				}
		}
		// Reached whenever no case returned, including a known ServerType with an unlisted
		// SocketType; the message names only the ServerType.
		throw new InvalidOperationException("Unknown ServerType: " + this.ServerType);
	}

	#region Serialization

	/// <summary>
	/// Layout: signature, server type as a byte, host name, port as Int32, security mode as a byte,
	/// then the pattern. The byte casts need both enum values to lie in 0 to 255.
	/// </summary>
	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, serializationSignature);
		writer.Write((byte)this.ServerType);
		BinaryWriteHelper.MSWriteString(writer, this.HostName);
		writer.Write(this.Port);
		writer.Write((byte)this.SocketType);
		BinaryWriteHelper.MSWriteString(writer, this.UserNamePattern);
	}

	public static ServerEndpoint Deserialize(BinaryReader reader)
	{
		// Fields are read in exactly the order Serialize writes them.
		BinaryStreamHelper.RequireSignature(reader, serializationSignature);
		ThunderbirdServerType serverType = (ThunderbirdServerType)reader.ReadByte();
		string hostName = BinaryReadHelper.MSReadString(reader);
		int port = reader.ReadInt32();
		MailSecurityMode socketType = (MailSecurityMode)reader.ReadByte();
		string userNamePattern = BinaryReadHelper.MSReadString(reader);

		return new ServerEndpoint(serverType, hostName, port, socketType, userNamePattern);
	}

	#endregion

	static readonly string serializationSignature = "TSC1";

	#region Members

	ThunderbirdServerType serverType;
	string hostName;
	int port;
	string userNamePattern;
	MailSecurityMode socketType;

	#endregion
}
