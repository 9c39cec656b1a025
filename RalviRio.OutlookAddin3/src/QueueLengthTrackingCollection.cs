/// <summary>
/// Collection of LockHandle entries that reports each change in length, split by exclusive versus
/// shared, to an optional LockPerformanceCounter. Each Collection&lt;T&gt; mutation hook updates
/// the counter after the base call succeeds. When no counter is given, it behaves as a plain
/// collection.
/// </summary>
internal sealed class QueueLengthTrackingCollection : System.Collections.ObjectModel.Collection<LockHandle> {
    private LockPerformanceCounter _performanceCounter;
    private System.Collections.Generic.List<LockHandle> _queue = new System.Collections.Generic.List<LockHandle>();

    public QueueLengthTrackingCollection( LockPerformanceCounter performanceCounter ) {
        _performanceCounter = performanceCounter;
    }

    protected override void ClearItems() {
        base.ClearItems();
        if( _performanceCounter != null ) {
            // Resets the counter in one call instead of decrementing once per removed item.
            _performanceCounter.ResetQueueLength();
        }
    }

    protected override void InsertItem( int index, LockHandle item ) {
        base.InsertItem( index, item );
        if (_performanceCounter != null)
        {
            _performanceCounter.QueueLengthIncrement(item.Exclusive);
        }
    }

    protected override void RemoveItem( int index ) {
        // Read before removal, because afterwards the index refers to a different item or none.
        LockHandle item = this[ index ];
        base.RemoveItem( index );
        if( _performanceCounter != null ) {
            _performanceCounter.QueueLengthDecrement( item.Exclusive );
        }
    }

    protected override void SetItem( int index, LockHandle item ) {
        LockHandle oldItem = this[ index ];
        base.SetItem( index, item );
        // Replacing an item with one of the same kind leaves both counts unchanged, so only a
        // change of kind moves one unit between them.
        if( _performanceCounter != null && oldItem.Exclusive != item.Exclusive ) {
            _performanceCounter.QueueLengthDecrement( oldItem.Exclusive );
            _performanceCounter.QueueLengthIncrement( item.Exclusive );
        }
    }
}
