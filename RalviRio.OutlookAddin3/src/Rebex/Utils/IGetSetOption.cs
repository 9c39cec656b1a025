/*
 * Gets and sets loosely typed option values that are looked up by string name.
 */
namespace Rebex.Utils
{
	internal interface IGetSetOption
	{
		object GetOption(string name);
		void SetOption(string name, object value);
	}
}
