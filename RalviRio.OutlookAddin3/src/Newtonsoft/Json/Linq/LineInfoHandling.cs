/*
 * Chooses whether line information is ignored or loaded with LINQ to JSON tokens.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Linq
{
  [ComVisible(false)]
  public enum LineInfoHandling
  {
    Ignore,
    Load
  }
}
