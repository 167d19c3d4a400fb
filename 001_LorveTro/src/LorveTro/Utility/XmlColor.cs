using System.Globalization;
using System.Windows.Media;
using System.Xml.Serialization;

namespace LorveTro.Utility
{
    /// <summary>
    ///     Defines a class that can be serialized for XML.
    /// </summary>
    public class XmlColor
    {
        #region Properties

        /// <summary>
        ///     Gets or sets the colour as a hex value
        /// </summary>
        [XmlAttribute]
        public string Value
        {
            get
            {
                // Color.ToString gives "#AARRGGBB", for example "#FF336699". The setter accepts
                // the same form.
                return color.ToString();
            }
            set
            {
                string val = value.Replace("#", "");
                // Eight hex digits parse as a two's-complement Int32, so colours with alpha FF
                // give negative numbers. A failed parse keeps the previous colour.
                if (int.TryParse(val, NumberStyles.HexNumber, null, out int n))
                {
                    color = Utils.ColorFromArgb(n);
                }
            }
        }

        #endregion

        #region Fields
        /// <summary>
        /// Opaque black until a value is parsed or a colour is supplied.
        /// </summary>
        private Color color = Color.FromRgb(0, 0, 0);
        #endregion

        #region Methods
        /// <summary>
        ///     Default contructor used for serialising.
        /// </summary>
        public XmlColor()
        {
        }

        /// <summary>
        ///     Constructor that takes a A<see cref="Color"/>
        /// </summary>
        /// <param name="c">The colour.</param>
        public XmlColor(Color c)
        {
            color = c;
        }

        /// <summary>
        ///     Implicit conversion from <see cref="XmlColor"/> to <see cref="Color"/>
        /// </summary>
        /// <param name="x">The XmlColour</param>
        public static implicit operator Color(XmlColor x)
        {
            return x.color;
        }

        /// <summary>
        ///     Implicit conversion from <see cref="Color"/> to <see cref="XmlColor"/>
        /// </summary>
        /// <param name="c">The colour</param>
        public static implicit operator XmlColor(Color c)
        {
            // Each conversion makes a new XmlColor; the Color value itself is a struct.
            return new XmlColor(c);
        }
        #endregion
    }
}
