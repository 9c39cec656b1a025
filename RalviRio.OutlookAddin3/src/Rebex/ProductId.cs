namespace Rebex
{
  internal enum ProductId
  {
    Time = 1,
    Zip = 2,
    Security = 4,
    Ftp = 8,
    Sftp = 16, // 0x00000010
    FileServer = 32, // 0x00000020
    Mail = 64, // 0x00000040
    TerminalEmulation = 128, // 0x00000080
    Https = 256, // 0x00000100
    SshPack = 15728816, // 0x00F00030
    FileTransferPack = 251658296, // 0x0F000038
    /// <summary>
    /// int.MaxValue sets every non-sign bit, covering all the single-bit products above.
    /// </summary>
    TotalPack = 2147483647, // 0x7FFFFFFF
  }
}
