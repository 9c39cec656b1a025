using System.Linq;
using System.Text;

namespace Rebex.Mail.Rtf
{
    /// <summary>
    /// Represents a color entry of an RTF color table.
    /// </summary>
    class RtfColorTableElement
    {
        string _name;
        int _red;
        int _green;
        int _blue;
        int _tint;
        int _shade;

        /// <summary>
        /// Initializes a new instance of the <see cref="RtfColorTableElement"/>
        /// with specified name, red, green, blue, tint and shade values.
        /// </summary>
        /// <param name="name">The name of element.</param>
        /// <param name="red">The red value.</param>
        /// <param name="green">The green value.</param>
        /// <param name="blue">The blue value.</param>
        /// <param name="tint">The tint value.</param>
        /// <param name="shade">The shade value.</param>
        public RtfColorTableElement(string name, int red, int green, int blue, int tint, int shade)
        {
            // Fields are assigned directly, so the constructor stores values as given; only the
            // property setters clamp to 0–255.
            _name = name;
            _red = red;
            _green = green;
            _blue = blue;
            _tint = tint;
            _shade = shade;
        }

        /// <summary>
        /// Gets or sets the color name.
        /// </summary>
        /// <value>
        /// The name of color.
        /// </value>
        public string Name { get { return _name; } set { _name = value; } }
        
        /// <summary>
        /// Gets or sets the red value from range: 0 - 255.
        /// <remarks>
        /// If the value is less than 0, returns 0.
        /// If the value exceeds 255, returns 255.
        /// </remarks>
        /// </summary>
        /// <value>
        /// The red value.
        /// </value>
        public int Red { get { return _red; } set { _red = trimTo8Bits(value); } }
        
        /// <summary>
        /// Gets or sets the green value from range: 0 - 255.
        /// <remarks>
        /// If the value is less than 0, returns 0.
        /// If the value exceeds 255, returns 255.
        /// </remarks>
        /// </summary>
        /// <value>
        /// The green value.
        /// </value>
        public int Green { get { return _green; } set { _green = trimTo8Bits(value); } }
        
        /// <summary>
        /// Gets or sets the blue value from range: 0 - 255.
        /// <remarks>
        /// If the value is less than 0, returns 0.
        /// If the value exceeds 255, returns 255.
        /// </remarks>
        /// </summary>
        /// <value>
        /// The blue value.
        /// </value>
        public int Blue { get { return _blue; } set { _blue = trimTo8Bits(value); } }

        /// <summary>
        /// Gets or sets the tint value from range: 0 - 255.
        /// </summary>
        /// <value>
        /// The tint value.
        /// </value>
        public int Tint { get { return _tint; } set { _tint = trimTo8Bits(value); } }

        /// <summary>
        /// Gets or sets the shade value from range: 0 - 255.
        /// </summary>
        /// <value>
        /// The shade value.
        /// </value>
        public int Shade { get { return _shade; } set { _shade = trimTo8Bits(value); } }

        string ConvertRgbColorToHexa()
        {
            // Each channel becomes two uppercase hex digits, so red 255, green 128, blue 0 gives
            // "FF8000". The result is six digits only while every channel is within 0–255. Tint
            // and shade are not part of the output.
            return (Red.ToString("X2") + Green.ToString("X2") + Blue.ToString("X2"));
        }

        /// <summary>
        /// Converts to CSS class
        /// </summary>
        /// <returns>CSS class definition.</returns>
        public string ConvertToCss()
        {
            StringBuilder returned = new StringBuilder();
            // A null name concatenates as an empty string. For name "cf1" and the colour above,
            // this gives ".cf1\t{color: #FF8000;}".
            returned.Append("." + Name + "\t{color: #" + ConvertRgbColorToHexa() + ";}");
            return returned.ToString();
        }

        /// <summary>
        /// Converts to css.
        /// </summary>
        /// <returns>CSS</returns>
        internal string ConvertToInlineCss()
        {
            // Unlike the class form, no '#' is prepended, so the colour above gives "FF8000;".
            return ConvertRgbColorToHexa() + ";";
        }

        /// <summary>
        /// Clamps to the byte range used by the colour setters, for example -5 becomes 0 and 300
        /// becomes 255.
        /// </summary>
        int trimTo8Bits(int value)
        {
            if (value < 0)
                return 0;
            if (value > 255)
                return 255;
            return value;
        }
    }
}
