/*
 * Declares an abstract base type whose only member is a protected parameterless constructor.
 */
namespace Rebex.Net.Channels.Internal
{
	internal abstract class ChannelStateHolder
	{
		protected ChannelStateHolder()
		{
		}
	}
}
