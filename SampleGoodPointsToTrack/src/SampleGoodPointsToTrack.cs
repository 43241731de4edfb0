/*
 * Finds strong corners in a grey copy of an image and draws them as filled red circles on a color
 * copy shown in a window. A trackbar sets the corner count, and each change reruns detection. Run
 * must create the images and window before redoGoodPoints is called.
 */
using SharperCV;

namespace SampleGoodPointsToTrack
{
    public class SampleGoodPointsToTrack
    {
        CvImage colorImg;
        CvImage greyImg;
        CvImage colorPoints;
        CvImage greyPoints;
        CvWindow mainWin;
        int goodPointsCount = 5;

        public void redoGoodPoints()
        {
            CvPoint2D32f[] corners = greyImg.GoodFeaturesToTrack(goodPointsCount, 0.05, 20, null);

            // Copying the unmarked image first erases the circles from the previous count.
            colorImg.Copy(colorPoints, null);
            for (int i = 0; i < corners.Length; ++i)
                colorPoints.Circle(new CvPoint(corners[i]), 10, CvColor.Red, -1);

            mainWin.Image = colorPoints;
        }

        public void handlerT1(int trackBarValue)
        {
            goodPointsCount = trackBarValue;
            // A trackbar value of 0 becomes 1, so at least one corner is requested.
            if (goodPointsCount < 1) goodPointsCount++;
            redoGoodPoints();
        }

        public void Run()
        {
            colorImg = new CvImage("lena.jpg", 1);
            greyImg = colorImg.CvtToGrey();

            greyPoints = greyImg.Copy();
            colorPoints = colorImg.Copy();

            mainWin = new CvWindow("Good Points", colorPoints);
            mainWin.CreateTrackbar("Points:", goodPointsCount, 100, new CvWindow.TrackbarCallback(this.handlerT1));

            redoGoodPoints();
            // Waits for a key press while trackbar changes keep redrawing.
            CvWindow.WaitKey(0);
        }

        [System.STAThread]
        static void Main(string[] args)
        {
            SampleGoodPointsToTrack p = new SampleGoodPointsToTrack();
            p.Run();
        }
    }
}
