/*
 * Runs the documentation tools end to end. Each test writes its inputs to fixed paths under
 * C:\Temp and C:\SharperCV, runs a tool's executable in this process or drives its form, and then
 * reads the files the tool wrote. SetUp records the starting directory in bin and enters a new
 * random temporary folder. TearDown returns to bin and deletes that folder. wrapperBuild copies a
 * built OpenCVWrapper file from bin into the debug or release output folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

/// <summary>
/// Each tool runs in a new empty folder, where its Windows paths are plain file names.
/// </summary>
[TestFixture]
public class ToolTests
{
    private string bin, folder;

    [SetUp]
    public void enterFolder()
    {
        bin = Environment.CurrentDirectory;
        // A random name gives each test its own new folder.
        folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        Environment.CurrentDirectory = folder;
    }

    [TearDown]
    public void leaveFolder()
    {
        // The working directory is restored first, so the folder is not in use when it is deleted
        // with its contents.
        Environment.CurrentDirectory = bin;
        Directory.Delete(folder, true);
    }

    private void wrapperBuild(string extension, string which = "debug")
    {
        // This copy does not overwrite, so the target folder must exist and the file must not be
        // there yet.
        File.Copy(Path.Combine(bin, "OpenCVWrapper" + extension), @"C:\SharperCV\openCVWrapper\bin\" + which + @"\OpenCVWrapper" + extension);
    }

    [Test]
    public void mergerMapsLinks()
    {
        string[] pages = { "3dReconstruction", "BasicFuncs", "Bibliography", "Experimental", "Highgui", "ImageProcessing", "Motion_Tracking", "ObjectRecognition", "StructAnalysis" };
        // Every page gets a bare HTML file and an empty map, so only BasicFuncs carries links.
        foreach (string page in pages)
        {
            File.WriteAllText(@"C:\Temp\OpenCVRef_" + page + ".htm", "<html><head></head><body>\n");
            File.WriteAllText(@"C:\Temp\explicit-map-" + page + ".txt", "");
        }
        // BasicFuncs links to cvAdd and cvSolve, and its map sends Add and Solve to CvImage.Add
        // and CvImage.Solve.
        File.WriteAllText(@"C:\Temp\OpenCVRef_BasicFuncs.htm", "<html><head></head><body>\n<a href=\"#decl_cvAdd\">cvAdd</a>\n<a href=\"#decl_cvSolve\">cvSolve</a>\n");
        File.WriteAllText(@"C:\Temp\explicit-map-BasicFuncs.txt", "Add,CvImage.Add\nSolve,CvImage.Solve\n");
        File.WriteAllText(@"C:\Temp\script.js", "<script></script>");
        File.WriteAllText(@"C:\Temp\prologue-disclaimer.txt", "");
        // The NDoc folder is one directory whose name ends in a backslash.
        string doc = Directory.CreateDirectory(@"C:\SharperCV\doc\").FullName;
        // There are two NDoc pages: Add is linked to, and Sub is linked to by no page.
        File.WriteAllText(Path.Combine(doc, "SharperCV.CvImage.Add.html"), "");
        File.WriteAllText(Path.Combine(doc, "SharperCV.CvImage.Sub.html"), "");
        TextReader stdin = Console.In;
        // During the run, console input is one empty line instead of the keyboard, and the
        // original reader is put back afterwards.
        Console.SetIn(new StringReader("\n"));
        // This runs the tool's entry point in this process and waits for it to return.
        AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(bin, "DocumentationMerger.exe"));
        Console.SetIn(stdin);

        Assertion.Assert("Mapped link", File.ReadAllText(@"C:\Temp\OpenCVRef_BasicFuncs.html").Contains("<script>sharper(\"CvImage.Add\")</script>"));
        // CvImage.Solve has no NDoc page, so its row is dropped and Solve is unmapped.
        Assertion.Assert("Unmapped link", File.ReadAllText(@"C:\Temp\unmapped.txt") == "Solve\n");
        Assertion.Assert("Unmapped link of the page", File.ReadAllText(@"C:\Temp\unmapped-BasicFuncs.txt") == "Solve\n");
        // Only CvImage.Sub is listed, with a count of 0.
        Assertion.Assert("NDoc pages nothing links to", File.ReadAllText(@"C:\Temp\file_list.txt") == "CvImage.Sub,0\n");
    }

    [Test]
    public void xmldoc2htmlButtonWritesPage()
    {
        wrapperBuild(".xml");
        wrapperBuild(".dll");
        xmldoc2html.Form1 form = new xmldoc2html.Form1();
        // PerformClick only fires on a button that can be selected, so the form is shown first.
        form.Show();
        ((Button)typeof(xmldoc2html.Form1).GetField("button1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
        form.Close();
        // The click is expected to have written the whole wrapper documentation to this page.
        string page = File.ReadAllText(@"C:\SharperCV\docs\SharperCV.html");
        Assertion.Assert("Class missing", page.Contains("Class: CvImage"));
        Assertion.Assert("Method missing", page.Contains("</font> FloodFill "));
        Assertion.Assert("Property missing", page.Contains("Property: <a name=\"CvImage.Size\"> </a> <font color=\"green\">CvSize</font> Size"));
    }

    [Test]
    public void toolsTakeLatestBuild()
    {
        string release = @"C:\SharperCV\openCVWrapper\bin\release\OpenCVWrapper";
        wrapperBuild(".xml", "release");
        wrapperBuild(".dll", "release");
        // The release build is made first but written last.
        File.SetLastWriteTime(release + ".xml", DateTime.Now.AddHours(1));
        wrapperBuild(".xml");
        wrapperBuild(".dll");
        File.SetLastWriteTime(@"C:\SharperCV\openCVWrapper\bin\debug\OpenCVWrapper.xml", DateTime.Now);
        // The form's title is expected to name the newest build, and the private static
        // getLatestBase, called by reflection with no arguments, must return that same path.
        Assertion.Assert("xmldoc2html", new xmldoc2html.Form1().Text.EndsWith(release));
        Assertion.Assert("AssemblyToHtml", (string)typeof(AssemblyToHtml.Form1).GetMethod("getLatestBase", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null) == release);
    }

    [Test]
    public void assemblyToHtmlWritesBoth()
    {
        wrapperBuild(".dll");
        // The tool writes test.html and test.xml under C:\temp, and both are then read back.
        AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(bin, "AssemblyToHtml.exe"));
        Assertion.Assert("HTML", File.ReadAllText(@"C:\temp\test.html").Contains("<h2>Toplevel Class: CvImage</h2>"));
        string xml = File.ReadAllText(@"C:\temp\test.xml");
        Assertion.Assert("XML type", xml.Contains("<type context=\"Toplevel\" name=\"CvImage\">\n<member kind=\"Method\""));
        // Nested types are expected to be marked NESTED, as opposed to Toplevel.
        Assertion.Assert("XML nested type", xml.Contains("<type context=\"NESTED\" name=\"TrackbarCallback\">"));
    }
}
