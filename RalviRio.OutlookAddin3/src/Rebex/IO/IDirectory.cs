/*
 * An item read as a sequence of ItemInfo entries, one entry for each ReadNextItem call.
 */
namespace Rebex.IO
{
  internal interface IDirectory : IItem
  {
    ItemInfo ReadNextItem();
  }
}
