/*
 * Maps class names within one namespace to their MemberStore, creating a store on first lookup,
 * and writes each class as an HTML heading and list in sorted name order, passing the namespace
 * name down so members can be looked up by reflection.
 */
namespace xmldoc2html
{
    using System;
    using System.Collections;
    using System.IO;

    class ClassCollection
    {
        SortedList theList;
        string nameSpaceName;

        public ClassCollection(string nameSpaceName)
        {
            this.nameSpaceName = nameSpaceName;
            theList = new SortedList();
        }

        /// <summary>
        /// A name seen for the first time gets an empty store, so callers never receive null and
        /// repeated names share one store.
        /// </summary>
        public MemberStore findClass(string className)
        {
            if (theList.ContainsKey(className))
                return (MemberStore)theList.GetByIndex(theList.IndexOfKey(className));
            MemberStore ms = new MemberStore(className);
            theList.Add(className, ms);
            return ms;

        }

        public void ToHtml(TextWriter tw, ReflectSource rs)
        {
            for (int i = 0; i < theList.Count; i++)
            {
                String className = (String)theList.GetKey(i);

                tw.WriteLine("<h3> Class: {0} </h3> <ul>", className);
                MemberStore ms = (MemberStore)theList.GetByIndex(i);
                ms.ToHtml(tw, rs, nameSpaceName);
                tw.WriteLine("</ul>");
            }


        }
    }
}
