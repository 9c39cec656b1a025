/*
 * Chooses how arrays combine in a merge: concatenate, union, replace or merge items.
 */
using System.Runtime.InteropServices;

namespace Newtonsoft.Json.Linq
{
  [ComVisible(false)]
  public enum MergeArrayHandling
  {
    Concat,
    Union,
    Replace,
    Merge
  }
}
