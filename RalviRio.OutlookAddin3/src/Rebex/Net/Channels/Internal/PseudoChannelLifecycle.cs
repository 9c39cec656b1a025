/*
 * Tracks a channel's lifecycle state. One-way switches guard the begin and end of starting data
 * flow, completing or faulting it, shutdown and dispose, while two flags gate sending and
 * receiving. Ending the start opens both directions, completing or faulting closes both, and
 * finishing shutdown closes sending only. Dispose and shutdown are exposed as tasks that callers
 * finish explicitly, and the ThrowIf checks read these flags and tasks so callers can reject
 * operations made in the wrong state.
 */
using System;
using System.Threading.Tasks;
using Rebex.AsyncHelpers;
using Rebex.Net.Channels.Internal;
using Rebex.Tasks;
using Rebex.Utils.Functional;

namespace Rebex.Net.Channels.Internal
{
	internal sealed class PseudoChannelLifecycle
	{
		public PseudoChannelLifecycle()
		{
			_disposeRunSwitch = new OnOffSwitch();
			_startEndSwitch = new OnOffSwitch();
			_completeOrFaultDataFlowSwitch = new OnOffSwitch();
			_startBeginSwitch = new OnOffSwitch();
			_shutdownSwitch = new OnOffSwitch();
			SendCloseNotifySwitch = new OnOffSwitch();
			_disposeCompletedTcs = new PreventInliningTaskCompletionSource<object>();
			_shutdownCompletedTcs = new PreventInliningTaskCompletionSource<int>();
			// Both directions stay closed until EndStartDataFlow opens them.
			this.ReceiveAllowed = (this.SendAllowed = false);
			ChannelException = Optional<Exception>.None;
			MinOneIoSocketOperationSuccessful = false;
		}

		public bool ReceiveAllowed { get; private set; }

		public bool SendAllowed { get; set; }

		public bool MinOneIoSocketOperationSuccessful
		{
			get
			{
				return _minOneIoSocketOperationSuccessful;
			}
			set
			{
				// The close-notify switch is turned on only when the flag goes from false to true
				// while sending is still allowed. Setting true again, or setting it after sending
				// stopped, leaves the switch unchanged.
				if (!_minOneIoSocketOperationSuccessful && value == true && SendAllowed)
				{
					SendCloseNotifySwitch.On();
				}
				_minOneIoSocketOperationSuccessful = value;
			}
		}

		public Task DisposeTask
		{
			get
			{
				return _disposeCompletedTcs.Task;
			}
		}

		public void StopSending()
		{
			this.SendAllowed = false;
		}

		public void StopReceiving()
		{
			this.ReceiveAllowed = false;
		}

		public bool EndStartDataFlow()
		{
			bool flag = _startEndSwitch.On();
			// Directions are opened only when On() reports true, so a call that gets false leaves
			// SendAllowed and ReceiveAllowed untouched.
			if (flag)
			{
				this.SendAllowed = (this.ReceiveAllowed = true);
			}
			return flag;
		}

		public bool CompleteOrFaultDataFlow()
		{
			bool flag = _completeOrFaultDataFlowSwitch.On();
			// As in EndStartDataFlow, both directions are closed only when On() reports true.
			if (flag)
			{
				this.SendAllowed = (this.ReceiveAllowed = false);
			}
			return flag;
		}

		public bool BeginStartDataFlow()
		{
			return _startBeginSwitch.On();
		}

		public bool BeginShutdown()
		{
			return _shutdownSwitch.On();
		}

		public bool WasStartCalled
		{
			get
			{
				return _startEndSwitch.IsOn;
			}
		}

		public Task ShutdownTask
		{
			get
			{
				return _shutdownCompletedTcs.Task;
			}
		}

		public PreventInliningTaskCompletionSource<int> ShutdownTcs
		{
			get
			{
				return _shutdownCompletedTcs;
			}
		}

		public OnOffSwitch SendCloseNotifySwitch { get; private set; }

		public Optional<Exception> ChannelException { get; set; }

		public void StopCommunication()
		{
			StopSending();
			StopReceiving();
		}

		public bool IsFirstDisposeCall()
		{
			return _disposeRunSwitch.On();
		}

		public void ThrowIfDisposed<TObject>()
		{
			// Disposal is judged by the dispose task having completed, which only
			// CompleteDisposeTask does, not by IsFirstDisposeCall.
			if (_disposeCompletedTcs.Task.IsCompleted)
			{
				throw new ObjectDisposedException(typeof(TObject).FullName);
			}
		}

		public void ThrowIfDisposed<TObject>(string message)
		{
			if (_disposeCompletedTcs.Task.IsCompleted)
			{
				throw new ObjectDisposedException(typeof(TObject).FullName, message);
			}
		}

		public void ThrowIfSendStopped(Func<Exception, Exception> createExceptionFunc)
		{
			// The factory wraps the InvalidOperationException so each caller chooses the exception
			// type it throws.
			if (!SendAllowed)
			{
				throw createExceptionFunc(new InvalidOperationException("Could not send data. (Send) channel is invalid/disposed."));
			}
		}

		public void ThrowIfReceiveStopped(Func<Exception, Exception> createExceptionFunc)
		{
			if (!ReceiveAllowed)
			{
				throw createExceptionFunc(new InvalidOperationException("Could not receive data. (Receive) channel is invalid/disposed."));
			}
		}

		public void ThrowIfNotStartCalled(Func<Exception, Exception> createExceptionFunc)
		{
			// Only the end-of-start switch is checked, so a start that has begun but not yet ended
			// still counts as not started.
			if (!_startEndSwitch.IsOn)
			{
				throw createExceptionFunc(new InvalidOperationException("The channel is not started. Call method Start first."));
			}
		}

		public void CompleteDisposeTask()
		{
			_disposeCompletedTcs.TrySetResult(null);
		}

		public void CompleteShutdownTask()
		{
			// Sending is stopped before the task completes, so code resuming from ShutdownTask
			// finds SendAllowed false. Receiving is left as it was.
			StopSending();
			_shutdownCompletedTcs.TrySetResult(0);
		}

		private readonly OnOffSwitch _disposeRunSwitch;

		private readonly OnOffSwitch _startEndSwitch;

		private readonly OnOffSwitch _completeOrFaultDataFlowSwitch;

		private readonly PreventInliningTaskCompletionSource<object> _disposeCompletedTcs;

		private readonly OnOffSwitch _startBeginSwitch;

		private readonly OnOffSwitch _shutdownSwitch;

		private readonly PreventInliningTaskCompletionSource<int> _shutdownCompletedTcs;

		private bool _minOneIoSocketOperationSuccessful;
	}
}
