// XmlSource.cs: Load a generated XML documentation file

namespace xmldoc2html
{
    using System;
    using System.Xml;


    public class XmlSource
    {
        XmlDocument xDoc;
        XmlNodeList members;

        public XmlSource(string fileNameBase)
        {
            xDoc = new XmlDocument();
            xDoc.Load(fileNameBase + ".xml");
            members = xDoc.SelectNodes("doc/members/member");

        }


        public int numItems()
        {
            return members.Count;
        }

        /// <summary>
        /// Reads the member at this index. Missing summary, remarks or returns come back null, and
        /// a member with no param elements gets an empty array, never null.
        /// </summary>
        public void getItem(int indx, out string name, out string summary, out ParamInfo[] parameters, out string remarks, out string returns)
        {
            XmlNode thisMember = members.Item(indx);
            summary = fetchSingleNode(thisMember, "summary");
            remarks = fetchSingleNode(thisMember, "remarks");
            returns = fetchSingleNode(thisMember, "returns");

            // Assumes every member and param element has a name attribute; if one is absent,
            // GetNamedItem returns null and InnerText throws.
            name = thisMember.Attributes.GetNamedItem("name").InnerText;
            XmlNodeList paramNodes = thisMember.SelectNodes("param");
            parameters = new ParamInfo[paramNodes.Count];
            for (int i = 0; i < paramNodes.Count; i++)
            {
                string name1 = paramNodes.Item(i).Attributes.GetNamedItem("name").InnerText;
                string description1 = cleanUp(paramNodes.Item(i).InnerText);
                parameters[i] = new ParamInfo(name1, description1);
            }
        }

        private string fetchSingleNode(XmlNode nd, string selector)
        {
            string ret;
            XmlNode sumNode = nd.SelectSingleNode(selector);
            if (sumNode != null)
                ret = cleanUp(sumNode.InnerText);
            else
                ret = null;

            return ret;
        }

        /// <summary>
        /// Turns CRLF line breaks into spaces and collapses runs of spaces until none remain. Lone
        /// LF characters and tabs are left as they are.
        /// </summary>
        string cleanUp(string s)
        {
            string ss = s.Replace("\r\n", " ");
            while (ss.IndexOf("  ") >= 0)
            {
                ss = ss.Replace("  ", " ");

            }

            return ss;
        }

    }

}
