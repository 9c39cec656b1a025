using System;

namespace Rebex
{
  /// <summary>
  /// One bit per library, so sets combine with |, e.g. Ftp | Sftp = 1040; bit 0x8000 is unassigned.
  /// </summary>
  [Flags]
  internal enum LibraryId
  {
    Common = 1,
    Ews = 2,
    FileServer = 4,
    FileTransfer = 8,
    Ftp = 16, // 0x00000010
    Imap = 32, // 0x00000020
    Mail = 64, // 0x00000040
    Networking = 128, // 0x00000080
    Pop3 = 256, // 0x00000100
    Security = 512, // 0x00000200
    Sftp = 1024, // 0x00000400
    Smtp = 2048, // 0x00000800
    SshShell = 4096, // 0x00001000
    Telnet = 8192, // 0x00002000
    Terminal = 16384, // 0x00004000
    Time = 65536, // 0x00010000
    Zip = 131072, // 0x00020000
    Http = 262144, // 0x00040000
    FileSystem = 524288, // 0x00080000
    WebSocket = 1048576, // 0x00100000
    Dns = 2097152, // 0x00200000
    Syslog = 4194304, // 0x00400000
    Msg = 8388608, // 0x00800000
    ZipReader = 16777216, // 0x01000000
  }
}
