/*
 * Pins the rules that the batch jobs rest on by calling the static helpers and converters directly
 * with fixed inputs. It covers how output file names are built from a pattern, how an oversize
 * watermark is scaled down into an image, which FreeImage PNG save flag each compression choice
 * selects, which file extensions are accepted, and that batch messages come from the resources.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using FreeImageAPI;
using ImageToPDFLib;
using PdfSplitAndMergeWPF.Converter.BLConverter;
using PdfSplitAndMergeWPF.Enum;
using PdfSplitAndMergeWPF.Misc;
using PdfSplitAndMergeWPF.Resources;
using Xunit;

namespace IxtaNor.Tests
{
    /// <summary>
    /// The WPF-free rules that the batch jobs rest on.
    /// </summary>
    public class JobRulesTests
    {
        [Fact]
        public void OutputNameFollowsThePatternAndKeepsTheBaseNameWithoutOne()
        {
            // {nnn} pads the counter to three digits (7 gives 007), while {nn} with 1234 keeps all
            // four digits, so the digit count is a minimum width, not a limit; a null pattern
            // leaves the base name and extension as they are.
            Assert.Equal("holiday_007.png", RenameHelper.GenerateDestinationFilename("holiday", ".png", "{filename}_{nnn}", 7));
            Assert.Equal("holiday_1234.png", RenameHelper.GenerateDestinationFilename("holiday", ".png", "{filename}_{nn}", 1234));
            Assert.Equal("holiday.jpg", RenameHelper.GenerateDestinationFilename("holiday", ".jpg", null, 3));

            // The current culture is saved here and restored in finally, so pinning en-US for the
            // date check cannot leak into other tests, even when the assertion fails.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // en-US is pinned so the check runs the same on every machine; its dates contain
                // characters such as '/' that cannot appear in a file name, and the assertion
                // requires that none of them reach the result.
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal(-1, RenameHelper.GenerateDestinationFilename("holiday", ".jpg", "{filename}_{current_date}", 1).IndexOfAny(Path.GetInvalidFileNameChars()));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void WatermarkShrinksIntoTheImageKeepingItsAspect()
        {
            Size image = new Size(100, 100);
            // 400x200 overshoots the width by a factor of 4 and the height by 2, so both sides are
            // divided by 4 to give 100x50. 250x100 is divided by 2.5 to give 100x40. 30x60 already
            // fits and comes back unchanged.
            Assert.Equal(new Size(100, 50), GeometricAlgorithms.EquallyTransformLargerRectIntoSmallerRect(image, new Size(400, 200)));
            Assert.Equal(new Size(100, 40), GeometricAlgorithms.EquallyTransformLargerRectIntoSmallerRect(image, new Size(250, 100)));
            Assert.Equal(new Size(30, 60), GeometricAlgorithms.EquallyTransformLargerRectIntoSmallerRect(image, new Size(30, 60)));
            // Height overshoots by more pixels, but width by more in proportion, so width is pinned.
            Assert.Equal(new Size(50, 144), GeometricAlgorithms.EquallyTransformLargerRectIntoSmallerRect(new Size(50, 200), new Size(90, 260)));
        }

        [Fact]
        public void PngCompressionGivesTheMatchingSaveFlag()
        {
            var converter = new PngCompressionToFreeImageSaveFlagConverter();
            Assert.Equal(FREE_IMAGE_SAVE_FLAGS.PNG_Z_NO_COMPRESSION, converter.Convert(PngCompression.NoCompression));
            Assert.Equal(FREE_IMAGE_SAVE_FLAGS.PNG_Z_BEST_SPEED, converter.Convert(PngCompression.BestSpeed));
            Assert.Equal(FREE_IMAGE_SAVE_FLAGS.PNG_Z_DEFAULT_COMPRESSION, converter.Convert(PngCompression.DefaultCompression));
            Assert.Equal(FREE_IMAGE_SAVE_FLAGS.PNG_Z_BEST_COMPRESSION, converter.Convert(PngCompression.BestCompression));
        }

        [Fact]
        public void OnlyTheOfferedImageFormatsCanBeAddedAndTiffIsSplitIntoPages()
        {
            // The check goes by extension, whatever its case and whatever folder comes before it;
            // a name with no extension is refused.
            Assert.True(ImageUtilities.CheckFileFormat(@"C:\photos\IMG_1.JPG"));
            Assert.True(ImageUtilities.CheckFileFormat("scan.tiff"));
            Assert.False(ImageUtilities.CheckFileFormat("notes.txt"));
            Assert.False(ImageUtilities.CheckFileFormat("archive"));
            Assert.True(ImageUtilities.IsTifImage("scan.TIF"));
            Assert.False(ImageUtilities.IsTifImage("photo.png"));
        }

        [Fact]
        public void BatchMessagesComeFromTheProgramsResources()
        {
            Assert.Contains("3", string.Format(Strings.FilesSuccessfullyProcessed, 3));
            Assert.Contains("a.jpg", string.Format(Strings.AskOverwriteExistingFile, "a.jpg"));
            Assert.False(string.IsNullOrEmpty(Strings.DocumentsFolderName));
        }
    }
}
