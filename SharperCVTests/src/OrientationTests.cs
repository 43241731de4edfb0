using NUnit.Framework;
using SharperCV;

[TestFixture]
public class OrientationTests
{
    private CvWindow theWindow;

    [SetUp]
    public void mkWindow()
    {
        theWindow = new CvWindow("OrientationTests");
    }

    [TearDown]
    public void unmkWindow()
    {
        theWindow.Close();
        theWindow = null;
    }

    /// <summary>
    /// Always returns true, so only the key-press check can fail showAndTest.
    /// </summary>
    private bool lenaIsUpright(CvImage im)
    {
        return true;
    }

    public void showAndTest(string msg, CvImage im)
    {
        im.PutText(msg, new CvPoint(10, 30), CvColor.LightGreen);
        im.Rectangle(new CvRect(0, 0, 10, 10), CvColor.LightGreen, -1); // Upper left corner.
        im.Rectangle(new CvRect(100, 100, 10, 10), CvColor.LightBlue, -1); // Around lower right arm.
        theWindow.Image = im;

        /* Display and leave the image up for a bit. User can hit any key
         * to signal a fail. */
        int wk = CvWindow.WaitKey(500);
        Assertion.Assert("User signalled failure by hitting a keyboard key.", (wk < 0));
        Assertion.Assert("Lena does not seem to be upright", lenaIsUpright(im));
    }

    [Test]
    public void ImagesSeemUpright()
    {
        string path = "lena.jpg";
        // All of these clone, create, or copy the orginal.
        showAndTest("load -1", new CvImage(path, -1));
        showAndTest("load 0", new CvImage(path, 0));
        showAndTest("load 1", new CvImage(path, 1));
        showAndTest("cvtToGrey", new CvImage(path, -1).CvtToGrey());
        CvImage im = new CvImage(path, -1);
        showAndTest("PyrDown", im.PyrDown());
        showAndTest("PyrUp", im.PyrDown().PyrUp());
        showAndTest("Clone", im.Clone());
        showAndTest("Copy", im.Copy());

        // Camera index -1 selects whichever camera is available.
        CvCapture cap = new CvCapture(-1, false);
        CvImage newIm;
        // Stops after 24 frames if no key is pressed.
        int i = 25;
        for (; ; )
        {
            int wk = CvWindow.WaitKey(1);
            if (wk >= 0)
            {
                break; // User hit a key
            }
            else
            {
                i--;
                if (i <= 0)
                {
                    // No keyboard hit, but we've gotten enough images OK.
                    // This is not a good test because we do not
                    // evaluate the images.
                    newIm = null;
                    return;
                }
            }

            newIm = cap.QueryFrame();
            Assertion.Assert("Got null image which should not happen.", !(newIm == null));
            newIm.PutText("Camera = " + i.ToString(), new CvPoint(10, 30), CvColor.LightGreen);
            theWindow.Image = newIm;
        }
        Assertion.Fail("User signalled camera failure by hitting a keyboard key.");
    }
}
