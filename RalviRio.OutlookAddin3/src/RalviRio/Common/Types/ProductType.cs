/*
 * Product kinds stored in one byte, with explicit values, so Unknown stays 3.
 */
namespace RalviRio.Common.Types
{
	enum ProductType : byte { Server = 0, ServiceProviderEdition = 1, Home = 2, Unknown = 3, WebClient = 4 }
}
