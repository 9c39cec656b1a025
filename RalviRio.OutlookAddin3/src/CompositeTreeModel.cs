/*
 * Joins the node infos of several providers into one lazily built sequence, in the order the
 * providers were passed.
 */
using System;
using System.Collections.Generic;

sealed class CompositeTreeModel : INodeInfoProvider
{
	public IEnumerable<ITreeNodeInfo> NodeInfos
	{
		get
		{
			// Each enumeration re-reads every provider, so entries added to a provider later are
			// included.
			foreach (var currentTreeModel in this._treeModels)
			{
				foreach (var childNodeInfo in currentTreeModel.NodeInfos)
				{
					yield return childNodeInfo;
				}
			}
		}
	}

	public CompositeTreeModel(params INodeInfoProvider[] treeModels)
	{
		if (treeModels == null)
		{
			throw new ArgumentNullException("treeModels");
		}

		this._treeModels = treeModels;
	}

	private INodeInfoProvider[] _treeModels;
}
