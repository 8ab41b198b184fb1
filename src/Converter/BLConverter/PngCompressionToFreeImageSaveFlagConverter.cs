/*
 * Maps the program's PngCompression choice onto the FreeImage save flag that sets the zlib level
 * when a PNG is written, so the chosen setting can be passed to a FreeImage save call.
 */
using System;
using FreeImageAPI;
using PdfSplitAndMergeWPF.Enum;

namespace PdfSplitAndMergeWPF.Converter.BLConverter
{
    public class PngCompressionToFreeImageSaveFlagConverter
    {
        public FREE_IMAGE_SAVE_FLAGS Convert(PngCompression pngCompression)
        {
            // Starts at 0, and stays 0 for any PngCompression value that none of the four cases
            // below matches.
            FREE_IMAGE_SAVE_FLAGS flag = 0;

            switch (pngCompression)
            {
                case PngCompression.BestSpeed:
                    flag = FREE_IMAGE_SAVE_FLAGS.PNG_Z_BEST_SPEED;
                    break;

                case PngCompression.DefaultCompression:
                    flag = FREE_IMAGE_SAVE_FLAGS.PNG_Z_DEFAULT_COMPRESSION;
                    break;

                case PngCompression.NoCompression:
                    flag = FREE_IMAGE_SAVE_FLAGS.PNG_Z_NO_COMPRESSION;
                    break;

                case PngCompression.BestCompression:
                    flag = FREE_IMAGE_SAVE_FLAGS.PNG_Z_BEST_COMPRESSION;
                    break;
            }

            return flag;
        }
    }
}
