/*
 * Exposes the drag-and-drop bitmaps as static properties, each fetched by name from the embedded
 * resource set RalviRio.OutlookAddin3.Properties.Resources through one lazily created
 * ResourceManager, with Culture choosing which localized resources are searched.
 */
namespace RalviRio.OutlookAddin3.Properties
{
    /// <summary>
    ///   The restore pane's drag-and-drop pictures (Resources.resx beside this file; blank placeholders).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    internal sealed class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use and then reused by every property below.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("RalviRio.OutlookAddin3.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each getter asks the manager again; a name missing from the resource set yields null,
        /// and an entry that is not a Bitmap throws InvalidCastException.
        /// </summary>
        public static System.Drawing.Bitmap DragDropHover
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("DragDropHover", Culture); }
        }

        public static System.Drawing.Bitmap DragDropMessageIcon
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("DragDropMessageIcon", Culture); }
        }

        public static System.Drawing.Bitmap DragDropPressed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("DragDropPressed", Culture); }
        }
    }
}
