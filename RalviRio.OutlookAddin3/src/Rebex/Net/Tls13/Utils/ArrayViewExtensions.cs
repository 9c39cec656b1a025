/*
 * Returns the byte arrays behind ArrayView<byte> buffers to the shared ArrayPool, and lists those
 * arrays. A view either sits over one array or is made of sub-views; a recursive function walks
 * the sub-views down to their arrays, and Distinct makes sure an array used by several sub-views
 * is handled once. Neither Release overload does anything unless the ReleaseResourcesToPool toggle
 * is on.
 */
using System.Collections.Generic;
using System.Linq;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.Utils
{
  internal static class ArrayViewExtensions
  {
    /// <summary>
    /// Built once, so every call shares the same self-referencing walker.
    /// </summary>
    private static readonly System.Func<ArrayView<byte>, IEnumerable<byte[]>> _recursiveSelectArrayFunc = createSelectViewRecursive();

    public static void Release(this ArrayView<byte> arrayView)
    {
      if (!Tls13FeatureToggles.ReleaseResourcesToPool) { return; }
      if (arrayView.IsEmpty) { return; }

      if (arrayView.IsContiguous)
      {
        if (Tls13FeatureToggles.ZeroMemoryBeforeReturnPoolResources)
        {
          // Clears indices 0 to Count - 1 of the backing array before it goes back to the pool.
          System.Array.Clear(arrayView.Array, 0, arrayView.Count);
        }

        ArrayPool<byte>.Shared.Return(arrayView.Array);
      }
      else
      {
        arrayView.SubViews.SelectMany(_recursiveSelectArrayFunc).Distinct().Run(ArrayPool<byte>.Shared.Return);
      }
    }

    public static void Release(this IEnumerable<ArrayView<byte>> arrayViews)
    {
      if (!Tls13FeatureToggles.ReleaseResourcesToPool) { return; }
      // Non-empty, unchained views give their array directly, chained views are walked
      // recursively, and Distinct across both groups keeps any array from being returned twice.
      arrayViews.Where(view => !view.IsEmpty && !view.IsChained).Select(view => view.Array).
          Concat(arrayViews.Where(view => view.IsChained).
              SelectMany(view => _recursiveSelectArrayFunc(view))).
          Distinct().Run(ArrayPool<byte>.Shared.Return);
    }

    public static IEnumerable<byte[]> EnumerateUniqueArrays(this ArrayView<byte> arrayView)
    {
      if (arrayView.IsEmpty) { return Enumerable.Empty<byte[]>(); }

      if (arrayView.IsContiguous) { return new[] { arrayView.Array }; }

      return arrayView.SubViews.SelectMany(view => _recursiveSelectArrayFunc(view)).Distinct();
    }

    private static System.Func<ArrayView<byte>, IEnumerable<byte[]>> createSelectViewRecursive()
    {
      // The variable is declared first so the lambda can refer to itself when it descends into
      // sub-views.
      System.Func<ArrayView<byte>, IEnumerable<byte[]>> selectRecursive = null;

      selectRecursive = (view => view.IsContiguous ?
          view.Array.ToEnumerable() :
          view.SubViews.SelectMany(selectRecursive));

      return selectRecursive;
    }
  }
}
