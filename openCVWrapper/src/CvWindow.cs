using System;
using System.Runtime.InteropServices;

namespace SharperCV
{
    /// <summary>
    /// A window of OpenCV's highgui, sized to the image it shows.
    /// </summary>
    public class CvWindow
    {
        /// <summary>
        /// Called with the new position when a trackbar moves.
        /// </summary>
        public delegate void TrackbarCallback(int pos);

        /// <summary>
        /// Called for each mouse event in the window, with the position in the image.
        /// </summary>
        public delegate void MouseCallback(CvMouseEvent ev, int x, int y, CvMouseFlags flags);

        const int CV_WINDOW_AUTOSIZE = 1;
        // A plain window: without it Qt's highgui adds tool and status bars and keeps the right button for its menu.
        const int CV_GUI_NORMAL = 0x10;

        string name;
        CvImage image;
        // Kept so that the garbage collector leaves them alone while OpenCV holds them.
        Native.MouseCallback mouseCallback;
        TrackbarCallback trackbarCallback;
        IntPtr trackbarValue;

        /// <summary>
        /// Opens the window with this title, or finds the open one that has it.
        /// </summary>
        public CvWindow(string name)
        {
            this.name = name;
            Native.cvNamedWindow(name, CV_WINDOW_AUTOSIZE | CV_GUI_NORMAL);
        }

        /// <summary>
        /// Opens the window and shows the image in it.
        /// </summary>
        public CvWindow(string name, CvImage image) : this(name)
        {
            Image = image;
        }

        /// <summary>
        /// The image shown; setting it shows the image as it is now.
        /// </summary>
        public CvImage Image
        {
            get { return image; }
            set
            {
                image = value;
                Native.cvShowImage(name, value.ptr);
            }
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        public void Close()
        {
            // Another CvWindow of the same name may have closed it already.
            if (Native.cvGetWindowHandle(name) != IntPtr.Zero)
                Native.cvDestroyWindow(name);
            Marshal.FreeHGlobal(trackbarValue);
            trackbarValue = IntPtr.Zero;
        }

        /// <summary>
        /// Runs the windows for up to ms milliseconds (0: until a key) and returns the key hit,
        /// negative when none was.
        /// </summary>
        public static int WaitKey(int ms)
        {
            // Qt's highgui reports Shift pressed on its own as a key (0xFFE1, 0xFFE2); wait on for a real one.
            int key;
            do
                key = Native.cvWaitKey(ms);
            while (key == 0xFFE1 || key == 0xFFE2);
            return key;
        }

        /// <summary>
        /// Calls handler for every mouse event in the window.
        /// </summary>
        public void SetMouseCallback(MouseCallback handler)
        {
            mouseCallback = (ev, x, y, flags, param) => handler((CvMouseEvent)ev, x, y, (CvMouseFlags)flags);
            Native.cvSetMouseCallback(name, mouseCallback, IntPtr.Zero);
        }

        /// <summary>
        /// Adds a slider from 0 to count, starting at value, that calls handler when it moves.
        /// </summary>
        public void CreateTrackbar(string trackbarName, int value, int count, TrackbarCallback handler)
        {
            trackbarCallback = handler;
            trackbarValue = Marshal.AllocHGlobal(sizeof(int));
            Marshal.WriteInt32(trackbarValue, value);
            Native.cvCreateTrackbar(trackbarName, name, trackbarValue, count, trackbarCallback);
        }
    }

    /// <summary>
    /// Frames from a camera.
    /// </summary>
    public class CvCapture
    {
        IntPtr capture;
        bool flip;

        /// <summary>
        /// Opens camera number index (-1: any camera); flip turns its frames upside down.
        /// </summary>
        public CvCapture(int index, bool flip)
        {
            capture = Native.cvCreateCameraCapture(index);
            this.flip = flip;
        }

        ~CvCapture()
        {
            Native.cvReleaseCapture(ref capture);
        }

        /// <summary>
        /// The next frame as a new image, or null when there is none.
        /// </summary>
        public CvImage QueryFrame()
        {
            IntPtr frame = Native.cvQueryFrame(capture);
            if (frame == IntPtr.Zero)
                return null;
            CvImage copy = new CvImage(Native.cvCloneImage(frame));
            if (flip)
                Native.cvFlip(copy.ptr, copy.ptr, 0);
            return copy;
        }
    }
}
