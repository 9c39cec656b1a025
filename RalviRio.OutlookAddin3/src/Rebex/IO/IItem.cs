/*
 * Base for opened items, where Close takes a graceful flag and SetItemInfo applies an ItemInfo.
 */
namespace Rebex.IO
{
  internal interface IItem
  {
    void Close(bool graceful);

    void SetItemInfo(ItemInfo info);
  }
}
