/*
 * WPF value converter that turns a bitmap Rotation into a drop shadow direction in degrees, so the
 * shadow direction turns along with the rotated content. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace PdfSplitAndMergeWPF.Converter
{
    [ValueConversion(typeof(Rotation), typeof(double))]
    public class RotationToDropShadowDirectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double direction = 0;

            try
            {
                var rotation = (Rotation) value;

                switch (rotation)
                {
                    case Rotation.Rotate0:
                        direction = 0;
                        break;

                    case Rotation.Rotate90:
                        direction = 90;
                        break;

                    case Rotation.Rotate180:
                        direction = 180;
                        break;

                    case Rotation.Rotate270:
                        direction = 270;
                        break;
                }

                // Adds the 315 degree base direction to the rotation angle. For example, Rotate90
                // gives 90 + 315 = 405, because the sum is not wrapped into 0 to 360. Since this
                // line is inside the try, a failed cast returns 0 and not 315.
                direction += 315;
            }
            catch (Exception ex)
            {
            }

            return direction;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
