/*
 * Two name-holder classes whose private constructors prevent any instances.
 */
namespace Rebex.Mime
{
	#region Headers

	[System.Runtime.InteropServices.ComVisible(false)]
	public sealed class DispositionTypeNames
	{
		private DispositionTypeNames()
		{
		}
	}

	#endregion Common header values

	#region ContentType Default Names

	internal sealed class TypeNames
	{
		private TypeNames()
		{
		}
	}

	#endregion
}
