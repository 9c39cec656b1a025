/*
 * Design-time support for a ResourceLocalizer component. It offers verbs that open, save, clean
 * and close ResX files or load from a database. It also swaps in a property filter that hides
 * localized properties from code serialization. Initialize wraps the host's existing
 * ITypeDescriptorFilterService in a TypeDescriptorFilterService, and Dispose puts the original
 * back, so the two work as a pair. The verbs build the base ResX path from the active project's
 * folder, its default namespace and the component's ResourceSource. currentFileName remembers the
 * last file opened or saved, so dialogs can preselect it and skip the overwrite prompt for it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices.ComTypes;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;

using RalviRio.Core;
using RalviRio.Controls.Design;

#region Class LocalizerDesigner
internal sealed class LocalizerDesigner : System.ComponentModel.Design.ComponentDesigner {
    DesignerVerbCollection verbs;
    /// <summary>
    /// The filter service found at Initialize, kept so Dispose can restore it; it stays null when
    /// no replacement was installed.
    /// </summary>
    ITypeDescriptorFilterService existingFilter;
    const string fileFilter = "ResX Files (*.resx)|*.resx|All Files (*.*)|*.*";
    /// <summary>
    /// Path last opened or saved through these verbs; null before any file is chosen and after
    /// Close.
    /// </summary>
    string currentFileName = null;

    public LocalizerDesigner() {}

    public override void Initialize(IComponent component) {
        base.Initialize(component);

        existingFilter = GetService(typeof(ITypeDescriptorFilterService)) as ITypeDescriptorFilterService;
        
        // The replacement is installed only when the host already has a filter service, which the
        // wrapper then calls first; with none found, property filtering is left as it was.
        if (existingFilter != null) {
            IServiceContainer container = GetService( typeof(IDesignerHost) ) as IDesignerHost as IServiceContainer;
            
            // The current registration is removed first so the replacement can be added under the
            // same service type.
            container.RemoveService( typeof(ITypeDescriptorFilterService) );
            container.AddService(typeof(ITypeDescriptorFilterService), new TypeDescriptorFilterService(Component as ResourceLocalizer, existingFilter));
        }
    }

    protected override void Dispose(bool disposing) {
        // Only undoes the swap made in Initialize; clearing existingFilter keeps a second Dispose
        // call from repeating it.
        if (disposing && existingFilter != null) {
            IServiceContainer container = GetService( typeof(IDesignerHost) ) as IDesignerHost as IServiceContainer;
            
            container.RemoveService( typeof(ITypeDescriptorFilterService) );
            container.AddService(typeof(ITypeDescriptorFilterService), existingFilter);
            existingFilter = null;
        }

        base.Dispose(disposing);
    }

    public override DesignerVerbCollection Verbs {
        get
        {
            // Built once on first access and reused on later reads.
            if (verbs == null) {
                verbs = new DesignerVerbCollection();
                verbs.Add(new DesignerVerb("Open...", new EventHandler(OnOpenResX)));
                verbs.Add(new DesignerVerb("Save As...", new EventHandler(OnSaveAsResX)));
                verbs.Add(new DesignerVerb("Close", new EventHandler(OnCloseResX)));
                verbs.Add(new DesignerVerb("Clean All", new EventHandler(OnCleanAllResX)));
                verbs.Add(new DesignerVerb("Copy to Clipboard", new EventHandler(OnCopyToClipboard)));
                verbs.Add(new DesignerVerb("Paste from Clipboard", new EventHandler(OnPasteFromClipboard)));
                verbs.Add(new DesignerVerb("Open from DB ...", new EventHandler(OnOpenFromDB)));
                verbs.Add(new DesignerVerb("Open from DB (length test) ...", new EventHandler(OnOpenFromDBLengthText)));
            }
            return verbs;
        }
    }

    /// <summary>
    /// Builds the full path of the default ResX file from the active
    /// project's path and the ResourceSource property. Returns null
    /// if this fails.
    /// </summary>
    /// <returns>Full file name</returns>
    public string GetDefaultResXFileName() {
        // Example: project folder P, default namespace MyApp and ResourceSource MyApp.Forms.Main
        // leave the remainder Forms.Main. Each dot-separated part becomes a path segment, giving
        // P\Forms\Main.resx.
        try {
            string srcProjectFullPath = SolutionLocator.GetActiveProjectFullPath();
            string srcProjectDefaultNamespace = SolutionLocator.GetActiveProjectDefaultNamespace();

            string resourceSource = ((ResourceLocalizer)Component).ResourceSource;

            // The trailing dot in the check makes MyAppX.Main fail for namespace MyApp, so the
            // Substring below can drop the namespace and its dot.
            if (!resourceSource.StartsWith(srcProjectDefaultNamespace + ".")) {
                throw new Exception("The ResourceSource property has to start with the project's default namespace.");
            }

            string ret = srcProjectFullPath;
            foreach (string part in resourceSource.Substring(srcProjectDefaultNamespace.Length + 1).Split('.')) {
                ret = Path.Combine(ret, part);
            }

            ret += ".resx";

            return ret;
        } catch (Exception x) {
            MessageBox.Show(x.ToString(), "LocalizerDesigner", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return null;
        }
    }

    private void OnOpenResX(object sender, EventArgs args) {
        string fileName = null;
        string baseFileName = GetDefaultResXFileName();

        // Without a default path there is no folder to list culture files from, so a plain file
        // dialog is used instead.
        if (baseFileName == null) {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = fileFilter;
            if (dlg.ShowDialog() == DialogResult.OK) {
                fileName = dlg.FileName;
            }
        } else {
            // SelectResX returns null on Cancel, in which case nothing is opened and
            // currentFileName stays as it was.
            fileName = SelectResXDialog.SelectResX(baseFileName, "Open", currentFileName);
        }

        if (fileName != null) {
            ((ResourceLocalizer)Component).OpenResX(fileName);
            // Recorded only after OpenResX returns, so an open that throws leaves the previous
            // name in place.
            currentFileName = fileName;
        }
    }

    private void OnSaveAsResX(object sender, EventArgs args) {
        string fileName = null;
        string baseFileName = GetDefaultResXFileName();

        if (baseFileName == null) {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = GetDefaultResXFileName();
            dlg.Filter = fileFilter;
            // The dialog's own prompt is turned off because the confirmation below decides whether
            // to overwrite.
            dlg.OverwritePrompt = false;

            if (dlg.ShowDialog() == DialogResult.OK) {
                fileName = dlg.FileName;
            }
        } else {
            fileName = SelectResXDialog.SelectResX(baseFileName, "Save As", currentFileName);
        }

        if (fileName != null) {
            // Saving back to the file last opened or saved asks nothing; any other target needs OK
            // in the warning box. The comparison is an exact string match.
            if ((currentFileName != fileName) && (MessageBox.Show("Are you sure to overwrite this file?", "Overwrite?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)) {
                return;
            }

            ((ResourceLocalizer)Component).SaveResX(fileName);
            currentFileName = fileName;
        }
    }

    private void OnCloseResX(object sender, EventArgs args) {
        ((ResourceLocalizer)Component).CloseResX();
        currentFileName = null;
    }

    private void OnCleanAllResX(object sender, EventArgs args) {
        // Round-trips the base file and then each culture file through close, open and save, so
        // every file is rewritten by SaveResX. Does nothing when the default path cannot be built.
        string baseFileName = GetDefaultResXFileName();
        if (baseFileName != null) {
            // Save into the base file
            ((ResourceLocalizer)Component).CloseResX();
            ((ResourceLocalizer)Component).OpenResX(baseFileName);
            ((ResourceLocalizer)Component).SaveResX(baseFileName);

            // Save into all .xx.resx files
            string[] files = Directory.GetFiles(Path.GetDirectoryName(baseFileName), Path.GetFileNameWithoutExtension(baseFileName) + ".*.resx");
            // The pattern matches names like Main.de.resx beside the base file. CloseResX before
            // each open keeps only one file loaded at a time, and the final close leaves none
            // open.
            foreach (string file in files) {
                ((ResourceLocalizer)Component).CloseResX();
                ((ResourceLocalizer)Component).OpenResX(file);
                ((ResourceLocalizer)Component).SaveResX(file);
            }
            ((ResourceLocalizer)Component).CloseResX();
        }
    }

    private void OnCopyToClipboard(object sender, EventArgs args) {
        ((ResourceLocalizer)Component).CopyToClipboard();
    }

    private void OnPasteFromClipboard(object sender, EventArgs args) {
        ((ResourceLocalizer)Component).PasteFromClipboard();
    }

    private void OnOpenFromDB(object sender, EventArgs e) {
        // A null culture means the language dialog was dismissed, so nothing is loaded. The
        // default ResX path is passed along and is null if it could not be built.
        string culture = SelectLanguageDialog.SelectLanguage();
        if (culture != null) {
            ((ResourceLocalizer)Component).OpenFromDB(culture, GetDefaultResXFileName());
        }
    }

    /// <summary>
    /// Uses the OpenFromDB overload that takes no culture, passing only the default ResX path.
    /// </summary>
    private void OnOpenFromDBLengthText(object sender, EventArgs e) {
        ((ResourceLocalizer)Component).OpenFromDB(GetDefaultResXFileName());
    }
}
#endregion

#region Class TypeDescriptorFilterService
/// <summary>
/// Chains to the filter service it replaced, then marks the localizer's properties as hidden from
/// designer code serialization.
/// </summary>
internal sealed class TypeDescriptorFilterService : ITypeDescriptorFilterService {
    ResourceLocalizer localizer;
    ITypeDescriptorFilterService existingFilter;

    public TypeDescriptorFilterService(ResourceLocalizer localizer, ITypeDescriptorFilterService existingFilter) {
        this.localizer = localizer;
        this.existingFilter = existingFilter;
    }

    /// <summary>
    /// Example: if GetPropertyNames returns Text for a Label and the Text descriptor is not already
    /// Hidden, that descriptor is rebuilt with Hidden. The designer then stops writing Text into
    /// generated code, while the property grid still lists it.
    /// </summary>
    public bool FilterProperties(IComponent component, IDictionary properties) {
        if (existingFilter != null) {
            existingFilter.FilterProperties(component, properties);
        }

        // Components that CheckPropertyAndResourceNames rejects keep the descriptors produced by
        // the existing filter.
        if (localizer.CheckPropertyAndResourceNames(component, false)) {
            string[] localizedPropertyNames = localizer.GetPropertyNames(component);
            if (localizedPropertyNames.Length > 0) {
                // Keys are copied to an array because entries are replaced inside the loop, which
                // would break enumeration over the live Keys collection.
                string[] keys = new String[properties.Keys.Count];
                properties.Keys.CopyTo(keys, 0);

                foreach (string key in keys) {
                    foreach (string localizedPropertyName in localizedPropertyNames) {
                        if (key == localizedPropertyName) {
                            PropertyDescriptor prop = properties[key] as PropertyDescriptor;
                            if (prop != null) {
                                bool visible = prop.Attributes.Contains(DesignerSerializationVisibilityAttribute.Visible);
                                bool hidden = prop.Attributes.Contains(DesignerSerializationVisibilityAttribute.Hidden);
                                // Rebuilds only when the property is not already Hidden. The
                                // Visible entry is left out and Hidden is added, so the new
                                // descriptor carries the hidden setting.
                                if (visible || !hidden) {
                                    ArrayList attrs = new ArrayList();
                                    foreach (Attribute attr in prop.Attributes) {
                                        if (attr != DesignerSerializationVisibilityAttribute.Visible) {
                                            attrs.Add(attr);
                                        }
                                    }
                                    if (!hidden) {
                                        attrs.Add( DesignerSerializationVisibilityAttribute.Hidden );
                                    }
                                    Attribute[] finalAttrs = new Attribute[attrs.Count];
                                    attrs.CopyTo(finalAttrs);
                                    // CreateProperty makes a descriptor over the same component
                                    // type with the new attributes, and it replaces the dictionary
                                    // entry under the same key.
                                    prop = TypeDescriptor.CreateProperty( prop.ComponentType, prop, finalAttrs );
                                    properties[key] = prop;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Returning false tells the designer not to cache the filtered set, so this filter runs
        // again on later queries.
        return false;
    }

    /// <summary>
    /// Attributes and events only pass through the chained filter; nothing is changed here.
    /// </summary>
    public bool FilterAttributes(IComponent component, IDictionary attributes) {
        if (existingFilter != null) {
            existingFilter.FilterAttributes(component, attributes);
        }
        return false;
    }

    public bool FilterEvents(IComponent component, IDictionary events) {
        if (existingFilter != null) {
            existingFilter.FilterEvents(component, events);
        }
        return false;
    }
}
#endregion
