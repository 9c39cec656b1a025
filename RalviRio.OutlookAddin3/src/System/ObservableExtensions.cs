#if NET4

// emulate behavior introduced by Reactive Extensions installation (.NET 3.5 only)

namespace System
{
	using System;

	internal static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError = null, Action onCompleted = null)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (onNext == null)
				throw new ArgumentNullException("onNext");

			return source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted));
		}

		private class AnonymousObserver<T> : IObserver<T>
		{
			private readonly Action<T> _onNext;
			private readonly Action<Exception> _onError;
			private readonly Action _onCompleted;

			public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
			{
				_onNext = onNext;
				_onError = onError;
				_onCompleted = onCompleted;
			}

			public void OnNext(T value)
			{
				_onNext(value);
			}

			public void OnError(Exception error)
			{
				if (_onError != null)
					_onError(error);
			}

			public void OnCompleted()
			{
				if (_onCompleted != null)
					_onCompleted();
			}
		}
	}
}

#endif
