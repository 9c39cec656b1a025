/*
 * Keeps a shared, ref-counted cache of objects looked up by owner and key, holding it near a
 * target size. Acquire returns a live match with its count raised, or creates and adds one.
 * Release lowers the count, stamps the access time and runs Collect, which evicts the oldest
 * unreferenced entries beyond bestSize. A background thread wakes every 10 seconds and calls
 * Maintenance on idle entries, removing any that ask to go or that throw. Every access, including
 * the maintenance thread's, locks on the table instance.
 */
using RalviRio.Core;
internal sealed class ActiveObjectTable<TKey, TObject> where TObject : class, oy<TKey> where TKey : struct {
    public delegate TObject CreateInstanceDelegate( TKey key );

    /// <summary>
    /// Target entry count that Collect tries to shrink to. Entries still referenced are never
    /// evicted, so the table can stay larger.
    /// </summary>
    private int bestSize;
    private System.Collections.Generic.List<TObject> table;

    public ActiveObjectTable( int bestSize ) {
        this.bestSize = bestSize;
        this.table = new System.Collections.Generic.List<TObject>();
        this.InternalStartMaintenanceThread();
    }

    public void Collect() {
        lock( this ) {
            // Drops entries already disposed elsewhere without disposing them again. Iterating
            // backwards keeps RemoveAt from shifting entries still to be visited.
            for( int i = this.table.Count - 1; i >= 0; i-- ) {
                if( this.table[ i ].IsDisposed ) {
                    this.table.RemoveAt( i );
                }
            }
            if( this.table.Count > this.bestSize ) {
                // After a newest-first sort, the backward loop visits the oldest entries first.
                // Example: bestSize 2 and four unreferenced entries, so the two least recently
                // released are disposed and the loop stops at a count of 2.
                this.table.Sort( SortByLastAccessTimeUtcDesc );
                for( int i = this.table.Count - 1; i >= 0; i-- ) {
                    if( this.table[ i ].RefCount == 0 ) {
                        DisposeHelper.SafeDispose( this.table[ i ] );
                        this.table.RemoveAt( i );
                        if( this.table.Count <= this.bestSize ) {
                            break;
                        }
                    }
                }
            }
        }
    }

    // ReSharper disable once UnusedMember.Global
    public int CollectAll() {
        lock( this ) {
            for( int i = this.table.Count - 1; i >= 0; i-- ) {
                if( this.table[ i ].IsDisposed ) {
                    this.table.RemoveAt( i );
                }
                else if( this.table[ i ].RefCount == 0 ) {
                    DisposeHelper.SafeDispose( this.table[ i ] );
                    this.table.RemoveAt( i );
                }
            }
            return this.table.Count;
        }
    }

    private static int SortByLastAccessTimeUtcDesc( TObject x, TObject y ) {
        return y.LastAccessTimeUtc.CompareTo( x.LastAccessTimeUtc );
    }

    public TObject Acquire( object owner, TKey key, CreateInstanceDelegate createInstance ) {
        lock( this ) {
            for( int i = 0; i < this.table.Count; i++ ) {
                TObject instance = this.table[ i ];
                // Owner is compared by reference, so one key can map to separate instances for
                // different owners.
                if( instance.Owner != owner || instance.IsDisposed ) {
                    continue;
                }
                if( instance.Key.Equals( key ) ) {
                    instance.RefCount++;
                    return instance;
                }
            }
            if( createInstance == null ) {
                // With no factory, a miss returns null, since TObject is a class.
                return default(TObject);
            }
            TObject newInstance = createInstance( key );
            // after createInstance completes (it might fail), increment ref count
            newInstance.RefCount = 1;
            this.table.Add( newInstance );
            return newInstance;
        }
    }

    public void Release( TObject obj ) {
        lock( this ) {
            obj.RefCount--;
            obj.LastAccessTimeUtc = System.DateTime.UtcNow;
            // Monitor locks are re-entrant, so calling Collect while this lock is already held
            // does not block.
            this.Collect();
        }
    }

    /// <summary>
    /// Disposes the owner's entries even when their RefCount is above zero.
    /// </summary>
    public void RemoveObjectsOfOwner( object owner ) {
        lock( this ) {
            for( int i = this.table.Count - 1; i >= 0; i-- ) {
                TObject instance = this.table[ i ];
                if( instance.Owner != owner ) {
                    continue;
                }
                DisposeHelper.SafeDispose( instance );
                this.table.RemoveAt( i );
            }
        }
    }

    private void InternalStartMaintenanceThread() {
        System.Threading.Thread workerThread = new System.Threading.Thread( MaintenanceThreadStart );
        workerThread.Name = "ActiveObjectTable Maintenance Thread";
        // Background, so this endless loop does not keep the process alive.
        workerThread.IsBackground = true;
        workerThread.Start();
    }

    private void MaintenanceThreadStart() {
        while( true ) {
            System.Threading.Thread.Sleep( 10000 );
            try {
                lock( this ) {
                    System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
                    watch.Start();
                    // Oldest entries are handled first, so the 2-second budget below goes to them.
                    // Entries left over are visited on a later pass.
                    this.table.Sort( SortByLastAccessTimeUtcDesc );
                    for( int i = this.table.Count - 1; i >= 0; i-- ) {
                        TObject instance = this.table[ i ];
                        if( instance.IsDisposed || instance.RefCount != 0 ) {
                            continue;
                        }
                        bool remove;
                        try {
                            instance.Maintenance( out remove );
                            
                        }
                        catch {
                            // A failing Maintenance call counts as a request to remove the entry.
                            remove = true;
                        }

                        if( remove ) {
                            DisposeHelper.SafeDispose( instance );
                            this.table.RemoveAt( i );
                        }
                        // Bounds how long the lock is held on each pass.
                        if( watch.ElapsedMilliseconds > 2 * 1000 ) {
                            break;
                        }
                    }
                }
            }
            catch {
            }
        }
    }
}
