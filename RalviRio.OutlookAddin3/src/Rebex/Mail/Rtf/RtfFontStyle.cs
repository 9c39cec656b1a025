/*
 * Records which character decorations are on for an RtfModel run, as ten independent flags. Bold,
 * italics, underline, strike, double strike, highlight, subscript, superscript, emboss and engrave
 * can each be set or cleared on their own. Two styles are equal only when every flag matches, and
 * the hash is built from the same ten flags. That lets styles be compared or used as keys when
 * deciding whether neighbouring text shares formatting.
 */
namespace Rebex.Mail.Rtf
{
    internal class RtfFontStyle : RtfFontFeature
    {
        /// <summary>
        /// All ten flags start false because the constructor sets none of them, so a new style
        /// means plain text.
        /// </summary>
        private bool _bold;
        private bool _underline;
        private bool _italics;
        private bool _strike;
        private bool _doubleStrike;
        private bool _highlighted;
        private bool _subscript;
        private bool _superscript;
        private bool _emboss;
        private bool _engrave;

        /// <summary>
        /// Enum Decoration
        /// </summary>
        internal enum Decoration
        {
            /// <summary>
            /// The italics
            /// </summary>
            Italics,
            /// <summary>
            /// The underline
            /// </summary>
            Underline,
            /// <summary>
            /// The bold
            /// </summary>
            Bold,
            /// <summary>
            /// The strike
            /// </summary>
            Strike,
            /// <summary>
            /// The high lighted
            /// </summary>
            HighLighted,
            /// <summary>
            /// The subscript
            /// </summary>
            Subscript,
            /// <summary>
            /// The superscript
            /// </summary>
            Superscript,
            /// <summary>
            /// The emboss
            /// </summary>
            Emboss,
            /// <summary>
            /// The engrave
            /// </summary>
            Engrave
        }

        /// <summary>
        /// Sets only the model. Every decoration starts off.
        /// </summary>
        internal RtfFontStyle(RtfModel model)
            : base(model)
        {
        }

        public bool Bold
        {
            get
            {
                return _bold;
            }

            set
            {
                _bold = value;
            }
        }

        public bool Italics
        {
            get
            {
                return _italics;
            }

            set
            {
                _italics = value;
            }
        }

        public bool Underline
        {
            get
            {
                return _underline;
            }

            set
            {
                _underline = value;
            }
        }

        public bool Strike
        {
            get
            {
                return _strike;
            }

            set
            {
                _strike = value;
            }
        }

        /// <summary>
        /// Stored separately from Strike. Equals compares both, so a style with only DoubleStrike
        /// set differs from one with only Strike set.
        /// </summary>
        public bool DoubleStrike
        {
            get
            {
                return _doubleStrike;
            }

            set
            {
                _doubleStrike = value;
            }
        }

        public bool HighLighted
        {
            get
            {
                return _highlighted;
            }

            set
            {
                _highlighted = value;
            }
        }

        /// <summary>
        /// Nothing here stops Subscript and Superscript from both being true. Each is just stored
        /// and compared on its own.
        /// </summary>
        public bool Subscript
        {
            get
            {
                return _subscript;
            }

            set
            {
                _subscript = value;
            }
        }

        public bool Superscript
        {
            get
            {
                return _superscript;
            }

            set
            {
                _superscript = value;
            }
        }

        public bool Emboss
        {
            get
            {
                return _emboss;
            }

            set
            {
                _emboss = value;
            }
        }

        public bool Engrave
        {
            get
            {
                return _engrave;
            }

            set
            {
                _engrave = value;
            }
        }

        /// <summary>
        /// Returns false for null or for any object that is not an RtfFontStyle. Otherwise it
        /// compares all ten flags one by one, and a single difference, such as Emboss alone, makes
        /// the styles unequal.
        /// </summary>
        public override bool Equals(object o)
        {
            var toCompare = o as RtfFontStyle;
            if (toCompare == null)
            {
                return false;
            }

            return Bold == toCompare.Bold
                    && Italics == toCompare.Italics
                    && Underline == toCompare.Underline
                    && Strike == toCompare.Strike
                    && DoubleStrike == toCompare.DoubleStrike
                    && HighLighted == toCompare.HighLighted
                    && Subscript == toCompare.Subscript
                    && Superscript == toCompare.Superscript
                    && Emboss == toCompare.Emboss
                    && Engrave == toCompare.Engrave;
        }

        /// <summary>
        /// XORs the hashes of the same ten flags that Equals compares, so equal styles always get
        /// equal hashes. Different styles can still collide, because XOR cancels matching pairs.
        /// For example, Bold alone and Italics alone give the same hash, so Equals makes the final
        /// decision.
        /// </summary>
        public override int GetHashCode()
        {
            return Bold.GetHashCode()
                    ^ Italics.GetHashCode()
                    ^ Underline.GetHashCode()
                    ^ Strike.GetHashCode()
                    ^ DoubleStrike.GetHashCode()
                    ^ HighLighted.GetHashCode()
                    ^ Subscript.GetHashCode()
                    ^ Superscript.GetHashCode()
                    ^ Emboss.GetHashCode()
                    ^ Engrave.GetHashCode();
        }
    }
}
