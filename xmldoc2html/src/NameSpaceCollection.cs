/*
 * The top of the tree: maps namespace names to ClassCollections, creating one on first lookup, and
 * writes each namespace as a heading followed by its classes in sorted order.
 */
using System;
using System.Collections;
using System.IO;

namespace xmldoc2html
{
    class NameSpaceCollection
	{
		SortedList theList;
		public NameSpaceCollection()
		{
			theList = new SortedList();
		}
		public ClassCollection findNS(string nameSpaceName)
		{
			if(theList.ContainsKey(nameSpaceName))
				return (ClassCollection)theList.GetByIndex(theList.IndexOfKey(nameSpaceName));
			ClassCollection newClass = new ClassCollection(nameSpaceName);
			theList.Add(nameSpaceName, newClass);
			return newClass;
		}
		
		public void ToHtml(TextWriter tw, ReflectSource rs)
		{
			for(int i=0; i < theList.Count;i++)
			{
				String ns = (String)theList.GetKey(i);
				
				// Written once for each namespace, so the page holds several body tags after the
				// one in the prologue.
				tw.WriteLine("<body bgcolor = LightSteelBlue>");
				tw.WriteLine("<hr> <h2> NameSpace: {0} </h2>", ns);
				ClassCollection cc = (ClassCollection)theList.GetByIndex(i);
				cc.ToHtml(tw, rs);
			}		
		}

	}

}
