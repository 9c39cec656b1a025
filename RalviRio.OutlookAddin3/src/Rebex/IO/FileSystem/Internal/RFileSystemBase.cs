/*
 * By default, GetInterface returns this instance as the requested interface, or null if it doesn't
 * implement it.
 */
namespace Rebex.IO.FileSystem.Internal
{
	#region Using Directives
	using Rebex.Utils;
	#endregion

	#region Internal Types
	internal abstract class RFileSystemBase : IExtensionInterface
	{
		public virtual TInterface GetInterface<TInterface>() where TInterface : class
		{
			return this as TInterface;
		}
	}
	#endregion
}
