/*
 * Runs a fixed pool of background threads that consume queued items in FIFO order and hand each to
 * a callback. Enqueue adds an item under a lock and pulses one waiting consumer. Null is reserved
 * as a stop signal, so Enqueue rejects it. Dispose queues one null per thread and joins them all,
 * so items queued before it are still processed.
 */
using System;
using System.Collections.Generic;
using System.Threading;

internal sealed class ProducerConsumerQueue<T> : System.IDisposable where T : class {
    private Thread[] _threads;
    private Action<T> _callback;
    private readonly object _syncObj = new object();
    private Queue<T> _queue = new Queue<T>();

    public ProducerConsumerQueue( int threadCount, Action<T> callback ) {
        _callback = callback;
        _threads = new Thread[ threadCount ];
        for( int i = 0; i < threadCount; i++ ) {
            Thread thread = new Thread( Consume );
            // Workers take the creating thread's culture, so culture-dependent formatting in the
            // callback matches the caller.
            thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            thread.IsBackground = true;
            _threads[ i ] = thread;
            thread.Start();
        }
    }

    public void Dispose() {
        foreach( Thread thread in _threads ) {
            // One null per thread: each consumer takes exactly one and exits, so all threads stop.
            this.EnqueueItemInternal( null );
        }
        foreach( Thread thread in _threads ) {
            thread.Join();
        }
    }

    public void Enqueue( T item ) {
        if( item == null ) {
            throw new System.ArgumentNullException( "item" );
        }
        this.EnqueueItemInternal( item );
    }
     
    private void EnqueueItemInternal( T item ) {
        lock(_syncObj) {
           _queue.Enqueue(item);
            Monitor.Pulse(_syncObj);
        }
    }

    private void Consume() {
        try {
            while( true ) {
                T item;
                lock (_syncObj) {
                    // Loop, not if: re-checks after every wake, since another consumer may already
                    // have taken the item.
                    while (_queue.Count == 0) {
                        Monitor.Wait(_syncObj);
                    }
                    item = _queue.Dequeue();
                }
                
                if( item == null ) {
                    return;
                }

                try {
                    // A throwing callback is logged and the thread goes on to the next item, so
                    // one failure does not stop consumption.
                    _callback( item );
                }
                catch( System.Exception ex ) {
                    DebugLog.Exception( "ProducerConsumerQueue.Consume", ex );
                }
            }
        }
        catch( System.Exception ex ) {
            DebugLog.Exception( "ProducerConsumerQueue.Consume", ex );
        }
    }

}
