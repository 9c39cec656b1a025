using System.Drawing;

namespace RalviRio.Common.Types
{
    /// <summary>
    /// A service provider's look: its name, colour, login header image and help address. Unset
    /// members keep the product's defaults.
    /// </summary>
    internal sealed class Branding
    {
        public string ClientName { get; set; }

        public Color? HighlightColor { get; set; }

        public Image LoginHeaderImage { get; set; }

        public string HelpUrl { get; set; }
    }
}
