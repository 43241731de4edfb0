// Stand-in for the parts of OpenCV 1.x's highgui that OpenCV 4.6 no longer has, built into
// libhighgui.so beside OpenCVWrapper.dll. cvLoadImage hands on to cv::imread. The camera calls
// open a real camera through cv::VideoCapture; where none opens they are the camera stand-in:
// they play the picture or video named by the environment variable CAMERA_STANDIN, over and over.
// The window calls (cvNamedWindow, cvShowImage, ...) resolve through libopencv_highgui, which
// this library links.
#include <cstdlib>
#include <string>
#include <opencv2/core/core_c.h>
#include <opencv2/imgcodecs.hpp>
#include <opencv2/videoio.hpp>

struct Capture
{
    cv::VideoCapture source;
    std::string standin;
    cv::Mat frame;
    IplImage header;
};

extern "C" IplImage* cvLoadImage(const char* name, int flags)
{
    cv::Mat picture = cv::imread(name, flags);
    if (picture.empty())
        return 0;
    IplImage header = cvIplImage(picture);
    return cvCloneImage(&header);
}

extern "C" Capture* cvCreateCameraCapture(int index)
{
    Capture* capture = new Capture();
    if (!capture->source.open(index < 0 ? 0 : index))
    {
        const char* standin = std::getenv("CAMERA_STANDIN");
        if (standin == 0 || !capture->source.open(standin))
        {
            delete capture;
            return 0;
        }
        capture->standin = standin;
    }
    return capture;
}

extern "C" IplImage* cvQueryFrame(Capture* capture)
{
    if (capture == 0)
        return 0;
    // The stand-in starts again from its first frame once it has played them all.
    if (!capture->source.read(capture->frame) && !capture->standin.empty()
        && capture->source.open(capture->standin))
        capture->source.read(capture->frame);
    if (capture->frame.empty())
        return 0;
    capture->header = cvIplImage(capture->frame);
    return &capture->header;
}

extern "C" void cvReleaseCapture(Capture** capture)
{
    if (capture == 0)
        return;
    delete *capture;
    *capture = 0;
}
