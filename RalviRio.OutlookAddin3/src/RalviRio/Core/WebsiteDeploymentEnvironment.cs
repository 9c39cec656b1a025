/*
 * Four deployment stages, numbered 0 to 3 from DEV to PROD.
 */
namespace RalviRio.Core
{
	enum WebsiteDeploymentEnvironment
	{
		DEV,
		TEST,
		STAGE,
		PROD
	}
}
