/*
 * Declares a disposable queue-like collection with a synchronous Add and an asynchronous AddAsync,
 * a cancellable TakeAsync, and ToArray for the current items.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Rebex.AsyncHelpers
{
  internal interface IAsyncProducerConsumerCollection<TItem> : IDisposable
  {
    void Add(TItem tItem);

    Task AddAsync(TItem item);

    Task<TItem> TakeAsync(CancellationToken cancellationToken);

    TItem[] ToArray();
  }
}
