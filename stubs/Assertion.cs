// Stand-in for NUnit 2's NUnit.Framework.Assertion, which the tests call and NUnit 3 no longer has;
// it hands on to NUnit 3's Assert.
namespace NUnit.Framework
{
    public class Assertion
    {
        public static void Assert(string message, bool condition)
        {
            NUnit.Framework.Assert.IsTrue(condition, message);
        }

        public static void Fail(string message)
        {
            NUnit.Framework.Assert.Fail(message);
        }
    }
}
