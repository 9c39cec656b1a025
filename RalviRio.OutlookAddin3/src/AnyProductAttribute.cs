/*
 * Fallback setting-location attribute, chosen only when no product-specific attribute applies.
 */
using RalviRio.Common.Types;

internal class AnyProductAttribute : SettingLocationAttribute
{
    public override ProductType ApplicableProductType { get { return ProductType.Unknown; } }
}
