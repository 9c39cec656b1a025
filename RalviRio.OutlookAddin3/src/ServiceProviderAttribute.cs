/*
 * Setting-location attribute that applies only in the service-provider product edition.
 */
using RalviRio.Common;
using RalviRio.Common.Types;

internal class ServiceProviderAttribute : SettingLocationAttribute
{
    public override ProductType ApplicableProductType { get { return ProductType.ServiceProviderEdition; } }
}
