/*
 * Named property sets numbered 1 to 19 with no gaps, so that zero names no set. Every value is
 * written explicitly, so inserting a new name does not shift any existing value.
 */
namespace Rebex.Mail
{
  internal enum KnownPropertySet
  {
    Mapi = 1,
    PublicStrings = 2,
    InternetHeaders = 3,
    Common = 4,
    Address = 5,
    Appointment = 6,
    Meeting = 7,
    Log = 8,
    Messaging = 9,
    Note = 10, // 0x0000000A
    Rss = 11, // 0x0000000B
    Task = 12, // 0x0000000C
    UnifiedMessaging = 13, // 0x0000000D
    AirSync = 14, // 0x0000000E
    Sharing = 15, // 0x0000000F
    Assistant = 16, // 0x00000010
    Attachment = 17, // 0x00000011
    Report = 18, // 0x00000012
    RemoteMessaging = 19, // 0x00000013
  }
}
