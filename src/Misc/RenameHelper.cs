/*
 * Builds an output file name from an optional pattern. The pattern's placeholder tokens are
 * replaced with the base name, today's date in two formats and a zero-padded counter, and then the
 * extension is appended. Without a pattern, the result is just the base name plus the extension.
 */
using System;
using System.IO;
using PdfSplitAndMergeWPF.Resources;

namespace PdfSplitAndMergeWPF.Misc
{
    public class RenameHelper
    {
        public static string GenerateDestinationFilename(string baseFilename, string extension, string destinationFilenamePattern, int counter)
        {
            // This is the result when the pattern is null, for example "report" and ".pdf" give
            // "report.pdf".
            string destinationFilename = baseFilename + extension;

            if (destinationFilenamePattern != null)
            {
                destinationFilename = destinationFilenamePattern;



                // The base name is put in first, so any token text that appears inside the base
                // name is also replaced by the steps below.
                destinationFilename = destinationFilename.Replace(Definitions.FilenamePlaceholder, baseFilename);
                // Both dates use the current culture's formats and the time of this call; characters
                // that a file name cannot hold, such as the slash of "12/18/2026", become "-".
                destinationFilename = destinationFilename.Replace(Definitions.CurrentDate, string.Join("-", DateTime.Now.ToShortDateString().Split(Path.GetInvalidFileNameChars())));
                destinationFilename = destinationFilename.Replace(Definitions.CurrentDateLong, string.Join("-", DateTime.Now.ToLongDateString().Split(Path.GetInvalidFileNameChars())));

                // Each counter token keeps its braces, so "{n}" never matches inside "{nn}" and
                // the order of these replacements does not change the result. For example, counter
                // 7 with "{nnn}" gives "007". A counter wider than its padding keeps all its
                // digits, so 1234 with "{nn}" gives "1234".
                destinationFilename = destinationFilename.Replace(Definitions.CounterOneDigit, string.Format("{0:0}", counter));
                destinationFilename = destinationFilename.Replace(Definitions.CounterTwoDigits, string.Format("{0:00}", counter));
                destinationFilename = destinationFilename.Replace(Definitions.CounterThreeDigits, string.Format("{0:000}", counter));
                destinationFilename = destinationFilename.Replace(Definitions.CounterFourDigits, string.Format("{0:0000}", counter));
                destinationFilename = destinationFilename.Replace(Definitions.CounterFiveDigits, string.Format("{0:00000}", counter));
                destinationFilename = destinationFilename.Replace(Definitions.CounterSixDigits, string.Format("{0:000000}", counter));
                destinationFilename = destinationFilename.Replace(Definitions.CounterSevenDigits, string.Format("{0:0000000}", counter));
                destinationFilename = destinationFilename.Replace(Definitions.CounterEightDigits, string.Format("{0:00000000}", counter));
                destinationFilename = destinationFilename.Replace(Definitions.CounterNineDigits, string.Format("{0:000000000}", counter));
                destinationFilename = destinationFilename.Replace(Definitions.CounterTenDigits, string.Format("{0:0000000000}", counter));

                // The extension is added after all replacements, so tokens in it are not expanded.
                // Tokens this method does not handle, such as {title} or {width}, stay in the name
                // as written.
                destinationFilename = destinationFilename + extension;

            }

            return destinationFilename;
        }
    }
}
