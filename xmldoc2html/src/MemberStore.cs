/*
 * Holds one class's members keyed by name, with each key mapping to a list of overloads kept in
 * the order they were added. Output visits names alphabetically and, within a name, overloads in
 * insertion order, passing the class name to each member.
 */
namespace xmldoc2html
{
    using System;
    using System.Collections;
    using System.IO;

    public class MemberStore
    {
        SortedList theList;
        string className;
        public MemberStore(string className)
        {
            theList = new SortedList();
            this.className = className;
        }

        /// <summary>
        /// Adding an existing name appends to its list instead of replacing it.
        /// </summary>
        public void Add(string methodName, Member obj)
        {
            if (!theList.ContainsKey(methodName))
                theList.Add(methodName, new ArrayList());
            ArrayList overloads = (ArrayList)theList.GetByIndex(theList.IndexOfKey(methodName));
            overloads.Add(obj);
        }

        public void ToHtml(TextWriter tw, ReflectSource rs, string nameSpaceName)
        {
            for (int i = 0; i < theList.Count; i++)
            {
                ArrayList ar = (ArrayList)theList.GetByIndex(i);
                for (int j = 0; j < ar.Count; j++)
                {
                    Member mem = (Member)ar[j];
                    mem.ToHtml(tw, rs, nameSpaceName, className);
                }

            }


        }
    }

}
