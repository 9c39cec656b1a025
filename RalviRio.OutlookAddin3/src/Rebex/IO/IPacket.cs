/*
 * Something that can write itself to a PacketStream.
 */
namespace Rebex.IO
{
  internal interface IPacket
  {
    void WriteTo(PacketStream writer);
  }
}
