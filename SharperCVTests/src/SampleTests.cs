/*
 * Checks three sample programs and the bitmap conversion by measuring pixels. The soccer and
 * sprite tests step a sample frame by frame and compare each frame with lena.jpg, where only the
 * moving sprite should differ. The slider test sets the sample's private fields by reflection,
 * calls its handler directly and counts pure-red pixels. The bitmap test converts a bitmap to an
 * image and back, then compares every pixel.
 */
using System.Drawing;
using System.Reflection;
using NUnit.Framework;
using SharperCV;
using SharperCV.UtilsPack;

[TestFixture]
public class SampleTests
{
    // Where the sprite is: the place that differs most from the background.
    static CvPoint spriteAt(CvImage frame, CvImage background)
    {
        double minVal, maxVal;
        CvPoint minLoc, maxLoc;
        // The colour difference is made grey, so the brightest point of the one-channel result is
        // where the frame strays most from the background.
        frame.AbsDiff(background).CvtToGrey().MinMaxLoc(out minVal, out maxVal, out minLoc, out maxLoc, null);
        return maxLoc;
    }

    [Test]
    public void soccerBallMovesAndBounces()
    {
        SampleSoccerAVI.SampleSoccerAVI soccer = new SampleSoccerAVI.SampleSoccerAVI();
        CvImage lena = new CvImage("lena.jpg");
        int[] xs = new int[3];
        for (int frame = 1; frame <= 260; frame++)
        {
            CvImage image = soccer.QueryFrame();
            // This samples frames 20, 140 and 260, and frame / 120 maps them to slots 0, 1 and 2.
            if (frame % 120 == 20)
                xs[frame / 120] = spriteAt(image, lena).x;
        }
        // Three pixels a frame: far to the right after 120 frames, back again after the bounce
        // at the right edge (about frame 150).
        Assertion.Assert("Ball does not move right", xs[1] - xs[0] > 250);
        Assertion.Assert("Ball does not bounce", xs[1] - xs[2] > 250);
    }

    [Test]
    public void factoryRectangleFollowsSprite()
    {
        openCVSpriteFactory.openCVSpriteFactory factory = new openCVSpriteFactory.openCVSpriteFactory();
        CvImage lena = new CvImage("lena.jpg");
        for (int i = 0; i < 5; i++)
        {
            CvImage diff = factory.QueryFrame().AbsDiff(lena);
            // The difference is summed over the whole image before the region of interest is set.
            double all = diff.Sum().val0;
            CvRect rect = factory.getBoundingRectangle();
            // From here Sum covers only the rectangle, so an equal sum means no difference lies
            // outside it.
            diff.SetImageROI(rect);
            Assertion.Assert("Sprite not drawn", all > 0);
            Assertion.Assert("Sprite outside its rectangle", diff.Sum().val0 == all);
            // The asserted step is 3 right and 2 down per frame: on the third frame (i = 2) the
            // rectangle is at (9, 6).
            Assertion.Assert("Rectangle does not move", rect.x == 3 * (i + 1) && rect.y == 2 * (i + 1));
        }
    }

    static double redPixels(CvImage image)
    {
        CvScalar red = new CvScalar(0, 0, 255, 0);
        // Equal bounds mark only pixels of exactly (0, 0, 255) with 255, so dividing the mask's
        // sum by 255 counts them.
        return image.InRangeS(red, red).Sum().val0 / 255;
    }

    [Test]
    public void goodPointsFollowSlider()
    {
        SampleGoodPointsToTrack.SampleGoodPointsToTrack sample = new SampleGoodPointsToTrack.SampleGoodPointsToTrack();
        CvImage lena = new CvImage("lena.jpg", 1);
        CvImage shown = lena.Copy();
        CvWindow window = new CvWindow("Good Points", shown);
        // What Run sets up before it waits for a key.
        object[] fields = { "colorImg", lena, "greyImg", lena.CvtToGrey(), "colorPoints", shown, "mainWin", window };
        for (int i = 0; i < fields.Length; i += 2)
            sample.GetType().GetField((string)fields[i], BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sample, fields[i + 1]);
        // A filled disc of radius 10 on a black image gives the pixel count of one marker, to
        // compare with the shown image.
        CvImage disc = lena.CloneWithoutContents();
        disc.Zero();
        disc.Circle(new CvPoint(50, 50), 10, CvColor.Red, -1);
        double discPixels = redPixels(disc);
        sample.handlerT1(0);
        Assertion.Assert("Slider at 0 does not show one point", redPixels(shown) == discPixels);
        sample.handlerT1(12);
        // The count matches only if twelve markers of that size are drawn without overlap.
        Assertion.Assert("Slider at 12 does not show twelve points", redPixels(shown) == 12 * discPixels);
        window.Close();
    }

    [Test]
    public void bitmapRoundTrip()
    {
        // Rows of 7 pixels are padded to 24 bytes.
        Bitmap bm = new Bitmap(7, 4, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        // All three channels stay within a byte: at x = 6, y = 3 each is 180.
        for (int x = 0; x < 7; x++)
            for (int y = 0; y < 4; y++)
                bm.SetPixel(x, y, Color.FromArgb(x * 30, y * 60, (x + y) * 20));
        CvImage image = Utils.fromBitmap(bm);
        // Every pixel must survive the trip through CvImage and back exactly, padding bytes
        // included.
        Bitmap back = Utils.ToBitmap(image);
        for (int x = 0; x < 7; x++)
            for (int y = 0; y < 4; y++)
                Assertion.Assert("Pixel changed", bm.GetPixel(x, y) == back.GetPixel(x, y));
    }
}
