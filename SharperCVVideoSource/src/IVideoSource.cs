/*
 * Declares a contract for video sources that deliver frames as CvImage through a registered
 * ImageCallback, with start, pause, resume and stop control plus rendering, frame-rate and
 * property-dialog settings.
 */
using System;

namespace SharperCV.VideoSource
{
    public delegate void ImageCallback(CvImage p);

    public interface IVideoSource
    {
        void setRender(bool wantRender);
        void setRenderWindow(IntPtr HWND);
        void invokeCameraPropertyDialog();
        void invokeVideoPropertyDialog();
        void start();
        void pause();
        string Description { get; }
        void resume();
        void stop();
        void setDesiredFrameRate(int framesPerSec);
        void setRenderSize(CvSize val);
        void setCallback(ImageCallback callerHandler);
    }
}
