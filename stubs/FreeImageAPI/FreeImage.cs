// Stand-in for FreeImageAPI, the .NET binding of the native FreeImage library: only the members
// that IxtaNor calls. Each call is handed on to the native library ("FreeImage": FreeImage.dll
// on Windows) by P/Invoke; the signatures and values are those of FreeImage.h.
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace FreeImageAPI
{
    /// <summary>
    /// Handle of a native FreeImage bitmap.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FIBITMAP
    {
        private IntPtr data;

        public bool IsNull
        {
            get { return data == IntPtr.Zero; }
        }

        public void SetNull()
        {
            data = IntPtr.Zero;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RGBQUAD
    {
        public byte rgbBlue;
        public byte rgbGreen;
        public byte rgbRed;
        public byte rgbReserved;

        public RGBQUAD(Color color)
        {
            rgbBlue = color.B;
            rgbGreen = color.G;
            rgbRed = color.R;
            rgbReserved = color.A;
        }
    }

    public enum FREE_IMAGE_FORMAT
    {
        FIF_UNKNOWN = -1,
        FIF_BMP = 0,
        FIF_JPEG = 2,
        FIF_PNG = 13,
        FIF_GIF = 25
    }

    public enum FREE_IMAGE_FILTER
    {
        FILTER_BOX = 0,
        FILTER_BICUBIC = 1,
        FILTER_BILINEAR = 2,
        FILTER_BSPLINE = 3,
        FILTER_CATMULLROM = 4,
        FILTER_LANCZOS3 = 5
    }

    [Flags]
    public enum FREE_IMAGE_SAVE_FLAGS
    {
        DEFAULT = 0,
        PNG_Z_BEST_SPEED = 0x0001,
        PNG_Z_DEFAULT_COMPRESSION = 0x0006,
        PNG_Z_BEST_COMPRESSION = 0x0009,
        PNG_Z_NO_COMPRESSION = 0x0100,
        JPEG_BASELINE = 0x40000
    }

    public enum FREE_IMAGE_QUANTIZE
    {
        FIQ_WUQUANT = 0
    }

    public enum FREE_IMAGE_COLOR_CHANNEL
    {
        FICC_ALPHA = 4
    }

    [Flags]
    public enum FREE_IMAGE_COLOR_OPTIONS
    {
        FICO_RGB = 0x00,
        FICO_RGBA = 0x01
    }

    public static class FreeImage
    {
        private const string FreeImageLibrary = "FreeImage";

        // The wide-character entry points exist only in the Windows build of the library.
        private static readonly bool UseWidePaths = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Loads a bitmap, finding its format from the file's content, else from its name.
        /// </summary>
        public static FIBITMAP LoadEx(string filename)
        {
            // Unlike FreeImageAPI's LoadEx, which throws FileNotFoundException when the file does
            // not exist, this stub goes straight to the native calls, so a missing file ends in a
            // null handle rather than an exception.
            FREE_IMAGE_FORMAT format = UseWidePaths ? GetFileTypeU(filename, 0) : GetFileType(filename, 0);
            if (format == FREE_IMAGE_FORMAT.FIF_UNKNOWN)
            {
                format = UseWidePaths ? GetFIFFromFilenameU(filename) : GetFIFFromFilename(filename);
            }
            return UseWidePaths ? LoadU(format, filename, 0) : Load(format, filename, 0);
        }

        public static bool Save(FREE_IMAGE_FORMAT fif, FIBITMAP dib, string filename, int flags)
        {
            return UseWidePaths ? SaveU(fif, dib, filename, flags) : SaveA(fif, dib, filename, flags);
        }

        public static bool Save(FREE_IMAGE_FORMAT fif, FIBITMAP dib, string filename, FREE_IMAGE_SAVE_FLAGS flags)
        {
            return Save(fif, dib, filename, (int)flags);
        }

        /// <summary>
        /// Pads the bitmap on each side with the given colour (a negative value crops).
        /// </summary>
        public static FIBITMAP EnlargeCanvas<T>(FIBITMAP dib, int left, int top, int right, int bottom, T? color, FREE_IMAGE_COLOR_OPTIONS options) where T : struct
        {
            IntPtr colorPointer = IntPtr.Zero;
            try
            {
                if (color.HasValue)
                {
                    colorPointer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
                    Marshal.StructureToPtr(color.Value, colorPointer, false);
                }
                return EnlargeCanvas(dib, left, top, right, bottom, colorPointer, options);
            }
            finally
            {
                Marshal.FreeHGlobal(colorPointer);
            }
        }

        /// <summary>
        /// Lays the 32-bit foreground over the background, or over appBkColor when it is given.
        /// </summary>
        public static FIBITMAP Composite(FIBITMAP fg, bool useFileBkg, RGBQUAD? appBkColor, FIBITMAP bg)
        {
            if (!appBkColor.HasValue)
            {
                return Composite(fg, useFileBkg, IntPtr.Zero, bg);
            }
            RGBQUAD background = appBkColor.Value;
            GCHandle handle = GCHandle.Alloc(background, GCHandleType.Pinned);
            try
            {
                return Composite(fg, useFileBkg, handle.AddrOfPinnedObject(), bg);
            }
            finally
            {
                handle.Free();
            }
        }

        public static FIBITMAP Rotate(FIBITMAP dib, double angle)
        {
            return Rotate(dib, angle, IntPtr.Zero);
        }

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetFileType")]
        private static extern FREE_IMAGE_FORMAT GetFileType(string filename, int size);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetFileTypeU", CharSet = CharSet.Unicode)]
        private static extern FREE_IMAGE_FORMAT GetFileTypeU(string filename, int size);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetFIFFromFilename")]
        private static extern FREE_IMAGE_FORMAT GetFIFFromFilename(string filename);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetFIFFromFilenameU", CharSet = CharSet.Unicode)]
        private static extern FREE_IMAGE_FORMAT GetFIFFromFilenameU(string filename);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_Load")]
        private static extern FIBITMAP Load(FREE_IMAGE_FORMAT fif, string filename, int flags);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_LoadU", CharSet = CharSet.Unicode)]
        private static extern FIBITMAP LoadU(FREE_IMAGE_FORMAT fif, string filename, int flags);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_Save")]
        private static extern bool SaveA(FREE_IMAGE_FORMAT fif, FIBITMAP dib, string filename, int flags);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_SaveU", CharSet = CharSet.Unicode)]
        private static extern bool SaveU(FREE_IMAGE_FORMAT fif, FIBITMAP dib, string filename, int flags);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_EnlargeCanvas")]
        private static extern FIBITMAP EnlargeCanvas(FIBITMAP src, int left, int top, int right, int bottom, IntPtr color, FREE_IMAGE_COLOR_OPTIONS options);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_Composite")]
        private static extern FIBITMAP Composite(FIBITMAP fg, bool useFileBkg, IntPtr appBkColor, FIBITMAP bg);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_Rotate")]
        private static extern FIBITMAP Rotate(FIBITMAP dib, double angle, IntPtr bkcolor);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_Unload")]
        public static extern void Unload(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetWidth")]
        public static extern uint GetWidth(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetHeight")]
        public static extern uint GetHeight(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetBPP")]
        public static extern uint GetBPP(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_Rescale")]
        public static extern FIBITMAP Rescale(FIBITMAP dib, int dst_width, int dst_height, FREE_IMAGE_FILTER filter);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_FlipHorizontal")]
        public static extern bool FlipHorizontal(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_FlipVertical")]
        public static extern bool FlipVertical(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_AdjustColors")]
        public static extern bool AdjustColors(FIBITMAP dib, double brightness, double contrast, double gamma, bool invert);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetAdjustColorsLookupTable")]
        public static extern int GetAdjustColorsLookupTable(byte[] lookUpTable, double brightness, double contrast, double gamma, bool invert);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_AdjustCurve")]
        public static extern bool AdjustCurve(FIBITMAP dib, byte[] lookUpTable, FREE_IMAGE_COLOR_CHANNEL channel);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_SetTransparent")]
        public static extern void SetTransparent(FIBITMAP dib, bool enabled);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_Copy")]
        public static extern FIBITMAP Copy(FIBITMAP dib, int left, int top, int right, int bottom);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_ConvertTo24Bits")]
        public static extern FIBITMAP ConvertTo24Bits(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_ConvertTo32Bits")]
        public static extern FIBITMAP ConvertTo32Bits(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_ColorQuantize")]
        public static extern FIBITMAP ColorQuantize(FIBITMAP dib, FREE_IMAGE_QUANTIZE quantize);
    }
}
