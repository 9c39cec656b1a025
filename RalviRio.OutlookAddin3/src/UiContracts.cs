/*
 * Declares small UI contracts: a final check, tree-node data sources, wizard page hooks, a button
 * state enum and a command event delegate.
 */
using System.Collections.Generic;

internal interface IFinalCheck
{
    bool DoFinalCheck();
}

internal interface INodeInfoProvider
{
    IEnumerable<ITreeNodeInfo> NodeInfos { get; }
}

/// <summary>
/// HasChildren and ChildrenLoaded are separate, so a node can report children before loading them.
/// </summary>
internal interface ITreeNodeInfo
{
    string Text { get; }
    string ImageKey { get; }
    object UnderlyingObject { get; }
    bool HasChildren { get; }
    bool ChildrenLoaded { get; }
    IEnumerable<ITreeNodeInfo> Children { get; }
}

internal interface IWizardPage
{
    bool PageShowing(bool testOnly);
    bool PageAccepting();
}

internal enum ButtonState
{
    Normal,
    Pressed,
    Tracking,
    Disabled,
    Checked,
}

internal delegate void NotifyHandler(object sender, CommandEventArgs e);
