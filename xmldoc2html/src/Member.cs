namespace xmldoc2html
{
    using System;
    using System.Reflection;
    using System.IO;
    using System.Collections;

    public class Member
    {
        string name;
        string summary;
        string parameterList;
        ParamInfo[] parameters;
        string remarks;
        string returns;
        bool isProperty;

        /// <summary>
        /// Static, so it is shared across all classes; each button click clears it.
        /// Only the first member with a given "Class.name" gets the anchor, and overloads get none.
        /// </summary>
        internal static SortedList alreadyUsedXrefs = new SortedList();

        public Member(bool isProperty, string name, string summary, string parameterList, ParamInfo[] parameters, string remarks, string returns)
        {
            this.isProperty = isProperty;
            this.name = name;
            this.summary = summary;
            this.parameterList = parameterList;
            this.parameters = parameters;
            this.remarks = remarks;
            this.returns = returns;
        }

        string mayBe(string s)
        {
            if (s == null)
                return "";
            return s;
        }
        /// <summary>
        /// Look up a string, get it's openCV equal equivalence, and mark up for html.
        /// </summary>
        string xml2OpenCVType(string stringIn)
        {
            if (stringIn == null) return null;

            stringIn = stringIn.Replace("SharperCV.", "");
            stringIn = stringIn.Replace("System.", "");
            stringIn = stringIn.Replace("Int32", "int");
            stringIn = stringIn.Replace("Void", "void");

            stringIn = stringIn.Replace("Double", "double");
            stringIn = stringIn.Replace("Float", "float");
            stringIn = stringIn.Replace("Boolean", "bool");
            stringIn = stringIn.Replace("Single", "float");
            stringIn = stringIn.Replace("String", "string");
            
            return @"<font color=""green"">" + stringIn + "</font>";
        }

        /// <summary>
        /// This is a "string preserver" take the contents in the (.....) and convert
        /// the parameter names in the documentation to the openCV types.  The original
        /// code expects to find this types in the reflection info, but that has been
        /// removed.  So we put them directly in the documentation.
        /// </summary>
        /// <returns>A formatted string.  It will be marked in red if the formal parameters differ from the format string</returns>
        string paramMerge(MethodInfo mis, string paramsIn)
        {
            if (paramsIn == null)
                return "()";
            string stripped = paramsIn.Substring(1, paramsIn.Length - 2);
            string parameterString = "";
            string[] tokens = stripped.Split(',');
            
            // If the doc comment's param count differs from the signature, the raw list is shown
            // in red rather than being paired up wrongly.
            if (tokens.Length != parameters.Length)
               return @"<font color=red>" + paramsIn + @"</font>";

            for (int i = 0; i < parameters.Length; i++)
            {
                string s = tokens[i];
                // A trailing '@' is the XML doc marker for a by-reference parameter.
                if (s.EndsWith("@"))
                    s = @"<font color=red>out/ref</font> " + s.Substring(0,s.Length-1);
                parameterString =
                    parameterString + xml2OpenCVType(s) + " " + parameters[i].name + ", ";
            }

            // Removes the trailing ", ". Reached only when there is at least one parameter,
            // because "()" would give one empty token against zero params and so take the red
            // branch.
            parameterString = "(" + parameterString.Substring(0, parameterString.Length - 2) + ")";
            return parameterString;
        }
        public void ToHtml(TextWriter tw, ReflectSource rs, string nameSpaceName, string className)
        {
            // A property's type is its getter's return type.
            MethodInfo[] mis = rs.GetMethodInfo(nameSpaceName, className, isProperty ? "get_" + name : name);
            MethodInfo thisOne =null;
            string returnType = "";

            // With overloads the first reflected method's return type is used for every overload.
            // With no match the return type stays empty.
            if (mis.Length == 1)
            {
                returnType = mis[0].ReturnType.ToString();
                thisOne = mis[0];
            }
            else
                if (mis.Length > 1)
            {
                returnType = mis[0].ReturnType.ToString();
                thisOne = mis[0];

            }
           
            bool constructor = rs.IsConstructor(nameSpaceName, className, name);
            String xref = "<a name=\"" + className + "." + name + "\"> </a>";
            if (alreadyUsedXrefs.Contains(xref))
                xref = "";
            else
                alreadyUsedXrefs.Add(xref, null);
            
            // Constructor headings carry no anchor, so the xref computed for them is recorded but
            // never written.
            if (isProperty)
                tw.WriteLine("<li> <h4> Property: {0} {1} {2} </h4> ", xref , xml2OpenCVType(returnType), name);
            else if (constructor)
                tw.WriteLine("<li> <h4> Constructor: {0} {1} </h4> ", className, paramMerge(thisOne, parameterList));
            else
                tw.WriteLine("<li> <h4> Method: {0} {1} {2} {3} </h4> ", xref, xml2OpenCVType(returnType), name, paramMerge(thisOne, parameterList));
            if(summary != null)
                tw.WriteLine(" <b> Summary: </b> {0} <br> ", summary);

            if (parameters.Length > 0)
            {
                tw.WriteLine("<table>");
                tw.WriteLine("<TR><td><b>Parameters:</b></td> <td><b>Description</b></td></TR>");
                for (int i = 0; i < parameters.Length; i++)
                {
                    tw.Write("<tr>");
                    parameters[i].ToHtml(tw, rs);
                }
                tw.WriteLine("<br> </table> ");

            }
            if (returns != null)
                tw.WriteLine(" <br> <b> Returns: </b> {0} <br> ", returns);
            if (remarks != null)
                tw.WriteLine(" <br> <b> Remarks: </b> {0} <br> ", remarks);
            tw.WriteLine("<hr>");
        }

    }
}
