// ReflectSource.cs: Interface to managed C++ assembly using System.Reflection
using System;
using System.Collections;
using System.Reflection;



namespace xmldoc2html
{
    /// <summary>
    /// This is the .Net assembly loader/reflector.
    /// </summary>
    public class ReflectSource
    {
        Assembly theAssm;

        public ReflectSource(string fileNameBase)
        {
            theAssm = Assembly.LoadFile(System.IO.Path.GetFullPath(fileNameBase + ".dll"));
        }
        /// <summary>
        /// This finds all the MethodInfo with the specified name.  It is to get the raw parameter types.
        /// </summary>
        public MethodInfo[] GetMethodInfo(string nameSpaceName, string classname, string methodname)
        {
            ArrayList res = new ArrayList();
            try
            {
                Type t = theAssm.GetType(nameSpaceName + "." + classname);


                // GetMethods does not return constructors, so "#ctor" always produces an empty
                // result.
                MethodInfo[] mi = t.GetMethods();
                for (int i = 0; i < mi.Length; i++)
                    if (mi[i].Name == methodname)
                        res.Add(mi[i]);

            }
            catch
            {
            }
            return (MethodInfo[])res.ToArray(typeof(MethodInfo));


        }

        /// <summary>
        /// "#ctor" is the XML doc name for constructors. A member named the same as its class is
        /// also treated as one.
        /// </summary>
        public bool IsConstructor(string nameSpaceName, string classname, string methodname)
        {
            if (methodname == "#ctor")
                return true;
            return classname == methodname;
        }
    }
}
