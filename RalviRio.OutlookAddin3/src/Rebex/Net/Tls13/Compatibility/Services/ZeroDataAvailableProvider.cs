/*
 * Provides one shared data-availability provider that always reports zero bytes available, as an
 * already-completed task.
 */
using System.Threading.Tasks;
using Rebex.Tasks;

namespace Rebex.Net.Tls13.Compatibility.Services
{
    internal class ZeroDataAvailableProvider : IDataAvailableProvider
    {
        private static readonly ZeroDataAvailableProvider _instance = new ZeroDataAvailableProvider();

        public static ZeroDataAvailableProvider Instance => _instance;

        public Task<int> GetDataAvailableCount()
        {
            return 0.AsTask();
        }
    }
}
