/*
 * Turns a native Excel value into an object[] or object[,] parameter. GetInstance picks the shape
 * from the cookie and hands out one shared marshaler per rank. MarshalNativeToManaged lets the
 * generic object marshaler decode the value and then reshapes it. A 2-D result is flattened to one
 * row or column for rank 1 and kept as it is for rank 2. Any scalar or null is wrapped in a
 * one-element array of the required rank.
 */
namespace ObroVik.MSO {

  internal partial class ADXExcelObjectArrayMarshaler : System.Runtime.InteropServices.ICustomMarshaler, System.IDisposable {
    private static ADXExcelObjectArrayMarshaler instance1;
    private static ADXExcelObjectArrayMarshaler instance2;
    private System.Collections.Generic.List<ADXExcelObjectArrayMarshaler> nestedInstances = new System.Collections.Generic.List<ADXExcelObjectArrayMarshaler>();
    private System.IntPtr pExcelNative = ExcelAPI.CREATE_NEW;
    private int rank;
    private bool remoteCall = true;
    private bool disposed;
    private bool isExcel4v;

    public ADXExcelObjectArrayMarshaler() {}

    public ADXExcelObjectArrayMarshaler(int rank) {
      this.rank = rank;
    }

    /// <summary>
    /// The cookie is not stored; choosing this overload only clears remoteCall.
    /// </summary>
    public ADXExcelObjectArrayMarshaler(int rank, string cookie) {
      this.rank = rank;
      this.remoteCall = false;
    }

    public ADXExcelObjectArrayMarshaler(int rank, bool isExcel4v) {
      this.rank = rank;
      this.isExcel4v = isExcel4v;
    }

    /// <summary>
    /// Keeps the supplied native pointer in place of the ExcelAPI.CREATE_NEW default and clears
    /// remoteCall.
    /// </summary>
    public ADXExcelObjectArrayMarshaler(int rank, System.IntPtr pExcelNative) {
      this.rank = rank;
      this.remoteCall = false;
      this.pExcelNative = pExcelNative;
    }

    private static object thisLock1 = new object();
    private static object thisLock2 = new object();

    /// <summary>
    /// Cookie "1" yields the rank-1 singleton and "2" the rank-2 one. Each is created lazily under
    /// its own lock, so concurrent first calls build it once. Any other cookie, including null,
    /// throws ArgumentException.
    /// </summary>
    public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string marshalCookie) {
      if (marshalCookie == "1") {
        lock (thisLock1) {
          if (ADXExcelObjectArrayMarshaler.instance1 == null)
            ADXExcelObjectArrayMarshaler.instance1 = new ADXExcelObjectArrayMarshaler(1);
        }
        return ADXExcelObjectArrayMarshaler.instance1;
      } else if (marshalCookie == "2") {
        lock (thisLock2) {
          if (ADXExcelObjectArrayMarshaler.instance2 == null)
            ADXExcelObjectArrayMarshaler.instance2 = new ADXExcelObjectArrayMarshaler(2);
        }
        return ADXExcelObjectArrayMarshaler.instance2;
      } else {
        throw new System.ArgumentException("Invalid cookie for ADXExcelObjectArrayMarshaler");
      }
    }

    public System.Object MarshalNativeToManaged(System.IntPtr pNativeData) {
      // The decoding itself comes from the shared ADXExcelObjectMarshaler instance; this class
      // only changes the shape of the result.
      System.Object oVal = ADXExcelObjectMarshaler.GetInstance("").MarshalNativeToManaged(pNativeData);
      if (this.rank == 1) {
        // must return object[]
        if (null == oVal || !(oVal is object[,]))
          return new object[] {oVal};
        object[,] oValAsArray = (object[,]) oVal;
        int rows = oValAsArray.GetLength(0);
        int cols = oValAsArray.GetLength(1);
        object[] oValConverted;
        // A 3x1 range gives 3 items taken down the first column. Any other width is read along row
        // 0 only, so 1x4 gives 4 items and 2x3 gives the 3 cells of the first row.
        if (cols == 1) { // get 1 column
          oValConverted = new object[rows];
          for (int row = 0; row < rows; row++) {
            oValConverted[row] = oValAsArray[row, 0];
          }
        } else // get 1 row
        {
          oValConverted = new object[cols];
          for (int col = 0; col < cols; col++) {
            oValConverted[col] = oValAsArray[0, col];
          }
        }
        return oValConverted;
      } else if (this.rank == 2) {
        // must return an object[,]
        if (null == oVal || !(oVal is object[,]))
          return new object[,] {{oVal}};
        return oVal;
      } else {
        // Reached only for a rank other than 1 or 2, which only the public constructors can set.
        throw new System.InvalidOperationException("Broken ADXExcelObjectArrayMarshaler rank");
      }
    }
    public void CleanUpManagedData(System.Object ManagedObj)
{}

    public void CleanUpNativeData(System.IntPtr pNativeData)
{}

    public int GetNativeDataSize() {
      return -1;
    }

    public void Dispose()
{
    this.Dispose(true);
    System.GC.SuppressFinalize(this);
}
    /// <summary>
    /// Only sets the flag, so repeated calls do nothing further.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      if (!this.disposed) {
        this.disposed = true;
      }
    }
    ~ADXExcelObjectArrayMarshaler() {
      this.Dispose(false);
    }
  }
}
