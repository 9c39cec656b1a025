/*
 * Reads a double from the native pointer it is handed and returns it boxed as a decimal; the
 * managed-to-native direction throws, and conversion errors yield null.
 */
namespace ObroVik.MSO {

  internal class ADXExcelDecimalParameterMarshaler : System.Runtime.InteropServices.ICustomMarshaler {

    private static System.Runtime.InteropServices.ICustomMarshaler instance;
    public ADXExcelDecimalParameterMarshaler()
{}

    /// <summary>
    /// The cookie is ignored; one instance is created on the first call and then reused.
    /// </summary>
    public static System.Runtime.InteropServices.ICustomMarshaler GetInstance(string marshalCookie) {
      if (ADXExcelDecimalParameterMarshaler.instance == null)
        ADXExcelDecimalParameterMarshaler.instance = new ADXExcelDecimalParameterMarshaler();
      return ADXExcelDecimalParameterMarshaler.instance;
    }

    public System.IntPtr MarshalManagedToNative(System.Object ManagedObj) {
      throw new System.NotImplementedException("This marshaler only used for native to managed parameter marshaling.");
    }

    public unsafe System.Object MarshalNativeToManaged(System.IntPtr pNativeData) {
      try {
        // For example, 2.5 becomes 2.5m; NaN, infinities and magnitudes beyond decimal's range
        // throw OverflowException, which the catch turns into null.
        return (decimal) (*(double *) pNativeData);
      } catch {
        return null;
      }
    }

    public void CleanUpManagedData(System.Object ManagedObj)
{}

    public void CleanUpNativeData(System.IntPtr pNativeData)
{}

    public int GetNativeDataSize() {
      return -1;
    }
  }
}
