namespace Rebex.Mail;

/// <summary>
/// Values are the MAPI property type codes and must stay as numbered. A Multiple* code is its
/// single-valued code with 0x1000 set: MultipleString 0x101F = 0x1000 | String 0x1F, and
/// MultipleBinary 0x1102 = 0x1000 | Binary 0x102.
/// </summary>
internal enum PropertyDataType
{
    /// <summary>
    /// Zero is the default of any field of this enum, so an unassigned type reads as Unspecified.
    /// </summary>
    Unspecified = 0,

    /// <summary>
    /// Null property value
    /// </summary>
    Null = 1,

    /// <summary>
    /// 2-byte (int16) signed integer
    /// </summary>
    Integer16 = 2,

    /// <summary>
    /// 4-byte (int32) signed integer
    /// </summary>
    Integer32 = 3,

    /// <summary>
    /// 4-byte floating point
    /// </summary>
    Floating32 = 4,

    /// <summary>
    /// 8-byte floating point
    /// </summary>
    Floating64 = 5,

    /// <summary>
    /// Currency (64 bit signed int) decimal value multiplied by 10,000
    /// </summary>
    Currency = 6,

    /// <summary>
    /// Application time
    /// </summary>
    FloatingTime = 7,

    /// <summary>
    /// 32-bit error value (this data type is treated differently in various client versions)
    /// </summary>
    ErrorCode = 10,

    /// <summary>
    /// 2-byte boolean (0=FALSE, 1=TRUE=0xFF)
    /// </summary>
    Boolean = 11,

    /// <summary>
    /// Embedded object/IUnknown interface
    /// </summary>
    ComObject = 13,

    /// <summary>
    /// 8-byte (int64) signed integer
    /// </summary>
    Integer64 = 20,

    /// <summary>
    /// Simple ASCII string, null terminated
    /// </summary>
    String8 = 30,

    /// <summary>
    /// Unicode string, null terminated
    /// </summary>
    String = 31,

    /// <summary>
    /// 64-bit signed integer containing the number of 100-nanosecond intervals since 00:00 January 1, 1601 UTC
    /// </summary>
    Time = 64,

    /// <summary>
    /// 16-byte structure that can be treated as an array of 1 byte values
    /// </summary>
    Guid = 72,

    /// <summary>
    /// No Multiple* member exists for these three codes; none equals 0x1000 plus one of them.
    /// </summary>
    ServerId = 251, // 0x000000FB
    Restriction = 253, // 0x000000FD
    RuleAction = 254, // 0x000000FE

    /// <summary>
    /// Uncounted byte array. This data type contains unformatted binary data
    /// </summary>
    Binary = 258, // 0x00000102

    /// <summary>
    /// Count followed by zero or more 2-byte values
    /// </summary>
    MultipleInteger16 = 4098, // 0x00001002

    /// <summary>
    /// Count followed by zero or more 4-byte values
    /// </summary>
    MultipleInteger32 = 4099, // 0x00001003

    /// <summary>
    /// Multi-valued Floating32: 0x1000 | 0x0004.
    /// </summary>
    MultipleFloating32 = 4100, // 0x00001004

    /// <summary>
    /// Count followed by zero or more 8-byte values
    /// </summary>
    MultipleFloating64 = 4101, // 0x00001005

    /// <summary>
    /// Count followed by zero or more 8-byte values
    /// </summary>
    MultipleCurrency = 4102, // 0x00001006
    /// <summary>
    /// Multi-valued FloatingTime: 0x1000 | 0x0007.
    /// </summary>
    MultipleFloatingTime = 4103, // 0x00001007

    /// <summary>
    /// Count followed by zero or more 8-byte values
    /// </summary>
    MultipleInteger64 = 4116, // 0x00001014

    /// <summary>
    /// Count followed by zero or more string8 values
    /// </summary>
    MultipleString8 = 4126, // 0x0000101E

    /// <summary>
    /// Count followed by zero or more string (Unicode) values
    /// </summary>
    MultipleString = 4127, // 0x0000101F

    /// <summary>
    /// Count followed by zero or more SYSTIME values
    /// </summary>
    MultipleTime = 4160, // 0x00001040

    /// <summary>
    /// Count followed by zero or more GUID values
    /// </summary>
    MultipleGuid = 4168, // 0x00001048

    /// <summary>
    /// Count followed by zero or more binary values
    /// </summary>
    MultipleBinary = 4354, // 0x00001102
}
