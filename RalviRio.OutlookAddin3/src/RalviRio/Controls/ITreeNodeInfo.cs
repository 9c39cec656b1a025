/*
 * Supplies a tree node's text, image key, backing object and children, and says whether children
 * exist and are already loaded.
 */
using System.Collections.Generic;

namespace RalviRio.Controls {
  public interface ITreeNodeInfo {
    string Text { get; }
    string ImageKey { get; }
    object UnderlyingObject { get; }
    bool HasChildren { get; }
    bool ChildrenLoaded { get; }
    IEnumerable<ITreeNodeInfo> Children { get; }
  }
}
