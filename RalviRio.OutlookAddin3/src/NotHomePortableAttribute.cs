/// <summary>
/// Portable-only variant; chosen in portable Home mode, it makes access throw.
/// </summary>
internal sealed class NotHomePortableAttribute : NotHomeAttribute
{
    public NotHomePortableAttribute() { Portable = true; }
}
