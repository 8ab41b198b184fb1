/*
 * Holds the placeholder tokens that may appear in a rename pattern. Each token is written in
 * braces, and for the counter tokens the count of n sets the zero padding. The fields are static
 * and not readonly, so assigning one changes the token that every later lookup sees.
 */
namespace PdfSplitAndMergeWPF.Resources
{
    internal class Definitions
    {
        // replacements for renaming tool
        public static string FilenamePlaceholder = "{filename}";
        /// <summary>
        /// GenerateDestinationFilename replaces only {filename}, the two current-date tokens and
        /// the counters. It leaves this token and the other document, creation, modification and
        /// size tokens unchanged.
        /// </summary>
        public static string TitlePlaceholder = "{title}";
        public static string AuthorPlaceholder = "{author}";
        public static string SubjectPlaceholder = "{subject}";
        public static string KeywordsPlaceholder = "{keywords}";
        public static string CreatorPlaceholder = "{creator}";
        public static string ProducerPlaceholder = "{producer}";
        /// <summary>
        /// The short and long forms follow the current culture's short and long date patterns when
        /// they are replaced.
        /// </summary>
        public static string CurrentDate = "{current_date}";
        public static string CurrentDateLong = "{current_date_long}";
        public static string CreationDate = "{creation_date}";
        public static string CreationDateLong = "{creation_date_long}";
        public static string ModificationDate = "{modification_date}";
        public static string ModificationDateLong = "{modification_date_long}";
        public static string WidthPlaceholder = "{width}";
        public static string HeightPlaceholder = "{height}";
        // counter
        public static string CounterOneDigit = "{n}"; // 1
        public static string CounterTwoDigits = "{nn}"; // 01
        public static string CounterThreeDigits = "{nnn}"; // 001
        public static string CounterFourDigits = "{nnnn}"; // 0001
        public static string CounterFiveDigits = "{nnnnn}"; // 00001
        public static string CounterSixDigits = "{nnnnnn}"; // 000001
        public static string CounterSevenDigits = "{nnnnnnn}"; // 0000001
        public static string CounterEightDigits = "{nnnnnnnn}"; // 00000001
        public static string CounterNineDigits = "{nnnnnnnnn}"; // 000000001
        /// <summary>
        /// Ten digits is the widest padding, and that is also the most digits a non-negative int
        /// can have, 2147483647.
        /// </summary>
        public static string CounterTenDigits = "{nnnnnnnnnn}"; // 0000000001

    }
}
