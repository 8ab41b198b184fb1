using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

namespace WatermarkCreator.Model
{
    /// <summary>
    /// The overlay text and its style. It is written into job files by XmlSerializer, which cannot
    /// write the WPF font and colour structures: those go through their names instead.
    /// </summary>
    public class RallavexFormattedText
    {
        public string Text { get; set; }

        public string FontFamily { get; set; }

        public double FontSize { get; set; }

        [XmlIgnore]
        public FontWeight FontWeight { get; set; }

        [XmlIgnore]
        public FontStyle FontStyle { get; set; }

        public TextAlignment Alignment { get; set; }

        [XmlIgnore]
        public Color ForegroundColor { get; set; }

        public bool Underline { get; set; }

        [XmlElement("FontWeight")]
        public string FontWeightName
        {
            get { return new FontWeightConverter().ConvertToInvariantString(FontWeight); }
            set { FontWeight = (FontWeight)new FontWeightConverter().ConvertFromInvariantString(value); }
        }

        [XmlElement("FontStyle")]
        public string FontStyleName
        {
            get { return new FontStyleConverter().ConvertToInvariantString(FontStyle); }
            set { FontStyle = (FontStyle)new FontStyleConverter().ConvertFromInvariantString(value); }
        }

        [XmlElement("ForegroundColor")]
        public string ForegroundColorName
        {
            get { return new ColorConverter().ConvertToInvariantString(ForegroundColor); }
            set { ForegroundColor = (Color)ColorConverter.ConvertFromString(value); }
        }
    }
}
