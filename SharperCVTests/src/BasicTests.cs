/*
 * NUnit tests that exercise the SharperCV image wrapper: loading, grey conversion, pyramid
 * scaling, drawing, per-pixel arithmetic and logic, regions of interest and flood fill. Before
 * each test, setupTest loads the shared sample image into originalImg, makes same-size image
 * fields and opens a result window; tearDownTest closes that window afterwards. Most checks go
 * through two helpers. isEqual compares whole images, and quickChecksum compares per-channel pixel
 * sums with fixed expected numbers, so results are tied to the exact image files next to the
 * tests. Each step shows its image and waits delay milliseconds, so the tests need a display.
 */
using System;
using NUnit.Framework;
using SharperCV;

[TestFixture]
public class BasicTests
{
    /// <summary>
    /// Milliseconds passed to CvWindow.WaitKey after each shown step, so a test with ten shown
    /// steps can spend about a second waiting.
    /// </summary>
    private int delay = 100;
    /// <summary>
    /// Recreated by setupTest and closed by tearDownTest, so each test gets its own window.
    /// </summary>
    private CvWindow resultWin;
    /// <summary>
    /// Reassigned before every test by setupTest; several tests also replace them partway through
    /// with clones or grey conversions.
    /// </summary>
    private CvImage originalImg, testImg, testImg2, testImg3, testImg4, resultImg;

    /// <summary>
    /// Loads the file with flag -1 and asserts a 640 by 480 image with three channels, so every
    /// stuff.* file must have exactly those dimensions.
    /// </summary>
    private void tryImg(string fName)
    {
        /* Should be able to load and see .png, .jpg, .bmp */
        CvImage theImage = new CvImage(fName, -1);
        Assertion.Assert("Test image width wrong.", (640 == theImage.Size.width));
        Assertion.Assert("Test image height wrong.", (480 == theImage.Size.height));
        Assertion.Assert("Number of channels", (3 == theImage.Channels));
    }

    /// <summary>
    /// The size and channel check comes first because AbsDiff works on images of matching shape.
    /// Absolute differences are never negative, so a zero sum in all four channels means every
    /// pixel matches; one pixel off by 3 in channel 0 gives val0 = 3 and false.
    /// </summary>
    public bool isEqual(CvImage im1, CvImage im2)
    {
        if (!im1.Size.isEqual(im2.Size) || im1.Channels != im2.Channels)
            return false;
        CvImage diff = im1.AbsDiff(im2);
        CvScalar sum = diff.Sum();
        return sum.val0 == 0.0 && sum.val1 == 0.0 && sum.val2 == 0.0 && sum.val3 == 0.0;
    }

    /// <summary>
    /// Uses exact == on doubles, which holds as long as the per-channel sums are whole numbers
    /// below 2^53; any pixel change alters the sum and fails the check.
    /// </summary>
    public static bool quickChecksum(CvImage theImage, double val0, double val1, double val2, double val3)
    {
        CvScalar sum = theImage.Sum();
        return sum.val0 == val0 && sum.val1 == val1 && sum.val2 == val2 && sum.val3 == val3;
    }
    /// <summary>
    /// For images with at most three channels the fourth sum is expected to be zero.
    /// </summary>
    public static bool quickChecksum(CvImage theImage, double val0, double val1, double val2)
    {
        return quickChecksum(theImage, val0, val1, val2, 0f);
    }
    /// <summary>
    /// A thickness of -1 makes the OpenCV rectangle filled, and the far corner at (width, height)
    /// covers the last row and column, so every pixel takes the colour.
    /// </summary>
    public void fillColor(CvImage imagein, CvColor colour)
    {
        imagein.Rectangle(new CvPoint(0, 0), new CvPoint(imagein.Size.width, imagein.Size.height), colour, -1);
    }

    [SetUp]
    public void setupTest()
    {
        originalImg = new CvImage("lena.jpg");
        // Gives images of the sample's size and channel count; tests fill, zero or overwrite them
        // before reading them.
        testImg = originalImg.CloneWithoutContents();
        testImg2 = originalImg.CloneWithoutContents();
        testImg3 = originalImg.CloneWithoutContents();
        testImg4 = originalImg.CloneWithoutContents();
        resultImg = originalImg.CloneWithoutContents();
        resultWin = new CvWindow("Test Results");
    }

    [TearDown]
    public void tearDownTest()
    {
        // Closing here keeps windows from piling up when many tests run in one session.
        resultWin.Close();
        resultWin = null;
        originalImg = null;
        testImg = null;
        testImg2 = null;
        testImg3 = null;
        testImg4 = null;
        resultImg = null;
    }

    [Test]
    public void loadsImagesOK()
    {
        // Checks the same picture in three encodings against the same size and channel rules.
        tryImg("stuff.png");
        tryImg("stuff.jpg");
        tryImg("stuff.bmp");
    }

    [Test]
    public void handlesGreyImagesOK()
    {
        CvImage theImage = new CvImage("stuff.jpg", -1);
        CvImage greyImage = theImage.CvtToGrey();
        resultWin.Image = greyImage;
        CvWindow.WaitKey(delay);
        // Grey conversion must give one channel while keeping the 640-pixel width.
        Assertion.Assert("Single Channel", (greyImage.Channels == 1));
        Assertion.Assert("Grey Image Width Test", (640 == greyImage.Size.width));
    }

    [Test]
    public void pyramidSizeOK()
    {
        CvImage originalImage = new CvImage("stuff.jpg", -1);
        CvImage smallImage = originalImage.PyrDown();
        // Expects integer halving, so a 640 by 480 source must give 320 by 240.
        Assertion.Assert("PyrDown: width not correct.", (originalImage.Size.width / 2) == smallImage.Size.width);
        Assertion.Assert("PyrDown: height not correct.", (originalImage.Size.height / 2) == smallImage.Size.height);
        Assertion.Assert("Number of channels", (smallImage.Channels == originalImage.Channels));
    }

    [Test]
    public void imageIsEqualOK()
    {
        CvImage theImage = new CvImage("stuff.jpg", -1);
        // A clone must compare equal to its source before any pixel is changed.
        CvImage theImage2 = theImage.Clone();
        Assertion.Assert("isEqual not correct", isEqual(theImage, theImage2));
        // Drawing one point must make isEqual false, which assumes the pixel at (150, 90) was not
        // already that colour.
        theImage2.Point(new CvPoint(150, 90), CvColor.Chocolate);
        Assertion.Assert("isEqual not correct", !(isEqual(theImage, theImage2)));
    }

    [Test]
    public void drawingFunctions()
    {
        CvImage theImage = new CvImage(new CvSize(256, 256), SharperCV.BitDepths.IPL_DEPTH_8U, 3);
        theImage.Zero();
        // Filled with thickness -1 from corner to corner, this paints the whole 256 by 256 canvas
        // as the background.
        theImage.Rectangle(new CvPoint(0, 0), new CvPoint(255, 255), CvColor.MidnightBlue, -1);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        theImage.Rectangle(new CvRect(20, 10, 100, 30), CvColor.Purple, 2);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        theImage.Line(new CvPoint(140, 50), new CvPoint(160, 100), CvColor.Blue, 3, 8);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        theImage.LineAA(new CvPoint(200, 50), new CvPoint(170, 100), CvColor.Cyan, 0);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        // The radius-40 filled circle is drawn inside the radius-50 outline at the same centre,
        // leaving a 10-pixel ring between them.
        theImage.Circle(new CvPoint(60, 100), 50, CvColor.Crimson, 2);
        theImage.Circle(new CvPoint(60, 100), 40, CvColor.Red, -1);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        theImage.Ellipse(new CvPoint(160, 170), new CvSize(80, 50), 45.0, 10.0, 140.0, CvColor.ForestGreen, 2);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        theImage.EllipseAA(new CvPoint(160, 200), new CvSize(80, 50), 45.0, 10.0, 140.0, CvColor.White, 0);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        CvPoint[] starPoints = new CvPoint[5]
        {
            new CvPoint(60, 140),
            new CvPoint(10, 160),
            new CvPoint(80, 210),
            new CvPoint(40, 230),
            new CvPoint(30, 170)
        };
        theImage.FillPoly(starPoints, CvColor.Gold);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        // These are the star points shifted 20 pixels right, drawn with the convex filler, so they
        // partly cover the gold shape drawn before them.
        CvPoint[] fontPoints = new CvPoint[5]
        {
            new CvPoint(80, 140),
            new CvPoint(30, 160),
            new CvPoint(100, 210),
            new CvPoint(60, 230),
            new CvPoint(50, 170)
        };
        theImage.FillConvexPoly(fontPoints, CvColor.DarkGreen);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        CvPoint[] polyPoints = new CvPoint[4]
        {
            new CvPoint(150, 200),
            new CvPoint(170, 180),
            new CvPoint(160, 220),
            new CvPoint(220, 150)
        };
        // true joins the last point back to the first; the antialiased call below passes false and
        // leaves its path open.
        theImage.PolyLine(polyPoints, CvColor.DarkBlue, true, 2, 8);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        CvPoint[] polyPoints2 = new CvPoint[4]
        {
            new CvPoint(150, 220),
            new CvPoint(170, 200),
            new CvPoint(160, 240),
            new CvPoint(220, 170)
        };
        theImage.PolyLineAA(polyPoints2, CvColor.Orange, false, 0);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        // The font is kept on the image and used by the next PutText, so each InitFont call
        // changes only the text drawn after it.
        theImage.InitFont(0.2, 0.2, 0.5, 2);
        theImage.PutText("Big", new CvPoint(140, 50), CvColor.MediumVioletRed);
        theImage.InitFont(0.4, 0.4, 0.5, 2);
        theImage.PutText("Bigger", new CvPoint(140, 65), CvColor.MediumVioletRed);
        theImage.InitFont(0.7, 0.6, 0.5, 2);
        theImage.PutText("Biggest!", new CvPoint(140, 85), CvColor.MediumVioletRed);
        resultWin.Image = theImage;
        CvWindow.WaitKey(delay);
        // isEqual also checks size and channels, so this bitmap must be 256 by 256 with three
        // channels.
        CvImage expectedImage = new CvImage("expectedDrawing.bmp");
        CvWindow win2 = new CvWindow("Expected Drawing");
        win2.Image = expectedImage;
        Assertion.Assert("Drawing Functions incorrect", (isEqual(theImage, expectedImage)));
        CvWindow.WaitKey(delay);
        win2.Close();
    }

    [Test]
    public void arrayFunctions()
    {
        // Grey conversion and the empty clones below give single-channel buffers, one for each
        // colour plane.
        testImg = originalImg.CvtToGrey();
        testImg2 = testImg.CloneWithoutContents();
        testImg3 = testImg.CloneWithoutContents();
        testImg4 = testImg.CloneWithoutContents();
        resultImg = originalImg.Clone();
        // Splits the three channels into the three planes; CvtPlaneToPix below merges them back,
        // and the round trip must reproduce originalImg exactly.
        resultImg.CvtPixToPlane(testImg, testImg2, testImg3);
        resultWin.Image = resultImg;
        CvWindow.WaitKey(delay);
        resultImg.CvtPlaneToPix(testImg, testImg2, testImg3);
        resultWin.Image = resultImg;
        CvWindow.WaitKey(delay);
        Assertion.Assert("PixToPlane function failed", (isEqual(originalImg, resultImg)));
        CvWindow.WaitKey(delay);

        testImg = originalImg.Clone();
        testImg2 = testImg.CloneWithoutContents();
        testImg3 = testImg.CloneWithoutContents();
        testImg4 = testImg.CloneWithoutContents();
        // A zeroed clone plus the original must equal the original, which checks Add without any
        // fixed number.
        testImg.Zero();
        resultWin.Image = testImg.Add(originalImg, null); //Add
        Assertion.Assert("Add function failed", (isEqual(originalImg, resultWin.Image)));
        CvWindow.WaitKey(delay);
        // Each result is read back through resultWin.Image, so the assertions check the image the
        // window property returns.
        resultWin.Image = originalImg.Add(new CvScalar(128, 128, 128, 0), null); //AddS
        Assertion.Assert("AddS function checksum failed", (quickChecksum(resultWin.Image, 59533591, 56813634, 65311873)));
        CvWindow.WaitKey(delay);

        // Subtracting an image from itself gives all zeros, compared with a freshly zeroed
        // testImg.
        resultWin.Image = originalImg.Sub(originalImg, null); //Sub
        testImg.Zero();
        Assertion.Assert("Sub function failed", (isEqual(resultWin.Image, testImg)));
        CvWindow.WaitKey(delay);
        resultWin.Image = originalImg.Sub(new CvScalar(128, 128, 128, 0), null); //SubS
        Assertion.Assert("SubS function checksum failed", (quickChecksum(resultWin.Image, 1593630, 2758985, 15148859)));
        CvWindow.WaitKey(delay);

        // testImg is still the three-channel clone from above, now filled with 128 in every
        // channel.
        fillColor(testImg, new CvColor(128, 128, 128));
        resultWin.Image = originalImg.Mul(testImg); //Mul
        Assertion.Assert("Mul function checksum failed", (quickChecksum(resultWin.Image, 66846720, 66838950, 66846720)));
        CvWindow.WaitKey(delay);

        fillColor(testImg, new CvColor(1, 1, 1));
        // Dividing each pixel by itself gives 1 wherever the pixel is non-zero and 0 where it is
        // zero, so the result is compared with the smaller of the ones and the original.
        resultWin.Image = originalImg.Div(originalImg); //Div
        Assertion.Assert("Error dividing.", (isEqual(resultWin.Image, testImg.Min(originalImg))));
        CvWindow.WaitKey(delay);

        fillColor(testImg, new CvColor(128, 128, 128));
        // The image form with a uniform 128 image and the scalar form with 128 must give identical
        // sums; Or and Xor below follow the same pattern.
        resultWin.Image = originalImg.And(testImg, null); //And
        Assertion.Assert("And function checksum failed", (quickChecksum(resultWin.Image, 7286272, 10441856, 26741888)));
        CvWindow.WaitKey(delay);
        resultWin.Image = originalImg.And(new CvScalar(128, 128, 128, 0), null); //AndS
        Assertion.Assert("AndS function checksum failed", (quickChecksum(resultWin.Image, 7286272, 10441856, 26741888)));
        CvWindow.WaitKey(delay);

        fillColor(testImg, new CvColor(128, 128, 128));
        resultWin.Image = originalImg.Or(testImg, null); //Or
        Assertion.Assert("Or function checksum failed", (quickChecksum(resultWin.Image, 53897873, 49212340, 53927765)));
        CvWindow.WaitKey(delay);
        resultWin.Image = originalImg.Or(new CvScalar(128, 128, 128, 0), null); //OrS
        Assertion.Assert("OrS function checksum failed", (quickChecksum(resultWin.Image, 53897873, 49212340, 53927765)));
        CvWindow.WaitKey(delay);

        fillColor(testImg, new CvColor(128, 128, 128));
        resultWin.Image = originalImg.Xor(testImg, null); //Xor
        Assertion.Assert("Xor function checksum failed", (quickChecksum(resultWin.Image, 46611601, 38770484, 27185877)));
        CvWindow.WaitKey(delay);
        resultWin.Image = originalImg.Xor(new CvScalar(128, 128, 128, 0), null); //XorS
        Assertion.Assert("XorS function checksum failed", (quickChecksum(resultWin.Image, 46611601, 38770484, 27185877)));
        CvWindow.WaitKey(delay);

        resultWin.Image = originalImg.Not(); //Not
        Assertion.Assert("Not function checksum failed", (quickChecksum(resultWin.Image, 39217007, 40746956, 19731499)));
        CvWindow.WaitKey(delay);

        testImg = originalImg.Clone();
        testImg = testImg.CvtToGrey();
        // testImg2 is the empty three-channel clone made above. Filled with equal channels of 128,
        // its grey conversion is uniformly 128 because the grey weights add up to one. Cmp against
        // it must therefore match CmpS with 128.
        fillColor(testImg2, new CvColor(128, 128, 128));
        testImg2 = testImg2.CvtToGrey();
        // Cmp writes 255 where the pixels are equal and 0 elsewhere, so the sum divided by 255 is
        // the number of matching pixels; 620415 / 255 = 2433.
        resultWin.Image = testImg.Cmp(testImg2, Cv_Op.CV_CMP_EQ); //Cmp
        Assertion.Assert("Cmp function checksum failed", (quickChecksum(resultWin.Image, 620415, 0, 0)));
        CvWindow.WaitKey(delay);
        resultWin.Image = testImg.CmpS(128, Cv_Op.CV_CMP_EQ); //CmpS
        Assertion.Assert("XorS function checksum failed", (quickChecksum(resultWin.Image, 620415, 0, 0)));
        CvWindow.WaitKey(delay);

        testImg = originalImg.Clone();
        testImg2 = originalImg.Clone();
        // Bounds images of 60 and 160 in every channel; only the first channel of the result is
        // expected to be non-zero.
        fillColor(testImg, new CvColor(60, 60, 60));
        fillColor(testImg2, new CvColor(160, 160, 160));
        resultWin.Image = originalImg.InRange(testImg, testImg2); //InRange
        Assertion.Assert("inRange function checksum failed", (quickChecksum(resultWin.Image, 3609780, 0, 0)));
        CvWindow.WaitKey(delay);
        // Per-channel bounds differ here, so each channel has its own range.
        resultWin.Image = originalImg.InRangeS(new CvScalar(45, 25, 100, 0), new CvScalar(100, 50, 250, 0)); //InRangeS
        Assertion.Assert("inRangeS function checksum failed", (quickChecksum(resultWin.Image, 5794620, 0, 0)));
        CvWindow.WaitKey(delay);

        testImg = originalImg.Clone();
        testImg = testImg.CvtToGrey();
        fillColor(testImg2, new CvColor(128, 128, 128));
        testImg2 = testImg2.CvtToGrey();
        // As with Cmp, the uniform grey 128 image and the scalar 128 must give the same Max and
        // Min results.
        resultWin.Image = testImg.Max(testImg2); //Max
        Assertion.Assert("Max function checksum failed", (quickChecksum(resultWin.Image, 38242070, 0, 0)));
        CvWindow.WaitKey(delay);
        resultWin.Image = testImg.MaxS(128); //MaxS
        Assertion.Assert("MaxS function checksum failed", (quickChecksum(resultWin.Image, 38242070, 0, 0)));
        CvWindow.WaitKey(delay);
        resultWin.Image = testImg.Min(testImg2); //Min
        Assertion.Assert("Min function checksum failed", (quickChecksum(resultWin.Image, 27870390, 0, 0)));
        CvWindow.WaitKey(delay);
        resultWin.Image = testImg.MinS(128); //MinS
        Assertion.Assert("MinS function checksum failed", (quickChecksum(resultWin.Image, 27870390, 0, 0)));
        CvWindow.WaitKey(delay);

        testImg = originalImg.Clone().CvtToGrey();
        double minVal, maxVal;
        CvPoint minLoc, maxLoc;
        // Expects extremes of 20 and 245 at the given coordinates, which depends on the exact
        // decoded pixels of the sample file.
        testImg.MinMaxLoc(out minVal, out maxVal, out minLoc, out maxLoc, null);
        Assertion.Assert("MaxMaxLoc function checksum failed", (minVal == 20) && (maxVal == 245) && (minLoc.x == 265) && (minLoc.y == 198) && (maxLoc.x == 117) && (maxLoc.y == 272));
        CvWindow.WaitKey(delay);

        testImg2 = originalImg.Clone();
        fillColor(testImg2, new CvColor(128, 128, 128));
        // AbsDiff against a uniform 128 image, then against a different scalar for each channel.
        resultWin.Image = originalImg.AbsDiff(testImg2); //AbsDiff
        Assertion.Assert("Min function checksum failed", (quickChecksum(resultWin.Image, 9111979, 12972638, 16736929)));
        CvWindow.WaitKey(delay);
        resultWin.Image = originalImg.AbsDiffS(new CvScalar(45, 201, 170, 0)); //AbsDiffS
        Assertion.Assert("Min function checksum failed", (quickChecksum(resultWin.Image, 15834781, 26729568, 11521939)));
        CvWindow.WaitKey(delay);
    }

    [Test]
    public void ROIFunctions()
    {
        // After this the sum covers only the 100 by 100 region starting at (10, 10), which is why
        // the expected numbers are much smaller than the full-image sums below.
        originalImg.SetImageROI(new CvRect(10, 10, 100, 100));
        resultWin.Image = originalImg;
        Assertion.Assert("ROISet function checksum failed", (quickChecksum(resultWin.Image, 898092, 936619, 1957245)));
        CvWindow.WaitKey(delay);
        
        CvRect testRect = new CvRect(10, 10, 100, 100);
        // Relies on CvRect.Equals comparing coordinates and sizes.
        Assertion.Assert("ROIGet function checksum failed", (testRect.Equals(originalImg.GetImageROI())));
        CvWindow.WaitKey(delay);
        
        // A region covering the whole image makes Sum span every pixel again.
        originalImg.SetImageROI(new CvRect(0, 0, originalImg.Size.width, originalImg.Size.height));
        resultWin.Image = originalImg;
        CvWindow.WaitKey(delay);
        Assertion.Assert("ROIReset function checksum failed", (quickChecksum(resultWin.Image, 27629713, 26099764, 47115221)));
    }

    [Test]
    public void pixelsAndPlanes()
    {
    }

    [Test]
    public void floodFillTest()
    {

        // This local hides the testImg field, so the field is untouched.
        CvImage testImg = new CvImage("lena.jpg");
        CvImage maskImg = null;
        // The lower and upper tolerance are both 5 per channel. With FIXED_RANGE, OpenCV compares
        // each pixel with the seed pixel rather than with its neighbour.
        CvColor diffColor = new CvColor(5, 5, 5);
        CvColor sameColor = new CvColor(5, 5, 5);
        CvPoint seedPoint = new CvPoint(245, 6);
        ConnectedComp Comp = new ConnectedComp();
        testImg.FloodFill(seedPoint, CvColor.Purple, sameColor, diffColor, out Comp, FloodFillFlags.FIXED_RANGE, out maskImg);
        // The gold outline of the filled component's bounding box is drawn before the checksum is
        // taken, so it counts toward the expected sums.
        testImg.Rectangle(Comp.rect, CvColor.Gold, 2);
        resultWin.Image = testImg;
        CvWindow.WaitKey(delay);
        
        Assertion.Assert("Result checksum failed", (quickChecksum(resultWin.Image, 27612655, 25958254, 46961214)));
        // Checks the mask returned through maskImg, which only the first channel contributes to.
        Assertion.Assert("Mask checksum failed", (quickChecksum(maskImg, 714777, 0, 0)));
    }
}
