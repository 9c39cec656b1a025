/// <summary>
/// Buffers text that writer threads produce until a reader drains it with ReadLines. Write and
/// WriteLine append under the instance lock and pulse a waiting reader. ReadLines waits up to a
/// timeout when the buffer is empty, then returns and clears everything buffered. Screens created
/// with a non-empty Guid are kept in a static registry for FromId. Dispose wakes the reader, gives
/// it up to 15 seconds to drain the buffer, and then unregisters the screen.
/// </summary>
internal sealed class ConsoleScreen : System.IDisposable {
    public ConsoleScreen() {
        buffer = new System.Text.StringBuilder();
        screenId = System.Guid.Empty;
    }

    public ConsoleScreen( System.Guid screenId ) : this() {
        this.screenId = screenId;
        if( !this.screenId.Equals( System.Guid.Empty ) ) {
            lock( screenList ) {
                // Dictionary.Add throws ArgumentException if another screen already holds this id.
                screenList.Add( this.screenId, this );
            }
        }
    }

    public static ConsoleScreen FromId( System.Guid screenId ) {
        lock( screenList ) {
            if( screenList.ContainsKey( screenId ) ) {
                return screenList[ screenId ];
            } else {
                return null;
            }
        }
    }

    public void Dispose() {
        isDisposed = true;
        lock( this ) {
            // Wakes a reader blocked in ReadLines so it returns at once, not after its full
            // timeout.
            System.Threading.Monitor.Pulse( this );
        }
        System.DateTime expiration = System.DateTime.UtcNow.AddSeconds( 15 );
        // Polls every 100 ms until a reader has emptied the buffer or 15 seconds pass. Unread text
        // is then left behind.
        while( System.DateTime.UtcNow < expiration ) {
            lock( this ) {
                if( buffer.Length == 0 ) {
                    break;
                }
            }
            System.Threading.Thread.Sleep( 100 );
        }
        if( !screenId.Equals( System.Guid.Empty ) ) {
            lock( screenList ) {
                screenList.Remove( screenId );
            }
            screenId = System.Guid.Empty;
        }
        System.GC.SuppressFinalize( this );
    }

    public void Write( string str ) {
        if( isDisposed ) {
            throw new System.ObjectDisposedException( "ConsoleScreen" );
        }
        lock( this ) {
            buffer.Append( str );
            System.Threading.Monitor.Pulse( this );
        }
    }

    public void WriteLine( string str ) {
        if( isDisposed ) {
            throw new System.ObjectDisposedException( "ConsoleScreen" );
        }

        lock( this ) {
            buffer.AppendLine( str );
            System.Threading.Monitor.Pulse( this );
        }
    }

    public string ReadLines( int millisecondsTimeout ) {
        lock( this ) {
            if( buffer.Length == 0 && !isDisposed ) {
                // Waits at most once. A pulse or the timeout ends the wait, so the result can be
                // an empty string. Once disposed, it returns immediately.
                System.Threading.Monitor.Wait( this, millisecondsTimeout );
            }
            string result = buffer.ToString();
            // Setting Length to 0 clears the buffer while still holding the lock, so no write
            // falls between the read and the clear.
            buffer.Length = 0;
            return result;
        }
    }

    private System.Guid screenId;
    private System.Text.StringBuilder buffer;
    private static System.Collections.Generic.Dictionary<System.Guid, ConsoleScreen> screenList = new System.Collections.Generic.Dictionary<System.Guid, ConsoleScreen>();
    private bool isDisposed;
}
