using NUnit.Framework;
using MemChecker;

/// <summary>
/// Brackets a test with the native memory checker: what OpenCV allocates in between is marked.
/// </summary>
public class Stresser
{
    public void StartingMemCheck()
    {
        cvCheck.MemoryTracking(true);
    }

    /// <summary>
    /// Stops marking and asserts that blocks are still marked exactly when a leak is expected.
    /// </summary>
    public void EndingMemCheck(bool printLog, bool leakExpected)
    {
        cvCheck.MemoryTracking(false);
        if (printLog)
            cvCheck.PrintLog();
        long marked = cvCheck.LogAllocated();
        if (leakExpected)
            Assertion.Assert("A leak was expected, but no block is marked", marked > 0);
        else
            Assertion.Assert("No leak was expected, but " + marked + " blocks are still marked", marked == 0);
    }
}
