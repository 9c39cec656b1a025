/// <summary>
/// Home attribute preferred in portable mode and ignored otherwise.
/// </summary>
internal sealed class PortableAttribute : HomeProductAttribute
{
    public PortableAttribute() { Portable = true; }
}
