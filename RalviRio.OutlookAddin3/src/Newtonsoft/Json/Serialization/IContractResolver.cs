/*
 * Maps a .NET type to the contract that describes how it is serialized.
 */
using System;
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Serialization
{
  [ComVisible(false)]
  public interface IContractResolver
  {
    JsonContract ResolveContract(Type type);
  }
}
