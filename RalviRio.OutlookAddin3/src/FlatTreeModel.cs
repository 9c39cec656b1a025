/*
 * Keeps node infos in a list that callers fill directly, and the interface view returns that same
 * list.
 */
using System.Collections.Generic;

sealed class FlatTreeModel : INodeInfoProvider
{
	public List<ITreeNodeInfo> NodeInfos { get { return this._nodeInfos; } }
	IEnumerable<ITreeNodeInfo> INodeInfoProvider.NodeInfos { get { return this._nodeInfos; } }

	private List<ITreeNodeInfo> _nodeInfos = new List<ITreeNodeInfo>();
}
