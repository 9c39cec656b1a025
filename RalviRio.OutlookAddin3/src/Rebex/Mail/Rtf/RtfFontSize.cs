/*
 * Holds a font size for an RtfModel, using -1 to mean "not set". It turns the size into a CSS
 * font-size declaration, with a scaled-down size for subscript text.
 */
namespace Rebex.Mail.Rtf
{
    using System;

    internal class RtfFontSize : RtfFontFeature
    {
        private int _fontSize;

        internal RtfFontSize(RtfModel model)
            : base(model)
        {
            // -1 is the marker for "no size given", which GetCssFormat checks for.
            _fontSize = -1;
        }

        internal RtfFontSize(int fontSize, RtfModel model)
            : base(model)
        {
            // Zero or negative sizes are stored as the unset marker -1.
            if (fontSize <= 0)
            {
                _fontSize = -1;
            }
            else
            {
                _fontSize = fontSize;
            }
        }

        internal int FontSize
        {
            get
            {
                return _fontSize;
            }

            // Unlike the constructor, the setter stores any value as it is, so 0 or negatives are
            // not turned into -1 here.
            set
            {
                _fontSize = value;
            }
        }

        internal string GetCssFormat()
        {
            return GetCssFormat(false);
        }

        /// <summary>
        /// An unset size falls back to 12pt only for subscript. Otherwise an unset size produces no
        /// CSS at all.
        /// </summary>
        internal string GetCssFormat(bool subscript)
        {
            double fSize;
            if (FontSize == -1)
            {
                fSize = 12.0;
            }
            else
            {
                fSize = FontSize;
            }

            // Returning empty lets the caller leave the size out, so inherited or default sizing
            // applies.
            if (FontSize == -1 && !subscript)
            {
                return string.Empty;
            }

            if (subscript)
            {
                // Subscript uses 60% of the size, rounded to one decimal. An unset size gives 12 *
                // 0.6 = 7.2, so the output is "font-size:7.2pt;". A size of 11 gives 6.6.
                fSize = Math.Round(fSize *= 0.6, 1);
            }

            return StringUtil.Format("font-size:{0}pt;", fSize);
        }

        public override bool Equals(object o)
        {
            bool compResult = false;
            if (o is RtfFontSize && o != null)
            {
                RtfFontSize fs = (RtfFontSize)o;
                if (FontSize == fs.FontSize)
                {
                    compResult = true;
                }
            }

            return compResult;
        }

        public override int GetHashCode()
        {
            return FontSize.GetHashCode();
        }
    }
}
