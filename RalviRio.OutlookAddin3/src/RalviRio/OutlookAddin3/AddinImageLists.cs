/*
 * Holds two designer-built image lists of small and large glyphs, loaded from the control's
 * resource stream and keyed by file name, so that code elsewhere in the assembly can take glyphs
 * from them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RalviRio.OutlookAddin3
{
    public class AddinImageLists : UserControl
    {
        #region Construction / Destruction

        public AddinImageLists()
        {
            InitializeComponent();
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Designer generated conntrols

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Each image index is paired with the key name set in InitializeComponent, so these images
        /// can be looked up by index or by key.
        /// </summary>
        internal System.Windows.Forms.ImageList imageList16x16;
        internal System.Windows.Forms.ImageList imageList32x32;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinImageLists));
            this.imageList16x16 = new System.Windows.Forms.ImageList(this.components);
            this.imageList32x32 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageList16x16
            // 
            this.imageList16x16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16x16.ImageStream")));
            this.imageList16x16.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList16x16.Images.SetKeyName(0, "GlyphRalviRio.png");
            this.imageList16x16.Images.SetKeyName(1, "GlyphSearch.bmp");
            this.imageList16x16.Images.SetKeyName(2, "GlyphBrowse.bmp");
            this.imageList16x16.Images.SetKeyName(3, "GlyphOpen.bmp");
            this.imageList16x16.Images.SetKeyName(4, "GlyphRestore.bmp");
            this.imageList16x16.Images.SetKeyName(5, "GlyphHelp.bmp");
            this.imageList16x16.Images.SetKeyName(6, "GlyphSettings16.bmp");
            this.imageList16x16.Images.SetKeyName(7, "GlyphPrinter.bmp");
            // 
            // imageList32x32
            // 
            this.imageList32x32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList32x32.ImageStream")));
            this.imageList32x32.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList32x32.Images.SetKeyName(0, "GlyphSearch32.bmp");
            this.imageList32x32.Images.SetKeyName(1, "GlyphBrowse32.bmp");
            this.imageList32x32.Images.SetKeyName(2, "GlyphOpen32.bmp");
            this.imageList32x32.Images.SetKeyName(3, "GlyphRestore32.bmp");
            this.imageList32x32.Images.SetKeyName(4, "GlyphHelp32.bmp");
            this.imageList32x32.Images.SetKeyName(5, "GlyphSettings32.bmp");
            this.imageList32x32.Images.SetKeyName(6, "GlyphPrinter32.bmp");
            // 
            // AddinImageLists
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AddinImageLists";
            this.Size = new System.Drawing.Size(64, 64);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
