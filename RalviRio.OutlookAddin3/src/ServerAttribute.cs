/*
 * Setting-location attribute that applies only when the product type is Server.
 */
using RalviRio.Common;
using RalviRio.Common.Types;

internal class ServerAttribute : SettingLocationAttribute
{
    public override ProductType ApplicableProductType { get { return ProductType.Server; } }
}
