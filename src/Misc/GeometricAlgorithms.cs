using System;
using System.Drawing;

namespace PdfSplitAndMergeWPF.Misc
{
    /// <summary>
    /// Shrinks a watermark size to fit a destination size while keeping the watermark's aspect
    /// ratio; it never enlarges.
    /// </summary>
    public class GeometricAlgorithms
    {
        /// <summary>
        ///     Equally transforms a larger rectangle into a smaller rectangle.
        ///     Obtain a reduced rectangle from the larger rectangle by reducing the smaller size of the
        ///     two to the transform size and decreasing the larger size in proportion to the original aspect ratio.
        /// </summary>
        /// <param name="destWidth">Width of the destination rectangle.</param>
        /// <param name="destHeight">Height of the destination rectangle.</param>
        /// <param name="watermarkWidth">Width of the watermark image.</param>
        /// <param name="watermarkHeight">Height of the watermark image.</param>
        /// <param name="newWidth">New Width (output).</param>
        /// <param name="newHeight">New Height (output).</param>
        [Obsolete]
        public static void EquallyTransformLargerRectIntoSmallerRect(int destWidth, int destHeight, int watermarkWidth, int watermarkHeight, ref int newWidth, ref int newHeight)
        {
            // When the watermark already fits, the ref outputs keep the values the caller passed
            // in.
            double aspect = (double)watermarkWidth / watermarkHeight;

            if (watermarkWidth > destWidth && watermarkHeight > destHeight) // both sides must be shrinked
            {
                int widthDiff = watermarkWidth - destWidth;
                int heightDiff = watermarkHeight - destHeight;

                // The side that overshoots more in proportion to the destination is pinned to it,
                // and the other side follows the aspect ratio. Example: dest 100x100, watermark
                // 400x200: widthDiff 300 / 100 > heightDiff 100 / 100, so width 100 and height
                // 100 / 2.0 = 50.
                if ((double)widthDiff / destWidth > (double)heightDiff / destHeight)
                {
                    newWidth = destWidth;
                    newHeight = (int)(newWidth / aspect);

                    return;
                }
                else
                {
                    newHeight = destHeight;
                    newWidth = (int)(aspect * newHeight);

                    return;
                }
            }

            if (watermarkWidth > destWidth) // shrink width
            {
                newWidth = destWidth;
                newHeight = (int)(newWidth / aspect);
                return;
            }

            if (watermarkHeight > destHeight) // shrink height
            {
                newHeight = destHeight;
                newWidth = (int)(aspect * newHeight);
            }
        }

        public static Size EquallyTransformLargerRectIntoSmallerRect(Size dest, Size watermark)
        {
            // Starts as a copy of the watermark size, so a watermark that already fits is returned
            // unchanged.
            Size newSize = new Size(watermark.Width, watermark.Height);

            // The double cast avoids integer division; a 400x200 watermark gives aspect 2.0.
            double aspect = (double)watermark.Width / watermark.Height;

            if (watermark.Width > dest.Width && watermark.Height > dest.Height) // both sides must be shrinked
            {
                int widthDiff = watermark.Width - dest.Width;
                int heightDiff = watermark.Height - dest.Height;

                if ((double)widthDiff / dest.Width > (double)heightDiff / dest.Height)
                {
                    newSize.Width = dest.Width;
                    // The int cast truncates: width 100 with aspect 3.0 gives height 33.
                    newSize.Height = (int)(newSize.Width / aspect);
                }
                else
                {
                    newSize.Height = dest.Height;
                    newSize.Width = (int)(aspect * newSize.Height);
                }
            }
            else if (watermark.Width > dest.Width) // shrink width
            {
                newSize.Width = dest.Width;
                newSize.Height = (int)(newSize.Width / aspect);
            }
            else if (watermark.Height > dest.Height) // shrink height
            {
                newSize.Height = dest.Height;
                newSize.Width = (int)(aspect * newSize.Height);
            }

            return newSize;
        }
    }
}
