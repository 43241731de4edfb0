/*
 * Writes documentation for the OpenCVWrapper assembly into two files under C:\temp, one HTML and
 * one XML. Main picks whichever build directory, release or debug, holds the more recently written
 * .xml file. It passes that base path and both writers to Reflect2HTML, then calls toHTML before
 * toXML; each of those calls closes its own writer.
 */
using System;

namespace AssemblyToHtml
{
    public class Form1 {
        private static string getBase(string which) {
            // Returns a path with no extension, so callers add ".xml" or ".dll"; for example
            // "release" gives C:\SharperCV\openCVWrapper\bin\release\OpenCVWrapper.
            return @"C:\SharperCV\openCVWrapper\bin\" + which + @"\OpenCVWrapper";
        }
        private static string getLatestBase() {
            string relBase = getBase("release");
            string debugBase = getBase("debug");
            if (!System.IO.File.Exists(relBase + ".xml"))
                return debugBase;
            if (!System.IO.File.Exists(debugBase + ".xml"))
                return relBase;
            // Compares last-write times; when both times are equal the debug build is chosen.
            if (System.IO.File.GetLastWriteTime(relBase + ".xml") > System.IO.File.GetLastWriteTime(debugBase + ".xml"))
                return relBase;
            else
                return debugBase;
        }
        [STAThread]
        static void Main()
        {
            
            
            System.IO.TextWriter tw = new System.IO.StreamWriter(@"C:\temp\test.html");
            System.IO.TextWriter tx = new System.IO.StreamWriter(@"C:\temp\test.xml");
            string prologue = "<html> <title>SharperCV Documentation</title> <body> <h1>SharperCV Documentation V1.0 Beta</h1>";
            string epilogue = "<hr><i>Hey, we know this is very rudimentary documentation with glitches, but our resources are limited.  Please bear with us while we improve it!</i></body></html>";
            string fileNameBase = getLatestBase();
            Reflect2HTML r2H = new Reflect2HTML(fileNameBase, tw, tx, prologue, epilogue);
            r2H.toHTML();
            r2H.toXML();
        }
    }
}
