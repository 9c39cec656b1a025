/*
 * Two-state flag shared across threads through atomic compare-exchange on an int holding 0 or 1;
 * On and Off return true only for the call that actually flipped it.
 */
using System.Threading;

namespace Rebex.AsyncHelpers
{
	internal sealed class OnOffSwitch
	{
		public OnOffSwitch()
		{
			_switchValue = 0;
		}

		public bool IsOn => Interlocked.CompareExchange(ref _switchValue, -1, -1) == 1;

		public bool IsOff => !IsOn;

		public bool On()
		{
			return Interlocked.CompareExchange(ref _switchValue, 1, 0) == 0;
		}

		public bool Off()
		{
			return Interlocked.CompareExchange(ref _switchValue, 0, 1) == 1;
		}

		private int _switchValue;
	}
}
