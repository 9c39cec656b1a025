/*
 * Chooses whether comments are ignored or loaded into LINQ to JSON tokens.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Linq
{
  [ComVisible(false)]
  public enum CommentHandling
  {
    Ignore,
    Load
  }
}
