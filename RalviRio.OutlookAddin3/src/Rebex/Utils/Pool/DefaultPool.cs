/*
 * Pool whose create, clean-up and destroy steps come from delegates passed at construction. Only
 * create is required; the four-argument constructor chains to the two-argument one so its null
 * check still applies, and null clean-up or destroy delegates make those steps do nothing.
 */
using System;


namespace Rebex.Utils.Pool
{
	internal class DefaultPool<T>
		: Pool<T>
	{
		private readonly Action<T> _cleanUp;
		private readonly Func<T> _create;
		private readonly Action<T> _destroy;

		public DefaultPool(int maxSize, Func<T> create)
			: base(maxSize)
		{
			if (create == null)
				throw new ArgumentNullException(nameof(create));

			_create = create;
		}

		public DefaultPool(int maxSize, Func<T> create, Action<T> cleanUp, Action<T> destroy)
			: this(maxSize, create)
		{
			_cleanUp = cleanUp;
			_destroy = destroy;
		}

		protected override void CleanUp(T value)
		{
			if (_cleanUp != null)
				_cleanUp(value);
		}

		protected override T Create()
		{
			return _create();
		}

		protected override void Destroy(T value)
		{
			if (_destroy != null)
				_destroy(value);
		}
	}
}
