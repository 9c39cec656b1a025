/*
 * Describes one tree node by its display text, image key, attached object and an optional child
 * list; the public Children property creates that list on first access.
 */
using System;
using System.Collections.Generic;

sealed class TreeNodeInfo : ITreeNodeInfo
{
	public TreeNodeInfo()
	{
	}
	public TreeNodeInfo(string text, string imageKey, object underlyingObject)
	{
		this._text = text;
		this._imageKey = imageKey;
		this._underlyingObject = underlyingObject;
	}
	public TreeNodeInfo(string text, string imageKey, object underlyingObject, params ITreeNodeInfo[] children)
		: this(text, imageKey, underlyingObject)
	{
		// The children are copied into a new list, so later changes to the passed array do not
		// reach this node.
		this._children = new List<ITreeNodeInfo>(children);
	}
	public TreeNodeInfo(string text, string imageKey, object underlyingObject, IEnumerable<ITreeNodeInfo> children)
		: this(text, imageKey, underlyingObject)
	{
		this._children = new List<ITreeNodeInfo>(children);
	}

	public string Text { get { return this._text; } set { this._text = value; } }
	public string ImageKey { get { return this._imageKey; } set { this._imageKey = value; } }

	public object UnderlyingObject { get { return this._underlyingObject; } set { this._underlyingObject = value; } }

	public bool HasChildren { get { return this._children != null && this._children.Count > 0; } }
	/// <summary>
	/// Returns true when children exist and throws InvalidOperationException when there are none,
	/// so callers must check HasChildren first.
	/// </summary>
	public bool ChildrenLoaded
	{
		get
		{
			if (!this.HasChildren)
			{
				throw new InvalidOperationException();
			}
			return true;
		}
	}
	public IList<ITreeNodeInfo> Children
	{
		get
		{
			if (this._children == null)
			{
				this._children = new List<ITreeNodeInfo>();
			}
			return this._children;
		}
	}
	/// <summary>
	/// Unlike the public Children property, this view does not create the list, so it yields null
	/// until one exists.
	/// </summary>
	IEnumerable<ITreeNodeInfo> ITreeNodeInfo.Children { get { return this._children; } }

	private string _text;
	private string _imageKey;
	private object _underlyingObject;
	private List<ITreeNodeInfo> _children;
}
