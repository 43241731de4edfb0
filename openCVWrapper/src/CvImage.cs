using System;
using System.Runtime.InteropServices;

namespace SharperCV
{
    /// <summary>
    /// An image: owns one OpenCV IplImage, released when the CvImage is collected.
    /// </summary>
    public class CvImage
    {
        // The leading fields of OpenCV's IplImage, up to the ones read here.
        [StructLayout(LayoutKind.Sequential)]
        struct IplImage
        {
            public int nSize, ID, nChannels, alphaChannel, depth;
            public int colorModel, channelSeq, dataOrder, origin, align;
            public int width, height;
            public IntPtr roi, maskROI, imageId, tileInfo;
            public int imageSize;
            public IntPtr imageData;
            public int widthStep;
        }

        const int CV_BGR2GRAY = 6;
        const int CV_GAUSSIAN_5x5 = 7;
        const int CV_FONT_HERSHEY_SIMPLEX = 0;
        const int CV_AA = 16;
        const int CvFontSize = 128;

        internal IntPtr ptr;
        IntPtr font;

        internal CvImage(IntPtr ptr)
        {
            this.ptr = ptr;
        }

        /// <summary>
        /// Loads a file as a colour image.
        /// </summary>
        public CvImage(string file) : this(file, 1)
        {
        }

        /// <summary>
        /// Loads a file: flags -1 keeps it as it is, 0 makes it grey, 1 colour.
        /// </summary>
        public CvImage(string file, int flags) : this(Native.cvLoadImage(file, flags))
        {
            if (ptr == IntPtr.Zero)
                throw new ArgumentException("Cannot load image " + file, "file");
        }

        /// <summary>
        /// Loads a file the way the load type says.
        /// </summary>
        public CvImage(string file, CVLoadImageType flags) : this(file, (int)flags)
        {
        }

        /// <summary>
        /// A new image of the given size, depth and number of channels; its pixels are not set.
        /// </summary>
        public CvImage(CvSize size, BitDepths depth, int channels) : this(Native.cvCreateImage(size, (int)depth, channels))
        {
        }

        ~CvImage()
        {
            Native.cvReleaseImage(ref ptr);
            Marshal.FreeHGlobal(font);
        }

        IplImage Header
        {
            get { return (IplImage)Marshal.PtrToStructure(ptr, typeof(IplImage)); }
        }

        static IntPtr Ptr(CvImage image)
        {
            return image == null ? IntPtr.Zero : image.ptr;
        }

        // A new image of this one's depth with the given size and channels, filled by op.
        CvImage Made(CvSize size, int channels, Action<IntPtr> op)
        {
            CvImage dst = new CvImage(size, (BitDepths)Header.depth, channels);
            op(dst.ptr);
            return dst;
        }

        // A new image of this one's size and depth with the given channels, filled by op.
        CvImage Made(int channels, Action<IntPtr> op)
        {
            return Made(Size, channels, op);
        }

        /// <summary>
        /// Width and height of the whole image, whatever region of interest is set.
        /// </summary>
        public CvSize Size
        {
            get
            {
                IplImage h = Header;
                return new CvSize(h.width, h.height);
            }
        }

        /// <summary>
        /// The number of channels.
        /// </summary>
        public int Channels
        {
            get { return Header.nChannels; }
        }

        /// <summary>
        /// A copy of the image with its pixels.
        /// </summary>
        public CvImage Clone()
        {
            return new CvImage(Native.cvCloneImage(ptr));
        }

        /// <summary>
        /// A new image of the same size, depth and channels; its pixels are not set.
        /// </summary>
        public CvImage CloneWithoutContents()
        {
            return Made(Channels, d => { });
        }

        /// <summary>
        /// A new copy of the image.
        /// </summary>
        public CvImage Copy()
        {
            return Made(Channels, d => Native.cvCopy(ptr, d, IntPtr.Zero));
        }

        /// <summary>
        /// Copies the image into dst.
        /// </summary>
        public void Copy(CvImage dst)
        {
            Copy(dst, null);
        }

        /// <summary>
        /// Copies the pixels where mask is not zero into dst; a null mask copies all.
        /// </summary>
        public void Copy(CvImage dst, CvImage mask)
        {
            Native.cvCopy(ptr, dst.ptr, Ptr(mask));
        }

        /// <summary>
        /// A grey copy of this colour image.
        /// </summary>
        public CvImage CvtToGrey()
        {
            return Made(1, d => Native.cvCvtColor(ptr, d, CV_BGR2GRAY));
        }

        /// <summary>
        /// A new image of half the size, smoothed.
        /// </summary>
        public CvImage PyrDown()
        {
            CvSize size = Size;
            return Made(new CvSize((size.width + 1) / 2, (size.height + 1) / 2), Channels, d => Native.cvPyrDown(ptr, d, CV_GAUSSIAN_5x5));
        }

        /// <summary>
        /// A new image of double the size, smoothed.
        /// </summary>
        public CvImage PyrUp()
        {
            CvSize size = Size;
            return Made(new CvSize(size.width * 2, size.height * 2), Channels, d => Native.cvPyrUp(ptr, d, CV_GAUSSIAN_5x5));
        }

        /// <summary>
        /// Sets every pixel to zero.
        /// </summary>
        public void Zero()
        {
            Native.cvSetZero(ptr);
        }

        /// <summary>
        /// Sets one pixel to the colour.
        /// </summary>
        public void Point(CvPoint pt, CvColor color)
        {
            Native.cvSet2D(ptr, pt.y, pt.x, color.val);
        }

        /// <summary>
        /// Limits the following operations to the rectangle.
        /// </summary>
        public void SetImageROI(CvRect rect)
        {
            Native.cvSetImageROI(ptr, rect);
        }

        /// <summary>
        /// The region of interest; the whole image when none is set.
        /// </summary>
        public CvRect GetImageROI()
        {
            return Native.cvGetImageROI(ptr);
        }

        /// <summary>
        /// Makes the whole image the region of interest again.
        /// </summary>
        public void ResetImageROI()
        {
            Native.cvResetImageROI(ptr);
        }

        /// <summary>
        /// The sum of both images, where mask is not zero (null: everywhere).
        /// </summary>
        public CvImage Add(CvImage src2, CvImage mask)
        {
            return Made(Channels, d => Native.cvAdd(ptr, src2.ptr, d, Ptr(mask)));
        }

        /// <summary>
        /// The image plus a value per channel, where mask is not zero (null: everywhere).
        /// </summary>
        public CvImage Add(CvScalar value, CvImage mask)
        {
            return Made(Channels, d => Native.cvAddS(ptr, value, d, Ptr(mask)));
        }

        /// <summary>
        /// This image less src2, where mask is not zero (null: everywhere).
        /// </summary>
        public CvImage Sub(CvImage src2, CvImage mask)
        {
            return Made(Channels, d => Native.cvSub(ptr, src2.ptr, d, Ptr(mask)));
        }

        /// <summary>
        /// This image less a value per channel, where mask is not zero (null: everywhere).
        /// </summary>
        public CvImage Sub(CvScalar value, CvImage mask)
        {
            CvScalar negative = new CvScalar(-value.val0, -value.val1, -value.val2, -value.val3);
            return Made(Channels, d => Native.cvAddS(ptr, negative, d, Ptr(mask)));
        }

        /// <summary>
        /// The product of both images, pixel by pixel.
        /// </summary>
        public CvImage Mul(CvImage src2)
        {
            return Made(Channels, d => Native.cvMul(ptr, src2.ptr, d, 1));
        }

        /// <summary>
        /// This image divided by src2, pixel by pixel.
        /// </summary>
        public CvImage Div(CvImage src2)
        {
            return Made(Channels, d => Native.cvDiv(ptr, src2.ptr, d, 1));
        }

        /// <summary>
        /// Bitwise and of both images, where mask is not zero (null: everywhere).
        /// </summary>
        public CvImage And(CvImage src2, CvImage mask)
        {
            return Made(Channels, d => Native.cvAnd(ptr, src2.ptr, d, Ptr(mask)));
        }

        /// <summary>
        /// Bitwise and with a value per channel, where mask is not zero (null: everywhere).
        /// </summary>
        public CvImage And(CvScalar value, CvImage mask)
        {
            return Made(Channels, d => Native.cvAndS(ptr, value, d, Ptr(mask)));
        }

        /// <summary>
        /// Bitwise or of both images, where mask is not zero (null: everywhere).
        /// </summary>
        public CvImage Or(CvImage src2, CvImage mask)
        {
            return Made(Channels, d => Native.cvOr(ptr, src2.ptr, d, Ptr(mask)));
        }

        /// <summary>
        /// Bitwise or with a value per channel, where mask is not zero (null: everywhere).
        /// </summary>
        public CvImage Or(CvScalar value, CvImage mask)
        {
            return Made(Channels, d => Native.cvOrS(ptr, value, d, Ptr(mask)));
        }

        /// <summary>
        /// Bitwise exclusive or of both images, where mask is not zero (null: everywhere).
        /// </summary>
        public CvImage Xor(CvImage src2, CvImage mask)
        {
            return Made(Channels, d => Native.cvXor(ptr, src2.ptr, d, Ptr(mask)));
        }

        /// <summary>
        /// Bitwise exclusive or with a value per channel, where mask is not zero (null: everywhere).
        /// </summary>
        public CvImage Xor(CvScalar value, CvImage mask)
        {
            return Made(Channels, d => Native.cvXorS(ptr, value, d, Ptr(mask)));
        }

        /// <summary>
        /// Every bit inverted.
        /// </summary>
        public CvImage Not()
        {
            return Made(Channels, d => Native.cvNot(ptr, d));
        }

        /// <summary>
        /// A one-channel mask: 255 where the comparison of both images holds, else 0.
        /// </summary>
        public CvImage Cmp(CvImage src2, Cv_Op op)
        {
            return Made(1, d => Native.cvCmp(ptr, src2.ptr, d, (int)op));
        }

        /// <summary>
        /// A one-channel mask: 255 where the comparison with the value holds, else 0.
        /// </summary>
        public CvImage CmpS(double value, Cv_Op op)
        {
            return Made(1, d => Native.cvCmpS(ptr, value, d, (int)op));
        }

        /// <summary>
        /// A one-channel mask: 255 where every channel lies between lower and upper, else 0.
        /// </summary>
        public CvImage InRange(CvImage lower, CvImage upper)
        {
            return Made(1, d => Native.cvInRange(ptr, lower.ptr, upper.ptr, d));
        }

        /// <summary>
        /// A one-channel mask: 255 where every channel lies between lower and upper, else 0.
        /// </summary>
        public CvImage InRangeS(CvScalar lower, CvScalar upper)
        {
            return Made(1, d => Native.cvInRangeS(ptr, lower, upper, d));
        }

        /// <summary>
        /// The larger of both images, pixel by pixel.
        /// </summary>
        public CvImage Max(CvImage src2)
        {
            return Made(Channels, d => Native.cvMax(ptr, src2.ptr, d));
        }

        /// <summary>
        /// Each pixel or the value, whichever is larger.
        /// </summary>
        public CvImage MaxS(double value)
        {
            return Made(Channels, d => Native.cvMaxS(ptr, value, d));
        }

        /// <summary>
        /// The smaller of both images, pixel by pixel.
        /// </summary>
        public CvImage Min(CvImage src2)
        {
            return Made(Channels, d => Native.cvMin(ptr, src2.ptr, d));
        }

        /// <summary>
        /// Each pixel or the value, whichever is smaller.
        /// </summary>
        public CvImage MinS(double value)
        {
            return Made(Channels, d => Native.cvMinS(ptr, value, d));
        }

        /// <summary>
        /// The absolute difference of both images.
        /// </summary>
        public CvImage AbsDiff(CvImage src2)
        {
            return Made(Channels, d => Native.cvAbsDiff(ptr, src2.ptr, d));
        }

        /// <summary>
        /// The absolute difference from a value per channel.
        /// </summary>
        public CvImage AbsDiffS(CvScalar value)
        {
            return Made(Channels, d => Native.cvAbsDiffS(ptr, d, value));
        }

        /// <summary>
        /// The sum of each channel over the region of interest.
        /// </summary>
        public CvScalar Sum()
        {
            return Native.cvSum(ptr);
        }

        /// <summary>
        /// The smallest and largest pixel of a one-channel image and where they are, where mask is
        /// not zero (null: everywhere).
        /// </summary>
        public void MinMaxLoc(out double minVal, out double maxVal, out CvPoint minLoc, out CvPoint maxLoc, CvImage mask)
        {
            Native.cvMinMaxLoc(ptr, out minVal, out maxVal, out minLoc, out maxLoc, Ptr(mask));
        }

        /// <summary>
        /// Splits the three channels into three one-channel images.
        /// </summary>
        public void CvtPixToPlane(CvImage plane0, CvImage plane1, CvImage plane2)
        {
            Native.cvSplit(ptr, plane0.ptr, plane1.ptr, plane2.ptr, IntPtr.Zero);
        }

        /// <summary>
        /// Merges three one-channel images into the channels of this one.
        /// </summary>
        public void CvtPlaneToPix(CvImage plane0, CvImage plane1, CvImage plane2)
        {
            Native.cvMerge(plane0.ptr, plane1.ptr, plane2.ptr, IntPtr.Zero, ptr);
        }

        /// <summary>
        /// Fills the region around seed whose pixels differ by at most loDiff below and upDiff
        /// above with newVal; comp tells the region.
        /// </summary>
        public void FloodFill(CvPoint seed, CvColor newVal, CvColor loDiff, CvColor upDiff, out ConnectedComp comp, FloodFillFlags flags)
        {
            Native.cvFloodFill(ptr, seed, newVal.val, loDiff.val, upDiff.val, out comp, (int)flags, IntPtr.Zero);
        }

        /// <summary>
        /// As FloodFill, and mask is a new 8-bit image two pixels wider and higher than this one,
        /// 255 where the fill reached and 0 elsewhere.
        /// </summary>
        public void FloodFill(CvPoint seed, CvColor newVal, CvColor loDiff, CvColor upDiff, out ConnectedComp comp, FloodFillFlags flags, out CvImage mask)
        {
            CvSize size = Size;
            mask = new CvImage(new CvSize(size.width + 2, size.height + 2), BitDepths.IPL_DEPTH_8U, 1);
            mask.Zero();
            Native.cvFloodFill(ptr, seed, newVal.val, loDiff.val, upDiff.val, out comp, (int)flags | 255 << 8, mask.ptr);
        }

        /// <summary>
        /// Up to count strong corners of this one-channel image, at least minDistance apart.
        /// </summary>
        public CvPoint2D32f[] GoodFeaturesToTrack(int count, double quality, double minDistance, CvImage mask)
        {
            CvPoint2D32f[] corners = new CvPoint2D32f[count];
            Native.cvGoodFeaturesToTrack(ptr, IntPtr.Zero, IntPtr.Zero, corners, ref count, quality, minDistance, Ptr(mask), 3, 0, 0.04);
            Array.Resize(ref corners, count);
            return corners;
        }

        /// <summary>
        /// The address of one channel of the pixel at (x, y).
        /// </summary>
        public IntPtr getPixelAddr(int x, int y, int channel)
        {
            IplImage h = Header;
            return new IntPtr(h.imageData.ToInt64() + y * h.widthStep + x * h.nChannels + channel);
        }

        /// <summary>
        /// Draws a rectangle between two corners; thickness -1 fills it.
        /// </summary>
        public void Rectangle(CvPoint pt1, CvPoint pt2, CvColor color, int thickness)
        {
            Native.cvRectangle(ptr, pt1, pt2, color.val, thickness, 8, 0);
        }

        /// <summary>
        /// Draws a rectangle; thickness -1 fills it.
        /// </summary>
        public void Rectangle(CvRect rect, CvColor color, int thickness)
        {
            Rectangle(new CvPoint(rect.x, rect.y), new CvPoint(rect.x + rect.width, rect.y + rect.height), color, thickness);
        }

        /// <summary>
        /// Draws a line of the given thickness and line type (4, 8 or 16 for anti-aliased).
        /// </summary>
        public void Line(CvPoint pt1, CvPoint pt2, CvColor color, int thickness, int lineType)
        {
            Native.cvLine(ptr, pt1, pt2, color.val, thickness, lineType, 0);
        }

        /// <summary>
        /// Draws an anti-aliased line; scale is the number of fractional bits of the points.
        /// </summary>
        public void LineAA(CvPoint pt1, CvPoint pt2, CvColor color, int scale)
        {
            Native.cvLine(ptr, pt1, pt2, color.val, 1, CV_AA, scale);
        }

        /// <summary>
        /// Draws a circle; thickness -1 fills it.
        /// </summary>
        public void Circle(CvPoint center, int radius, CvColor color, int thickness)
        {
            Native.cvCircle(ptr, center, radius, color.val, thickness, 8, 0);
        }

        /// <summary>
        /// Draws an elliptic arc from startAngle to endAngle, rotated by angle (degrees).
        /// </summary>
        public void Ellipse(CvPoint center, CvSize axes, double angle, double startAngle, double endAngle, CvColor color, int thickness)
        {
            Native.cvEllipse(ptr, center, axes, angle, startAngle, endAngle, color.val, thickness, 8, 0);
        }

        /// <summary>
        /// Draws an anti-aliased elliptic arc; scale is the number of fractional bits.
        /// </summary>
        public void EllipseAA(CvPoint center, CvSize axes, double angle, double startAngle, double endAngle, CvColor color, int scale)
        {
            Native.cvEllipse(ptr, center, axes, angle, startAngle, endAngle, color.val, 1, CV_AA, scale);
        }

        /// <summary>
        /// Fills the polygon the points outline.
        /// </summary>
        public void FillPoly(CvPoint[] pts, CvColor color)
        {
            GCHandle pinned = GCHandle.Alloc(pts, GCHandleType.Pinned);
            Native.cvFillPoly(ptr, new IntPtr[] { pinned.AddrOfPinnedObject() }, new int[] { pts.Length }, 1, color.val, 8, 0);
            pinned.Free();
        }

        /// <summary>
        /// Fills the convex polygon the points outline.
        /// </summary>
        public void FillConvexPoly(CvPoint[] pts, CvColor color)
        {
            Native.cvFillConvexPoly(ptr, pts, pts.Length, color.val, 8, 0);
        }

        /// <summary>
        /// Draws lines through the points, back to the first when closed.
        /// </summary>
        public void PolyLine(CvPoint[] pts, CvColor color, bool closed, int thickness, int lineType)
        {
            PolyLine(pts, color, closed, thickness, lineType, 0);
        }

        /// <summary>
        /// Draws anti-aliased lines through the points; scale is the number of fractional bits.
        /// </summary>
        public void PolyLineAA(CvPoint[] pts, CvColor color, bool closed, int scale)
        {
            PolyLine(pts, color, closed, 1, CV_AA, scale);
        }

        void PolyLine(CvPoint[] pts, CvColor color, bool closed, int thickness, int lineType, int shift)
        {
            GCHandle pinned = GCHandle.Alloc(pts, GCHandleType.Pinned);
            Native.cvPolyLine(ptr, new IntPtr[] { pinned.AddrOfPinnedObject() }, new int[] { pts.Length }, 1, closed ? 1 : 0, color.val, thickness, lineType, shift);
            pinned.Free();
        }

        /// <summary>
        /// Sets the font of the following PutText calls.
        /// </summary>
        public void InitFont(double hscale, double vscale, double shear, int thickness)
        {
            if (font == IntPtr.Zero)
                font = Marshal.AllocHGlobal(CvFontSize);
            Native.cvInitFont(font, CV_FONT_HERSHEY_SIMPLEX, hscale, vscale, shear, thickness, 8);
        }

        /// <summary>
        /// Writes text with its baseline starting at org, in the font InitFont last set.
        /// </summary>
        public void PutText(string text, CvPoint org, CvColor color)
        {
            if (font == IntPtr.Zero)
                InitFont(1, 1, 0, 1);
            Native.cvPutText(ptr, text, org, font, color.val);
        }
    }
}
