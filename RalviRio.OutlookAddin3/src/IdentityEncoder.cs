using System.IO;

/// <summary>
/// The transfer codec of data that is sent as it is (8bit, binary or an unknown encoding).
/// </summary>
internal sealed class IdentityEncoder : TransferEncoding2
{
	public override void Encode(Stream fromStream, Stream toStream)
	{
		StreamUtil.CopyToEnd(fromStream, toStream);
	}

	public override void Decode(Stream fromStream, Stream toStream, bool strict)
	{
		StreamUtil.CopyToEnd(fromStream, toStream);
	}
}
