/*
 * Declares a public log writer with a settable Level. Each entry also carries the source object's
 * Type and an integer id. One Write overload adds a buffer slice given by offset and length.
 */
using System;
using System.Runtime.InteropServices;

namespace Rebex
{
  [ComVisible(false)]
  public interface ILogWriter
  {
    LogLevel Level { get; set; }

    void Write(
      LogLevel level,
      Type objectType,
      int objectId,
      string area,
      string message);

    void Write(
      LogLevel level,
      Type objectType,
      int objectId,
      string area,
      string message,
      byte[] buffer,
      int offset,
      int length);
  }
}
