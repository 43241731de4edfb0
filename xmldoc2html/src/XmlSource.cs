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
            // Only member elements under doc/members are kept; their order in the file sets the
            // index used by getItem.
            members = xDoc.SelectNodes("doc/members/member");

        }


        public int numItems()
        {
            return members.Count;
        }

        /// <summary>
        /// Summary, remarks and returns come back null when absent, while parameters is an empty
        /// array when there are no param elements; a missing name attribute throws.
        /// </summary>
        public void getItem(int indx, out string name, out string summary, out ParamInfo[] parameters, out string remarks, out string returns)
        {
            XmlNode thisMember = members.Item(indx);
            summary = fetchSingleNode(thisMember, "summary");
            remarks = fetchSingleNode(thisMember, "remarks");
            returns = fetchSingleNode(thisMember, "returns");

            name = thisMember.Attributes.GetNamedItem("name").InnerText;
            XmlNodeList paramNodes = thisMember.SelectNodes("param");
            parameters = new ParamInfo[paramNodes.Count];
            for (int i = 0; i < paramNodes.Count; i++)
            {
                string paramName = paramNodes.Item(i).Attributes.GetNamedItem("name").InnerText;
                string description = cleanUp(paramNodes.Item(i).InnerText);
                parameters[i] = new ParamInfo(paramName, description);
            }
        }

        private string fetchSingleNode(XmlNode nd, string selector)
        {
            XmlNode node = nd.SelectSingleNode(selector);
            if (node != null)
                return cleanUp(node.InnerText);
            return null;
        }

        /// <summary>
        /// Turns CRLF into spaces, then repeatedly collapses double spaces, e.g. "a\r\n    b"
        /// becomes "a     b", then "a   b", then "a  b", and finally "a b"; a lone "\n" is left as
        /// is.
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
