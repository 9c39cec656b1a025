/// <summary>
/// Fully releases a COM object with FinalReleaseComObject and sets the caller's reference to null;
/// a null reference is ignored.
/// </summary>
internal static class ComUtils
{
  public static void DestroyAndNull<T>(ref T o) where T : class
  {
    if ((object) o == null)
      return;
    System.Runtime.InteropServices.Marshal.FinalReleaseComObject((object) o);
    o = default (T);
  }
}
