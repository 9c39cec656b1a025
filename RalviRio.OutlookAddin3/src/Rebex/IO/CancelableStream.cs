using System;
using System.IO;
using System.Threading;

namespace Rebex.IO
{
	/// <summary>
	/// <para>Wraps a <see cref="Stream" /> in order to make it cancelable (cancels after timeout or cancellation).</para>
	/// </summary>
	/// <remarks>
	/// <para>All of the proxy methods clear state and then examine whether the cancellation token has been cancelled with a call to <see cref="CheckCanceled"/>.</para>
	/// </remarks>
	internal class CancelableStream : WrapperStream
	{
		private readonly Func<Exception, Exception> _createCancelException;
		private readonly CancellationTokenSource _cancellation;

		/// <summary>
		/// Gets whether the stream was already cancelled.
		/// </summary>
		public bool IsCanceled => _cancellation.IsCancellationRequested;

		/// <summary>
		/// Creates a new instance of cancelable stream wrapper.
		/// </summary>
		/// <param name="inner">Inner stream.</param>
		/// <param name="cts">The cancellation token which should be checked.</param>
		/// <param name="createCancelException">The delegate to use when creating cancellation exception.</param>
		/// <exception cref="ArgumentNullException"><paramref name="createCancelException" /> is <see langword="null" />.</exception>
		public CancelableStream(Stream inner, CancellationTokenSource cts, Func<Exception, Exception> createCancelException)
			: this(inner, false, cts, createCancelException)
		{
		}

		/// <summary>
		/// Creates a new instance of cancelable stream wrapper.
		/// </summary>
		/// <param name="inner">Inner stream.</param>
		/// <param name="leaveOpen">Specifies whether to leave wrapped stream opened.</param>
		/// <param name="cts">The cancellation token which should be checked.</param>
		/// <param name="createCancelException">The delegate to use when creating cancellation exception.</param>
		/// <exception cref="ArgumentNullException"><paramref name="createCancelException" /> is <see langword="null" />.</exception>
		public CancelableStream(Stream inner, bool leaveOpen, CancellationTokenSource cts, Func<Exception, Exception> createCancelException)
			: base(inner, leaveOpen)
		{
			if (createCancelException == null)
			{
				throw new ArgumentNullException(nameof(createCancelException));
			}

			_createCancelException = createCancelException;
			// A null source is replaced by a private one, so Cancel and IsCanceled still work when
			// the caller supplies no token.
			_cancellation = cts ?? new CancellationTokenSource();
		}

		private void CheckCanceled()
		{
			CheckState();

			// ReSharper disable once InvertIf
			if (IsCanceled)
			{
				// Null is passed because no operation has failed yet; the caller's delegate
				// decides what cancellation exception to build.
				throw _createCancelException(null);
			}
		}

		/// <summary>
		/// Cancels the stream by marking .NET cancellation token as cancelled, so it is not necessary to set timeouts to 0 etc.
		/// </summary>
		public void Cancel()
		{
			// Only the state check runs here, not the cancellation check, so calling Cancel on an
			// already cancelled stream does not throw.
			CheckState();

			_cancellation.Cancel();
		}

		#region Overrides

		/// <summary>
		/// Once cancelled, all three capability flags report false whatever the inner stream
		/// supports.
		/// </summary>
		public override bool CanRead
		{
			get
			{
				bool innerCanRead = base.CanRead;

				if (!IsCanceled)
				{
					return innerCanRead;
				}

				return false;
			}
		}

		public override bool CanSeek
		{
			get
			{
				bool innerCanSeek = base.CanSeek;

				if (!IsCanceled)
				{
					return innerCanSeek;
				}

				return false;
			}
		}

		public override bool CanWrite
		{
			get
			{
				bool innerCanWrite = base.CanWrite;

				if (!IsCanceled)
				{
					return innerCanWrite;
				}

				return false;
			}
		}

		/// <summary>
		/// Length and the Position getter skip the cancellation check; only operations that move
		/// data or state go through it.
		/// </summary>
		public override long Length => base.Length;

		public override long Position
		{
			get { return base.Position; }
			set
			{
				CheckCanceled();
				base.Position = value;
			}
		}

		public override void Flush() => TryExecute(() => base.Flush());

		public override int Read(byte[] buffer, int offset, int count) => TryExecute(() => base.Read(buffer, offset, count));

		public override long Seek(long offset, SeekOrigin origin) => TryExecute(() => base.Seek(offset, origin));

		public override void SetLength(long value) => TryExecute(() => base.SetLength(value));

		public override void Write(byte[] buffer, int offset, int count) => TryExecute(() => base.Write(buffer, offset, count));

		public override int ReadByte() => TryExecute(() => base.ReadByte());

		public override void WriteByte(byte value) => TryExecute(() => base.WriteByte(value));

		#endregion

		/// <summary>
		/// The check runs first, so no operation starts after cancellation. The filter wraps a
		/// failure only if cancellation is set when it is thrown, with the failure as the inner
		/// exception. Failures without cancellation propagate unchanged.
		/// </summary>
		private T TryExecute<T>(Func<T> operation)
		{
			CheckCanceled();

			try
			{
				return operation();
			}
			catch (Exception ex) when (IsCanceled)
			{
				throw _createCancelException(ex);
			}
		}

		/// <summary>
		/// Same rules as the generic overload, for operations that return nothing.
		/// </summary>
		private void TryExecute(Action operation)
		{
			CheckCanceled();

			try
			{
				operation();
			}
			catch (Exception ex) when (IsCanceled)
			{
				throw _createCancelException(ex);
			}
		}
	}
}
