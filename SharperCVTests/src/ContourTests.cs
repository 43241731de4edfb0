/*
 * Interactive mouse test: it shows two copies of the sample image in two windows and routes each
 * window's mouse events to commonHandler with its own image and colour. Dragging with the left
 * button draws small circles, and a right click puts the clean image back. The test waits up to 20
 * seconds, then closes both windows.
 */
using System;
using NUnit.Framework;
using SharperCV;

[TestFixture]
public class ContourTests
{
    CvWindow win1;
    CvWindow win2;
    /// <summary>
    /// Loaded when the fixture is constructed and left unchanged; it is the clean source both
    /// handlers restore from.
    /// </summary>
    private CvImage origImg = new CvImage("lena.jpg");
    CvImage img1;
    CvImage img2;

    #region Mouse canned test answers and callbacks
    [Test]
    public void MouseTest()
    {
        // Each window has its own title, so each is a window of its own.
        win1 = new CvWindow("Mouse tests - drag with left button down, or right click.");
        win2 = new CvWindow("Mouse tests 2 - drag with left button down, or right click.");
        img1 = origImg.Clone();
        img2 = origImg.Clone();
        win1.Image = img1;
        win2.Image = img2;
        win1.SetMouseCallback(myHandler1);
        win2.SetMouseCallback(myHandler2);
        /*  LEts let the user gather her thoughts anbd play a bit.*/
        CvWindow.WaitKey(20000);
        win1.Close();
        win2.Close();
    }

    void myHandler1(CvMouseEvent ev, int x, int y, CvMouseFlags flags)
    {
        commonHandler(win1, img1, CvColor.LightGreen, ev, x, y, flags);
    }

    void myHandler2(CvMouseEvent ev, int x, int y, CvMouseFlags flags)
    {
        commonHandler(win2, img2, CvColor.Magenta, ev, x, y, flags);
    }

    void commonHandler(CvWindow whichWin, CvImage whichImg, CvColor color, CvMouseEvent ev, int x, int y, CvMouseFlags flags)
    {
        // Events other than these two are ignored.
        switch( ev )
        {
            case CvMouseEvent.RBUTTONUP:
                /*  Erase any previous */
                origImg.Copy(whichImg);
                whichWin.Image = whichImg;
                break;
            case CvMouseEvent.MOUSEMOVE:
                string strFlags = flags.ToString();
                // Matches the text of flags.ToString(), so the left button is found whether it is
                // reported alone or together with other flag names.
                if (strFlags.IndexOf("LBUTTON") >= 0)
                {
                    whichImg.Circle(new CvPoint(x, y), 3, color, 1);
                    whichWin.Image = whichImg;
                }
                break;
        }
    }
    #endregion
}
