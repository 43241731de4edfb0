/*
 * Declares OpenCV's C functions as P/Invoke entry points in three groups: core array operations,
 * image processing and drawing, and highgui windows, files and cameras. Images cross as raw
 * IplImage pointers, and the caller owns and releases them; sequential structs such as CvPoint,
 * CvSize and CvScalar pass by value. CvWindow and CvCapture call these to show images, read input
 * and pull camera frames.
 */
using System;
using System.Runtime.InteropServices;

namespace SharperCV
{
    // OpenCV's C functions, under OpenCV 1.x's module names; OpenCVWrapper.dll.config maps them.
    internal class Native
    {
        /// <summary>
        /// Bare library names, with no prefix or extension, so each platform's loader or mapping
        /// can resolve them.
        /// </summary>
        const string cxcore = "cxcore";
        const string cv = "cv";
        const string highgui = "highgui";

        /// <summary>
        /// The native form of a mouse handler; CvWindow wraps the caller's handler in one and keeps
        /// it in a field, since OpenCV holds only a function pointer and the garbage collector must
        /// not collect the delegate.
        /// </summary>
        internal delegate void MouseCallback(int ev, int x, int y, int flags, IntPtr param);

        [DllImport(cxcore)] internal static extern IntPtr cvCreateImage(CvSize size, int depth, int channels);
        /// <summary>
        /// Passed by ref because OpenCV takes the address of the pointer, frees the image and sets
        /// the caller's pointer to zero.
        /// </summary>
        [DllImport(cxcore)] internal static extern void cvReleaseImage(ref IntPtr image);
        /// <summary>
        /// Returns a new image that the caller owns and must release; CvCapture clones each frame
        /// for this reason.
        /// </summary>
        [DllImport(cxcore)] internal static extern IntPtr cvCloneImage(IntPtr image);
        [DllImport(cxcore)] internal static extern void cvCopy(IntPtr src, IntPtr dst, IntPtr mask);
        [DllImport(cxcore)] internal static extern void cvSetZero(IntPtr arr);
        /// <summary>
        /// idx0 is the row (y) and idx1 the column (x), so a pixel at (x, y) is written as (arr, y,
        /// x, value).
        /// </summary>
        [DllImport(cxcore)] internal static extern void cvSet2D(IntPtr arr, int idx0, int idx1, CvScalar value);
        /// <summary>
        /// Later operations on the image touch only this rectangle until cvResetImageROI.
        /// </summary>
        [DllImport(cxcore)] internal static extern void cvSetImageROI(IntPtr image, CvRect rect);
        [DllImport(cxcore)] internal static extern CvRect cvGetImageROI(IntPtr image);
        [DllImport(cxcore)] internal static extern void cvResetImageROI(IntPtr image);
        /// <summary>
        /// flipMode 0 flips around the horizontal axis, which CvCapture uses to turn frames upside
        /// down; src and dst may be the same image.
        /// </summary>
        [DllImport(cxcore)] internal static extern void cvFlip(IntPtr src, IntPtr dst, int flipMode);

        /// <summary>
        /// A zero mask means every pixel is processed.
        /// </summary>
        [DllImport(cxcore)] internal static extern void cvAdd(IntPtr src1, IntPtr src2, IntPtr dst, IntPtr mask);
        [DllImport(cxcore)] internal static extern void cvAddS(IntPtr src, CvScalar value, IntPtr dst, IntPtr mask);
        [DllImport(cxcore)] internal static extern void cvSub(IntPtr src1, IntPtr src2, IntPtr dst, IntPtr mask);
        [DllImport(cxcore)] internal static extern void cvMul(IntPtr src1, IntPtr src2, IntPtr dst, double scale);
        [DllImport(cxcore)] internal static extern void cvDiv(IntPtr src1, IntPtr src2, IntPtr dst, double scale);
        [DllImport(cxcore)] internal static extern void cvAnd(IntPtr src1, IntPtr src2, IntPtr dst, IntPtr mask);
        [DllImport(cxcore)] internal static extern void cvAndS(IntPtr src, CvScalar value, IntPtr dst, IntPtr mask);
        [DllImport(cxcore)] internal static extern void cvOr(IntPtr src1, IntPtr src2, IntPtr dst, IntPtr mask);
        [DllImport(cxcore)] internal static extern void cvOrS(IntPtr src, CvScalar value, IntPtr dst, IntPtr mask);
        [DllImport(cxcore)] internal static extern void cvXor(IntPtr src1, IntPtr src2, IntPtr dst, IntPtr mask);
        [DllImport(cxcore)] internal static extern void cvXorS(IntPtr src, CvScalar value, IntPtr dst, IntPtr mask);
        [DllImport(cxcore)] internal static extern void cvNot(IntPtr src, IntPtr dst);
        /// <summary>
        /// cmpOp takes Cv_Op values; dst gets 255 where the comparison holds and 0 elsewhere.
        /// </summary>
        [DllImport(cxcore)] internal static extern void cvCmp(IntPtr src1, IntPtr src2, IntPtr dst, int cmpOp);
        [DllImport(cxcore)] internal static extern void cvCmpS(IntPtr src, double value, IntPtr dst, int cmpOp);
        [DllImport(cxcore)] internal static extern void cvInRange(IntPtr src, IntPtr lower, IntPtr upper, IntPtr dst);
        [DllImport(cxcore)] internal static extern void cvInRangeS(IntPtr src, CvScalar lower, CvScalar upper, IntPtr dst);
        [DllImport(cxcore)] internal static extern void cvMax(IntPtr src1, IntPtr src2, IntPtr dst);
        [DllImport(cxcore)] internal static extern void cvMaxS(IntPtr src, double value, IntPtr dst);
        [DllImport(cxcore)] internal static extern void cvMin(IntPtr src1, IntPtr src2, IntPtr dst);
        [DllImport(cxcore)] internal static extern void cvMinS(IntPtr src, double value, IntPtr dst);
        [DllImport(cxcore)] internal static extern void cvAbsDiff(IntPtr src1, IntPtr src2, IntPtr dst);
        /// <summary>
        /// Unlike the other ...S calls, the scalar comes after dst here.
        /// </summary>
        [DllImport(cxcore)] internal static extern void cvAbsDiffS(IntPtr src, IntPtr dst, CvScalar value);
        [DllImport(cxcore)] internal static extern CvScalar cvSum(IntPtr arr);
        [DllImport(cxcore)] internal static extern void cvMinMaxLoc(IntPtr arr, out double minVal, out double maxVal, out CvPoint minLoc, out CvPoint maxLoc, IntPtr mask);
        /// <summary>
        /// Pass IntPtr.Zero for each channel the source does not have.
        /// </summary>
        [DllImport(cxcore)] internal static extern void cvSplit(IntPtr src, IntPtr dst0, IntPtr dst1, IntPtr dst2, IntPtr dst3);
        [DllImport(cxcore)] internal static extern void cvMerge(IntPtr src0, IntPtr src1, IntPtr src2, IntPtr src3, IntPtr dst);

        [DllImport(cv)] internal static extern void cvCvtColor(IntPtr src, IntPtr dst, int code);
        [DllImport(cv)] internal static extern void cvPyrDown(IntPtr src, IntPtr dst, int filter);
        [DllImport(cv)] internal static extern void cvPyrUp(IntPtr src, IntPtr dst, int filter);
        /// <summary>
        /// flags combines the connectivity in the low eight bits with FloodFillFlags; comp receives
        /// the painted region's area and bounding rectangle.
        /// </summary>
        [DllImport(cv)] internal static extern void cvFloodFill(IntPtr image, CvPoint seedPoint, CvScalar newVal, CvScalar loDiff, CvScalar upDiff, out ConnectedComp comp, int flags, IntPtr mask);
        /// <summary>
        /// corners must hold at least cornerCount entries; on return cornerCount holds how many
        /// corners were found and written.
        /// </summary>
        [DllImport(cv)] internal static extern void cvGoodFeaturesToTrack(IntPtr image, IntPtr eigImage, IntPtr tempImage, [Out] CvPoint2D32f[] corners, ref int cornerCount, double qualityLevel, double minDistance, IntPtr mask, int blockSize, int useHarris, double k);
        /// <summary>
        /// A negative thickness fills the shape; shift gives the number of fractional bits in the
        /// point coordinates.
        /// </summary>
        [DllImport(cv)] internal static extern void cvRectangle(IntPtr img, CvPoint pt1, CvPoint pt2, CvScalar color, int thickness, int lineType, int shift);
        [DllImport(cv)] internal static extern void cvLine(IntPtr img, CvPoint pt1, CvPoint pt2, CvScalar color, int thickness, int lineType, int shift);
        [DllImport(cv)] internal static extern void cvCircle(IntPtr img, CvPoint center, int radius, CvScalar color, int thickness, int lineType, int shift);
        [DllImport(cv)] internal static extern void cvEllipse(IntPtr img, CvPoint center, CvSize axes, double angle, double startAngle, double endAngle, CvScalar color, int thickness, int lineType, int shift);
        /// <summary>
        /// Each pts entry points to unmanaged memory with npts[i] CvPoint structs, one entry per
        /// contour, and each must stay valid for the call.
        /// </summary>
        [DllImport(cv)] internal static extern void cvFillPoly(IntPtr img, IntPtr[] pts, int[] npts, int contours, CvScalar color, int lineType, int shift);
        [DllImport(cv)] internal static extern void cvFillConvexPoly(IntPtr img, CvPoint[] pts, int npts, CvScalar color, int lineType, int shift);
        [DllImport(cv)] internal static extern void cvPolyLine(IntPtr img, IntPtr[] pts, int[] npts, int contours, int isClosed, CvScalar color, int thickness, int lineType, int shift);
        /// <summary>
        /// font points to caller-allocated memory for a CvFont, which this fills and cvPutText then
        /// reads.
        /// </summary>
        [DllImport(cv)] internal static extern void cvInitFont(IntPtr font, int fontFace, double hscale, double vscale, double shear, int thickness, int lineType);
        [DllImport(cv)] internal static extern void cvPutText(IntPtr img, string text, CvPoint org, IntPtr font, CvScalar color);

        /// <summary>
        /// Returns zero when the file cannot be read.
        /// </summary>
        [DllImport(highgui)] internal static extern IntPtr cvLoadImage(string filename, int flags);
        [DllImport(highgui)] internal static extern int cvNamedWindow(string name, int flags);
        [DllImport(highgui)] internal static extern void cvShowImage(string name, IntPtr image);
        [DllImport(highgui)] internal static extern void cvDestroyWindow(string name);
        /// <summary>
        /// Returns zero when no window has that name; CvWindow.Close checks it before destroying
        /// the window.
        /// </summary>
        [DllImport(highgui)] internal static extern IntPtr cvGetWindowHandle(string name);
        /// <summary>
        /// Returns -1 when no key comes within delay milliseconds.
        /// </summary>
        [DllImport(highgui)] internal static extern int cvWaitKey(int delay);
        [DllImport(highgui)] internal static extern void cvSetMouseCallback(string windowName, MouseCallback onMouse, IntPtr param);
        /// <summary>
        /// OpenCV reads and writes value as the slider moves, so it stays allocated until
        /// CvWindow.Close frees it; the handler delegate is also kept in a field.
        /// </summary>
        [DllImport(highgui)] internal static extern int cvCreateTrackbar(string trackbarName, string windowName, IntPtr value, int count, CvWindow.TrackbarCallback onChange);
        /// <summary>
        /// Returns zero when no camera could be opened.
        /// </summary>
        [DllImport(highgui)] internal static extern IntPtr cvCreateCameraCapture(int index);
        /// <summary>
        /// The frame belongs to the capture and is overwritten by the next call; it must not be
        /// released.
        /// </summary>
        [DllImport(highgui)] internal static extern IntPtr cvQueryFrame(IntPtr capture);
        /// <summary>
        /// Passed by ref so OpenCV can free the capture and set the caller's pointer to zero.
        /// </summary>
        [DllImport(highgui)] internal static extern void cvReleaseCapture(ref IntPtr capture);
    }
}
