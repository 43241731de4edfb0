/*
 * An NUnit fixture of two tests with empty bodies, each passing when run.
 */
using NUnit.Framework;
using SharperCV;

[TestFixture]
public class HistogramTests
{
    [Test]
    public void histogram_test()
    {
    }

    [Test]
    public void threshold_test()
    {
    }

}
