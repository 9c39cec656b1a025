/*
 * Adds a design-time verb that walks the designed control and all of its nested children. Each
 * Button it finds is reset to the system control colour with the visual-style background turned
 * on. The verb collection is built on the first read of Verbs and reused after that. The handler
 * starts the walk at ParentComponent cast to Control.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

internal sealed class FixupControlsDesigner : System.ComponentModel.Design.ComponentDesigner {
    private DesignerVerbCollection _verbs;

    public FixupControlsDesigner() {}

    private Control GetControl() {
        return (Control)ParentComponent;
    }

    public override DesignerVerbCollection Verbs {
        get
        {
            if (_verbs == null) {
                _verbs = new DesignerVerbCollection();
                _verbs.Add(new DesignerVerb("Fixup All Controls", new EventHandler(OnFixupAllControls)));
            }
            return _verbs;
        }
    }

    public void OnFixupAllControls(object sender, EventArgs e) {
        FixupControl(GetControl());
    }

    /// <summary>
    /// Depth-first: the control itself is handled before its Controls collection, so buttons at any
    /// nesting depth are reached.
    /// </summary>
    public static void FixupControl(Control control) {
        Button button = control as Button;
        if (button != null) {
            button.BackColor = SystemColors.Control;
            button.UseVisualStyleBackColor = true;
        }

        foreach (Control child in control.Controls) {
            FixupControl(child);
        }
    }
}
