/*
 * Carries the product type, audit log target, cloud instance ID and provider text of the running
 * environment, and writes or reads them as a binary record that starts with a fixed signature.
 * Deserialize must read the fields in the same order and with the same widths that Serialize
 * writes them.
 */
using System.IO;

using RalviRio.Common.Types;
using RalviRio.Core;

sealed class EnvironmentInfo
{
    #region Construction & Properties

    public EnvironmentInfo() { }

    public EnvironmentInfo(ProductType productType)
        : this()
    {
        this.ProductType = productType;
    }

    public ProductType ProductType { get; set; }

    public LogTarget AuditLogType { get; set; }

    public string CloudInstanceID { get; set; }

    public string SoftwareProvidedBy { get; set; }

    #endregion Construction & Properties

    #region Binary Serialization

    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "SENV1");
        // ProductType is stored as one byte and AuditLogType as a 32-bit int, and Deserialize
        // casts them back with the same widths. A ProductType value above 255 would be truncated
        // by the byte cast.
        writer.Write((byte)this.ProductType);
        writer.Write((int)this.AuditLogType);

        BinaryWriteHelper.MSWriteString(writer, CloudInstanceID);
        BinaryWriteHelper.MSWriteString(writer, SoftwareProvidedBy);
    }
    public static EnvironmentInfo Deserialize(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "SENV1");

        return new EnvironmentInfo
        {
            ProductType = (ProductType)reader.ReadByte(),
            AuditLogType = (LogTarget)reader.ReadInt32(),
            CloudInstanceID = BinaryReadHelper.MSReadString(reader),
            SoftwareProvidedBy = BinaryReadHelper.MSReadString(reader)
        };
    }
    #endregion Binary Serialization
}
