/*
 * Holds a font's name and numeric font id for an RtfModel. Only the name takes part in equality
 * and hashing, so fonts with the same name match whatever their ids.
 */
namespace Rebex.Mail.Rtf
{
    internal class RtfFontType : RtfFontFeature
    {
        private string _fontTypeName;
        private int _fontId;

        /// <summary>
        /// Leaves the name null and the id at its default of 0.
        /// </summary>
        internal RtfFontType(RtfModel model)
            : base(model)
        {
            _fontTypeName = null;
        }

        public string FontType
        {
            get
            {
                return _fontTypeName;
            }

            set
            {
                _fontTypeName = value;
            }
        }

        public int FontId
        {
            get
            {
                return _fontId;
            }

            set
            {
                _fontId = value;
            }
        }

        internal RtfFontType(string fontTypeName, int fontId, RtfModel model)
            : base(model)
        {
            _fontTypeName = fontTypeName;
            _fontId = fontId;
        }

        /// <summary>
        /// Equal when the font names match, including when both are null. FontId is ignored, so
        /// ("Arial", 0) equals ("Arial", 3).
        /// </summary>
        public override bool Equals(object o)
        {
            bool compResult = false;
            if (o is RtfFontType && o != null)
            {
                RtfFontType ft = (RtfFontType)o;
                if (FontType == ft.FontType)
                {
                    compResult = true;
                }
            }

            return compResult;
        }

        /// <summary>
        /// Uses only the name, with 0 for null, in step with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return FontType == null ? 0 : FontType.GetHashCode();
        }
    }
}
