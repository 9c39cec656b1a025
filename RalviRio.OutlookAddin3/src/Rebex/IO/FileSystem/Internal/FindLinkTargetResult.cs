/*
 * Holds the result of looking up a link target: either the node that was found or an error
 * message. The two factories are the only way to build one, and each rejects null.
 */
#region Using Directives

using System;

#endregion

namespace Rebex.IO.FileSystem.Internal
{
	#region Internal Types
	internal class FindLinkTargetResult
	{
		private FindLinkTargetResult()
		{
			this.TargetNode = null;
			this.ErrorMessage = string.Empty;
		}

		/// <summary>
		/// True only for results made by FromTargetNode. Error results keep TargetNode null, while
		/// success results keep ErrorMessage as the empty string set in the constructor, never
		/// null.
		/// </summary>
		public bool HasTargetNode => this.TargetNode != null;

		public IVfsNode TargetNode { get; private set; }

		public string ErrorMessage { get; private set; }

		public static FindLinkTargetResult FromError(string errorMessage)
		{
			if (errorMessage == null)
			{
				throw new ArgumentNullException(nameof(errorMessage));
			}

			return new FindLinkTargetResult()
			{
				ErrorMessage = errorMessage,
			};
		}

		public static FindLinkTargetResult FromTargetNode(IVfsNode targetNode)
		{
			if (targetNode == null)
			{
				throw new ArgumentNullException(nameof(targetNode));
			}

			return new FindLinkTargetResult()
			{
				TargetNode = targetNode,
			};
		}
	}
	#endregion
}
