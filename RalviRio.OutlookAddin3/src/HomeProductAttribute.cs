using RalviRio.Common;
using RalviRio.Common.Types;

internal class HomeProductAttribute : SettingLocationAttribute
{
    /// <summary>
    /// If true, this attribute is applicable also for portable versions of the Outlook add-in.
    /// </summary>
    public bool Portable { get; protected set; }

    public override ProductType ApplicableProductType { get { return ProductType.Home; } }
}
