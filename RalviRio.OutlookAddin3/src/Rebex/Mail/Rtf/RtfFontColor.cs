/*
 * Holds a font color's name and numeric id for an RtfModel. Equality and hashing use only the
 * name, so colors with the same name count as the same color whatever their ids.
 */
namespace Rebex.Mail.Rtf
{
    internal class RtfFontColor : RtfFontFeature
    {
        private string _fontColorName;
        private int _fontColorId;

        /// <summary>
        /// Starts with no color name and id 0.
        /// </summary>
        internal RtfFontColor(RtfModel model)
            : base(model)
        {
            _fontColorName = null;
            _fontColorId = 0;
        }

        internal RtfFontColor(string color, int colorId, RtfModel model)
            : base(model)
        {
            _fontColorName = color;
            _fontColorId = colorId;
        }

        public string FontColor
        {
            get
            {
                return _fontColorName;
            }

            set
            {
                _fontColorName = value;
            }
        }

        public int FontColorId
        {
            get
            {
                return _fontColorId;
            }

            set
            {
                _fontColorId = value;
            }
        }

        /// <summary>
        /// Two instances are equal when their color names match, including when both are null.
        /// FontColorId is not compared, so ("red", 1) equals ("red", 5).
        /// </summary>
        public override bool Equals(object o)
        {
            bool compResult = false;
            if (o is RtfFontColor && o != null)
            {
                RtfFontColor fc = (RtfFontColor)o;
                if (FontColor == fc.FontColor)
                {
                    compResult = true;
                }
            }

            return compResult;
        }

        public override int GetHashCode()
        {
            // Hashes only the name, with 0 for a null name, which keeps it consistent with Equals.
            return FontColor == null ? 0 : FontColor.GetHashCode();
        }
    }
}
