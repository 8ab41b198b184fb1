/*
 * WPF value converter that formats a bitmap Rotation as a degree label for display, for example
 * Rotate180 becomes "180°". Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace PdfSplitAndMergeWPF.Converter
{
    [ValueConversion(typeof(Rotation), typeof(string))]
    public class RotationToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string label = null;

            try
            {
                // If this cast throws, label is still null and null goes back to the binding.
                var rotation = (Rotation) value;

                switch (rotation)
                {
                    case Rotation.Rotate0:
                        label = "0";
                        break;

                    case Rotation.Rotate90:
                        label = "90";
                        break;

                    case Rotation.Rotate180:
                        label = "180";
                        break;

                    case Rotation.Rotate270:
                        label = "270";
                        break;
                }

                // Appending to a null string gives "°". So a Rotation value outside the four cases
                // still yields a label that holds only the degree sign.
                label += "°";
            }

            catch (Exception ex)
            {
            }

            return label;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Labels are display-only and are never parsed back into a Rotation.
            throw new NotSupportedException();
        }
    }
}
