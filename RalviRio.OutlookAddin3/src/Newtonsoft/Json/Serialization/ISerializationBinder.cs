/*
 * Declares a two-way mapping between a Type and an assembly name plus type name pair, with
 * BindToName returning the pair through out parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Serialization
{
  [ComVisible(false)]
  public interface ISerializationBinder
  {
    Type BindToType(string assemblyName, string typeName);

    void BindToName(Type serializedType, out string assemblyName, out string typeName);
  }
}
