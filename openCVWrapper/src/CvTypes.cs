using System;
using System.Runtime.InteropServices;

namespace SharperCV
{
    /// <summary>
    /// A pixel position, OpenCV's CvPoint.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CvPoint
    {
        public int x;
        public int y;

        /// <summary>
        /// The point (x, y).
        /// </summary>
        public CvPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The pixel nearest to a sub-pixel point.
        /// </summary>
        public CvPoint(CvPoint2D32f p)
        {
            x = (int)Math.Round(p.x);
            y = (int)Math.Round(p.y);
        }
    }

    /// <summary>
    /// A sub-pixel position, OpenCV's CvPoint2D32f.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CvPoint2D32f
    {
        public float x;
        public float y;
    }

    /// <summary>
    /// A width and height, OpenCV's CvSize.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CvSize
    {
        public int width;
        public int height;

        /// <summary>
        /// The size width x height.
        /// </summary>
        public CvSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// True when both sizes have the same width and height.
        /// </summary>
        public bool isEqual(CvSize other)
        {
            return width == other.width && height == other.height;
        }
    }

    /// <summary>
    /// A rectangle, OpenCV's CvRect; two rectangles are Equal when all four fields are.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CvRect
    {
        public int x;
        public int y;
        public int width;
        public int height;

        /// <summary>
        /// The rectangle with its top left corner at (x, y).
        /// </summary>
        public CvRect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// Up to four values, one per channel, OpenCV's CvScalar.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CvScalar
    {
        public double val0;
        public double val1;
        public double val2;
        public double val3;

        /// <summary>
        /// The scalar of the four channel values.
        /// </summary>
        public CvScalar(double val0, double val1, double val2, double val3)
        {
            this.val0 = val0;
            this.val1 = val1;
            this.val2 = val2;
            this.val3 = val3;
        }
    }

    /// <summary>
    /// A colour for drawing and filling, held as OpenCV holds it: blue, green, red.
    /// </summary>
    public struct CvColor
    {
        internal CvScalar val;

        /// <summary>
        /// The colour of the given red, green and blue values.
        /// </summary>
        public CvColor(int r, int g, int b)
        {
            val = new CvScalar(b, g, r, 0);
        }

        public static readonly CvColor Aqua = new CvColor(0, 255, 255);
        public static readonly CvColor Aquamarine = new CvColor(127, 255, 212);
        public static readonly CvColor Blue = new CvColor(0, 0, 255);
        public static readonly CvColor BlueViolet = new CvColor(138, 43, 226);
        public static readonly CvColor Brown = new CvColor(165, 42, 42);
        public static readonly CvColor Chocolate = new CvColor(210, 105, 30);
        public static readonly CvColor Crimson = new CvColor(220, 20, 60);
        public static readonly CvColor Cyan = new CvColor(0, 255, 255);
        public static readonly CvColor DarkBlue = new CvColor(0, 0, 139);
        public static readonly CvColor DarkGreen = new CvColor(0, 100, 0);
        public static readonly CvColor DarkOrchid = new CvColor(153, 50, 204);
        public static readonly CvColor DarkSlateGray = new CvColor(47, 79, 79);
        public static readonly CvColor Firebrick = new CvColor(178, 34, 34);
        public static readonly CvColor ForestGreen = new CvColor(34, 139, 34);
        public static readonly CvColor Gold = new CvColor(255, 215, 0);
        public static readonly CvColor Green = new CvColor(0, 128, 0);
        public static readonly CvColor LightBlue = new CvColor(173, 216, 230);
        public static readonly CvColor LightGreen = new CvColor(144, 238, 144);
        public static readonly CvColor LightSteelBlue = new CvColor(176, 196, 222);
        public static readonly CvColor LimeGreen = new CvColor(50, 205, 50);
        public static readonly CvColor Magenta = new CvColor(255, 0, 255);
        public static readonly CvColor Maroon = new CvColor(128, 0, 0);
        public static readonly CvColor MediumPurple = new CvColor(147, 112, 219);
        public static readonly CvColor MediumVioletRed = new CvColor(199, 21, 133);
        public static readonly CvColor MidnightBlue = new CvColor(25, 25, 112);
        public static readonly CvColor MistyRose = new CvColor(255, 228, 225);
        public static readonly CvColor Navy = new CvColor(0, 0, 128);
        public static readonly CvColor Olive = new CvColor(128, 128, 0);
        public static readonly CvColor Orange = new CvColor(255, 165, 0);
        public static readonly CvColor Orchid = new CvColor(218, 112, 214);
        public static readonly CvColor Purple = new CvColor(128, 0, 128);
        public static readonly CvColor Red = new CvColor(255, 0, 0);
        public static readonly CvColor White = new CvColor(255, 255, 255);
        public static readonly CvColor Yellow = new CvColor(255, 255, 0);
    }

    /// <summary>
    /// The region a flood fill painted, OpenCV's CvConnectedComp.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ConnectedComp
    {
        public double area;
        public CvScalar value;
        public CvRect rect;
        public IntPtr contour;
    }

    /// <summary>
    /// Bits per channel of an image.
    /// </summary>
    public enum BitDepths
    {
        IPL_DEPTH_8U = 8
    }

    /// <summary>
    /// How a file is loaded.
    /// </summary>
    public enum CVLoadImageType
    {
        CV_LOAD_IMAGE_UNCHANGED = -1
    }

    /// <summary>
    /// Comparison operations of Cmp and CmpS.
    /// </summary>
    public enum Cv_Op
    {
        CV_CMP_EQ = 0
    }

    /// <summary>
    /// Options of FloodFill; the low eight bits give the connectivity.
    /// </summary>
    [Flags]
    public enum FloodFillFlags
    {
        FOUR_CONNECTED = 4,
        FIXED_RANGE = 1 << 16
    }

    /// <summary>
    /// What the mouse did in a window.
    /// </summary>
    public enum CvMouseEvent
    {
        MOUSEMOVE = 0,
        LBUTTONDOWN = 1,
        LBUTTONUP = 4,
        RBUTTONUP = 5
    }

    /// <summary>
    /// Buttons and keys held during a mouse event.
    /// </summary>
    [Flags]
    public enum CvMouseFlags
    {
        LBUTTON = 1,
        SHIFTKEY = 16
    }
}
