/*
 * Two static cyclers step through fixed lists of image files and colours. An interactive
 * flood-fill app uses them: clicks fill regions in changing colours, while shift+click or right
 * click moves to the next picture. The cyclers keep static indices, so their position carries over
 * between calls and between runs in one process.
 */
using System;
using NUnit.Framework;

using SharperCV;

public class SomeImages
{
    static string[] someImages = new string[]{
        "fruits.jpg",
        "lena.jpg",
        "onepiece.png",
        "baboon.jpg",
        "24PP_C_50.png" };
    static int index = 0;

    /// <summary>
    /// index is moved on before use, so the first call returns the second file. After the fifth
    /// file it goes from 4 to 5, is reset to 0, and returns the first.
    /// </summary>
    public static CvImage getNext()
    {
        index++;
        if (index >= someImages.Length)
            index = 0;
        return new CvImage(someImages[index]);
    }
}
public class SomeColors
{
    static CvColor[] someColours = new CvColor[]{CvColor.Cyan,
    CvColor.Blue, CvColor.Crimson, CvColor.Brown, CvColor.BlueViolet,
    CvColor.Purple, CvColor.Red, CvColor.Green,
    CvColor.DarkSlateGray, CvColor.LimeGreen, CvColor.Yellow, CvColor.Gold,
    CvColor.LightSteelBlue, CvColor.Maroon, CvColor.Magenta, CvColor.Orange,
    CvColor.Orchid, CvColor.Firebrick, CvColor.DarkOrchid, CvColor.Aqua,
    CvColor.Olive, CvColor.Navy, CvColor.Aquamarine, CvColor.MediumPurple,
    CvColor.MistyRose };
    static int colorIndex = 0;

    /// <summary>
    /// Same pattern over 25 colours: the first call returns Blue, and after MistyRose it goes back
    /// to Cyan.
    /// </summary>
    public static CvColor getNext()
    {
        colorIndex++;
        if (colorIndex >= someColours.Length)
            colorIndex = 0;
        return someColours[colorIndex];
    }
}

[TestFixture]
public class SampleApps
{
    private CvWindow appWin;
    private CvImage img;
    private CvImage origImg;
    private CvColor sensitivity;

    /// <summary>
    /// Explicit keeps NUnit from running this app unless it is chosen by name.
    /// </summary>
    [Test, Explicit]
    public void FloodFillApp()
    {
        appWin = new CvWindow("Flood fill - click to fill, shift+click or right click for the next picture.");
        origImg = SomeImages.getNext();
        img = origImg.Clone();
        // Used as both the lower and the upper tolerance, 20 per channel.
        sensitivity = new CvColor(20, 20, 20);
        appWin.Image = img;
        appWin.SetMouseCallback(on_mouse);
        CvWindow.WaitKey(20000);
        appWin.Close();
    }

    private void on_mouse(CvMouseEvent ev, int x, int y, CvMouseFlags flags)
    {
        switch (ev)
        {
            case CvMouseEvent.LBUTTONUP:
                string strFlags = flags.ToString();
                // Checks the text of flags.ToString() for the shift key name.
                if (strFlags.IndexOf("SHIFTKEY") >= 0)
                {
                    origImg = SomeImages.getNext();
                    img = origImg.Clone();
                }
                origImg.Copy(img);
                appWin.Image = img;
                break;
            case CvMouseEvent.RBUTTONUP:
                // Like shift+click, a new buffer is allocated for the next image's size.
                origImg = SomeImages.getNext();
                img = origImg.Clone();
                origImg.Copy(img);
                appWin.Image = img;
                break;
            case CvMouseEvent.LBUTTONDOWN:
                ConnectedComp theComp = new ConnectedComp();
                // img and sensitivity are set by FloodFillApp before any click.
                img.FloodFill(new CvPoint(x, y), SomeColors.getNext(),
                    sensitivity, sensitivity, out theComp, FloodFillFlags.FOUR_CONNECTED | FloodFillFlags.FIXED_RANGE);
                appWin.Image = img;
                break;
        }
    }
}
