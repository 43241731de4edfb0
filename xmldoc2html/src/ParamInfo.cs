/*
 * Holds one documented parameter's name and description and writes them as the two cells that
 * close a table row opened by the caller.
 */
namespace xmldoc2html
{
    using System.IO;

    public class ParamInfo
    {
        public string name;
        public string description;

        public ParamInfo(string name, string description)
        {
            this.name = name;
            this.description = description;

        }

        public void ToHtml(TextWriter tw, ReflectSource rs)
        {
            tw.WriteLine("\t\t<td><i>{0}</i></td> <td>{1}</td>  </tr>", name, description);
        }



    }
}
