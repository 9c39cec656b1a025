using System;
using System.Drawing;
using System.Windows.Forms;
using RalviRio.Common.Types;

namespace RalviRio.Controls {
    /// <summary>
    /// Flat button in the branding's highlight colour (the product's default colour when the
    /// branding sets none) with white text; grey while disabled. The colours are applied when the
    /// control is created, after the designer code has set its properties.
    /// </summary>
    internal class BrandableButton : Button {
        protected override void OnCreateControl() {
            base.OnCreateControl();
            ApplyColors();
        }

        protected override void OnEnabledChanged(EventArgs e) {
            base.OnEnabledChanged(e);
            ApplyColors();
        }

        private void ApplyColors() {
            Color color = Enabled ? (AppInfo.ClientBranding.HighlightColor ?? AppInfo.DefaultHighlightColor) : SystemColors.ControlDark;
            FlatStyle = FlatStyle.Flat;
            BackColor = color;
            ForeColor = Color.White;
            FlatAppearance.BorderColor = color;
        }
    }
}
