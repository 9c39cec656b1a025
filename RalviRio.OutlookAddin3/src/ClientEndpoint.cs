/*
 * Records a client's IP address, whether that address is loopback, and an identity SID, and writes
 * them to or reads them from a binary stream after the "REMI1" signature. Deserialize reads the
 * fields in the same order Serialize writes them, so the two methods must change together.
 */
using System.IO;
using System.Net;

internal sealed class ClientEndpoint
{
	public string IPAddress { get; set; }

	public bool IPAddressIsLoopback { get; set; }

	public string IdentitySid { get; set; }

	public ClientEndpoint()
	{
	}

	public ClientEndpoint(IPEndPoint endpoint, string identitySid)
		: this(endpoint)
	{
		IdentitySid = identitySid;
	}

	public ClientEndpoint(IPEndPoint endpoint)
	{
		IPAddress = endpoint.Address.ToString();
		// The loopback flag is computed from the parsed address object and not from the string
		// stored above.
		IPAddressIsLoopback = System.Net.IPAddress.IsLoopback(endpoint.Address);
	}

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, "REMI1");
		BinaryWriteHelper.MSWriteSafeShortString(writer, IPAddress);
		writer.Write(IPAddressIsLoopback);
		BinaryWriteHelper.MSWriteSafeShortString(writer, IdentitySid);
	}

	/// <summary>
	/// A missing or different signature fails before any field is read.
	/// </summary>
	public static ClientEndpoint Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, "REMI1");
		return new ClientEndpoint
		{
			IPAddress = BinaryReadHelper.MSReadString(reader),
			IPAddressIsLoopback = reader.ReadBoolean(),
			IdentitySid = BinaryReadHelper.MSReadString(reader)
		};
	}
}
