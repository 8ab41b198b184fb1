using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WatermarkCreator.Model
{
    public class TextRenderer
    {
        /// <summary>
        /// Draws the text in its font, size, weight, style, underline, colour and alignment onto a
        /// transparent bitmap just large enough for it, and saves that as PNG. Uses WPF, so it runs
        /// on the UI thread.
        /// </summary>
        public static void CreateImageFile(RallavexFormattedText text, string pngPath)
        {
            var formattedText = new FormattedText(
                text.Text,
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(new FontFamily(text.FontFamily), text.FontStyle, text.FontWeight, FontStretches.Normal),
                text.FontSize,
                new SolidColorBrush(text.ForegroundColor),
                1.0);
            if (text.Underline)
            {
                formattedText.SetTextDecorations(TextDecorations.Underline);
            }

            // The widest line sets the width; the alignment places the shorter lines within it.
            int width = Math.Max(1, (int)Math.Ceiling(formattedText.WidthIncludingTrailingWhitespace));
            int height = Math.Max(1, (int)Math.Ceiling(formattedText.Height));
            formattedText.MaxTextWidth = width;
            formattedText.TextAlignment = text.Alignment;

            var visual = new DrawingVisual();
            using (DrawingContext drawingContext = visual.RenderOpen())
            {
                drawingContext.DrawText(formattedText, new Point(0, 0));
            }
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = File.Create(pngPath))
            {
                encoder.Save(stream);
            }
        }
    }
}
