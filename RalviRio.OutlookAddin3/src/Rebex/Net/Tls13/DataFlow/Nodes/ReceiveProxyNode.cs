/*
 * Supplies a record-fragment function that ignores its request and completes at once with an empty
 * byte view.
 */
using System;
using System.Threading.Tasks;
using Rebex.Net.Tls13.DataFlow;
using Rebex.Net.Tls13.Utils;
using Rebex.Tasks;
using Rebex.Utils;

namespace Rebex.Net.Tls13.DataFlow.Nodes {
	internal static class ReceiveProxyNode {
		public static Func<ReceiveDataRequest, Task<ArrayView<byte>>> InitProcessRecordFragmentsFunc() {
			return request => ArrayView<byte>.Empty.AsTask(); 
		}
	}
}
