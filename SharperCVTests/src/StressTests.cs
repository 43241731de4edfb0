/*
 * Memory tests around the SharperCV image type and OpenCV's native storage. Calls to
 * Stresser.StartingMemCheck and EndingMemCheck bracket the work, and MemChecker.cvCheck logs
 * allocations. The leak test sends LogPointers output to a string to check what it prints.
 */
using System;
using System.Runtime.InteropServices;
using NUnit.Framework;
using SharperCV;

[TestFixture]
public class StressTests
{
    /// <summary>
    /// Direct OpenCV imports so the leak test can allocate and free a block outside the wrapper.
    /// </summary>
    [DllImport("cv.dll", EntryPoint = "cvCreateMemStorage", SetLastError = false)]
    internal static extern IntPtr cvCreateMemStorage(int blockSize);
    [DllImport("cv.dll", EntryPoint = "cvReleaseMemStorage", SetLastError = false)]
    internal static extern void cvReleaseMemStorage(ref IntPtr handle);

    private Stresser stress;

    public StressTests()
    {
        stress = new Stresser();
    }

    [Test]
    public void MemoryStress()
    {
        CvImage tempOrig = new CvImage("lena.jpg");
        stress.StartingMemCheck();
        // Ten loads whose references are dropped at once, bracketed by the memory checks.
        for (int i = 0; i < 10; i++)
        {
            CvImage image = new CvImage("lena.jpg");
            MemChecker.cvCheck.LogAllocated();
            image = null;
        }
        stress.EndingMemCheck(false, false);
    }

    [Test]
    public void LeakTest()
    {
        stress.StartingMemCheck();
        // A block size of 0 asks OpenCV for its default block size.
        IntPtr storage = cvCreateMemStorage(0);
        MemChecker.cvCheck.LogAllocated();
        stress.EndingMemCheck(false, true);
        System.IO.TextWriter stdout = Console.Out;
        System.IO.StringWriter pointers = new System.IO.StringWriter();
        // Console output is captured only around LogPointers and restored before the assertion, so
        // later output goes to the real console.
        Console.SetOut(pointers);
        MemChecker.cvCheck.LogPointers();
        Console.SetOut(stdout);
        Assertion.Assert("The marked block is not listed", pointers.ToString().Contains(" bytes)\n"));
        // Freed only after the checks, so the block is still live while they run.
        cvReleaseMemStorage(ref storage);
    }
}
