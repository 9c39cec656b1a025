/*
 * Pairs a ProfileInfo with a flag recording an SSL policy error. It writes both to a binary stream
 * as a signature, then the flag, then ProfileInfo's own serialization.
 */
using System.IO;

using RalviRio.Common.Types;

internal sealed class ProfileRecord
{
	public ProfileRecord(ProfileInfo profileInfo, bool hasSSLPolicyError)
	{
		this.ProfileInfo = profileInfo;
		this.HasSSLPolicyError = hasSSLPolicyError;
	}

	#region Properties

	public ProfileInfo ProfileInfo
	{
		get
		{
			return profileInfo;
		}
		set
		{
			this.profileInfo = value;
		}
	}

	public bool HasSSLPolicyError
	{
		get
		{
			return hasSSLPolicyError;
		}
		set
		{
			this.hasSSLPolicyError = value;
		}
	}

	#endregion

	#region Serialization

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, serializationSignature);
		writer.Write(this.HasSSLPolicyError);
		this.ProfileInfo.Serialize(writer);
	}

	public static ProfileRecord Deserialize(BinaryReader reader)
	{
		BinaryStreamHelper.RequireSignature(reader, serializationSignature);
		// The flag is read before ProfileInfo to match the order Serialize writes them; changing
		// the order on either side breaks existing streams.
		bool hasSSLPolicyError = reader.ReadBoolean();
		return new ProfileRecord(ProfileInfo.Deserialize(reader), hasSSLPolicyError);
	}

	#endregion

	static readonly string serializationSignature = "ADR1";

	private ProfileInfo profileInfo;
	private bool hasSSLPolicyError;
}
