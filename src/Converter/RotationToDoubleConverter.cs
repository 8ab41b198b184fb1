/*
 * WPF value converter that turns a bitmap Rotation into its angle in degrees, so a one-way binding
 * can feed a numeric angle such as a rotate transform's. Converting back is not supported and
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace PdfSplitAndMergeWPF.Converter
{
    [ValueConversion(typeof(Rotation), typeof(double))]
    public class RotationToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This 0 is what the binding gets when the cast below throws, because the empty catch
            // leaves degrees unchanged.
            double degrees = 0;

            try
            {
                var rotation = (Rotation) value;

                switch (rotation)
                {
                    case Rotation.Rotate0:
                        degrees = 0;
                        break;

                    case Rotation.Rotate90:
                        degrees = 90;
                        break;

                    case Rotation.Rotate180:
                        degrees = 180;
                        break;

                    case Rotation.Rotate270:
                        degrees = 270;
                        break;
                }
            }

            catch (Exception ex)
            {
            }

            return degrees;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Degrees are never mapped back to a Rotation, so any binding that writes back to the
            // source through this converter throws here.
            throw new NotSupportedException();
        }
    }
}
