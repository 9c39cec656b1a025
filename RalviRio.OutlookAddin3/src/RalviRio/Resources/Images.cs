/*
 * Exposes the pictures shared by dialogs and controls as static Bitmap properties, each looked up
 * by name in the embedded resource set RalviRio.Resources.Images through one lazily created
 * ResourceManager. Culture, when set, selects the localized resources to search; left null, the
 * current UI culture is used.
 */
namespace RalviRio.Resources
{
    /// <summary>
    ///   Pictures shared by the dialogs and controls (Images.resx beside this file; blank placeholders).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    internal sealed class Images
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource set's name; if it does not,
                    // lookups fail with MissingManifestResourceException rather than returning
                    // null.
                    resourceMan = new global::System.Resources.ResourceManager("RalviRio.Resources.Images", typeof(Images).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each call asks the manager again and hands back the object it returns; a name missing
        /// from the resource set yields null.
        /// </summary>
        public static System.Drawing.Bitmap FramedPicture
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("FramedPicture", Culture); }
        }

        public static System.Drawing.Bitmap LoginDialogHeader
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("LoginDialogHeader", Culture); }
        }

        public static System.Drawing.Bitmap Office2007Button
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Office2007Button", Culture); }
        }

        public static System.Drawing.Bitmap ProgressIndicator
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ProgressIndicator", Culture); }
        }

        public static System.Drawing.Bitmap RalviRioHeaderSmall
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("RalviRioHeaderSmall", Culture); }
        }

        public static System.Drawing.Bitmap TreeNodeMinus
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("TreeNodeMinus", Culture); }
        }

        public static System.Drawing.Bitmap TreeNodePlus
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("TreeNodePlus", Culture); }
        }
    }
}
