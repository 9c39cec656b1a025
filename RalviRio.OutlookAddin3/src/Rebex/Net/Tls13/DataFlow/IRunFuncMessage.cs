/*
 * Represents a message that runs a task and carries a completion source for an integer result.
 */
using Rebex.Net;
using Rebex.Net.Channels;
using Rebex.Tasks;
using System.Threading.Tasks;

namespace Rebex.Net.Tls13.DataFlow
{
    internal interface IRunFuncMessage : IChannelMessage
    {
        PreventInliningTaskCompletionSource<int> Tcs { get; }

        Task Run();
    }
}
