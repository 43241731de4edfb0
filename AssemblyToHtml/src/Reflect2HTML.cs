/*
 * Loads a compiled assembly by path and uses reflection to write its public surface twice: once as
 * an HTML page and once as a simple tree of XML elements. toHTML and toXML each walk the types the
 * assembly returns, write a red line for any non-public type, and recurse into nested types. Each
 * closes its writer when done. The HTML path lists constructors, then the name-sorted properties,
 * fields and methods declared on the type itself, then nested types. The XML path lists every
 * public member the type returns, including inherited ones.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Text;
using System.IO;

namespace AssemblyToHtml
{
    public class Reflect2HTML {
        private Assembly theAssm;
        private TextWriter tw;
        private TextWriter tx;
        private string prologue;
        private string epilogue;

        private BindingFlags theFlags = (BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);

        public Reflect2HTML(string fileNameBase, TextWriter tw, TextWriter tx, string prologue, string epilogue) {
            // LoadFile needs an absolute path, hence GetFullPath; a missing .dll makes the
            // constructor throw before either writer is used.
            theAssm = Assembly.LoadFile(Path.GetFullPath(fileNameBase + ".dll"));
            this.tw = tw;
            this.tx = tx;
            this.prologue = prologue;
            this.epilogue = epilogue;
        }

        public void toHTML() {
            tw.WriteLine(prologue);
            foreach (Type T in theAssm.GetTypes()) {
                // GetTypes also returns nested types, and IsPublic is false for those, so they
                // show up here as Not public lines and get full sections only through
                // doNestedTypes.
                if (T.IsPublic) {
                    doType("Toplevel", T);
                } else {
                    tw.WriteLine("<font color=\"red\"> Not public {0} </font>", T.Name);
                }
            }
            tw.WriteLine(epilogue);
            tw.Close();
        }

        public void toXML() {
            // The HTML prologue and epilogue also wrap the type elements in the XML output.
            tx.WriteLine(prologue);
            foreach (Type T in theAssm.GetTypes()) {
                if (T.IsPublic) {
                    XML_doType("Toplevel", T);
                } else {
                    tx.WriteLine("<font color=\"red\"> Not public {0} </font>", T.Name);
                }
            }
            tx.WriteLine(epilogue);
            tx.Close();
        }

        /// <summary>
        /// One element per type with a child for each public member, as doMembers lists them;
        /// nested types are written inside their enclosing type's element.
        /// </summary>
        private void XML_doType(string context, Type T) {
            tx.WriteLine("<type context=\"{0}\" name=\"{1}\">", context, T.Name);
            foreach (MemberInfo mi in T.GetMembers(theFlags)) {
                // Unlike the HTML path, members are neither limited to those declared on T nor
                // sorted, and the kind is the MemberType name, such as Method or Property, passed
                // through toCSType.
                tx.WriteLine("<member kind=\"{0}\" name=\"{1}\"/>", toCSType(mi.MemberType.ToString()), mi.Name);
            }
            foreach (Type nested in T.GetNestedTypes(theFlags)) {
                XML_doType("NESTED", nested);
            }
            tx.WriteLine("</type>");
        }
        /// <summary>
        /// These calls fix the order of sections on the page; doNestedTypes calls back into doType,
        /// so the depth of nesting follows the type tree.
        /// </summary>
        private void doType(string context, Type T) {
            doTypeName(context, T);
            doConstructors(T);
            doProperties(T);
            doFields(T);
            doMethods(T);
            doNestedTypes(T);
        }
        private void doTypeName(string context, Type T) {
            if (T.IsEnum) {
                tw.WriteLine("<h2>{0} Enumerated Type: {1}</h2>", context, T.Name);
            } else {
                tw.WriteLine("<h2>{0} Class: {1}</h2>", context, T.Name);
            }
        }
        private void doConstructors(Type T) {
            ConstructorInfo[] ci = T.GetConstructors(theFlags);
            if (ci.Length > 0) {
                tw.WriteLine("<h3>Public constructors:</h3>");
                tw.WriteLine("<ul>");
                for (int i = 0; i < ci.Length; i++) {
                    // Constructors pass "()" as the empty form, so a parameterless constructor
                    // prints as Name(), while a parameterless method prints only its name.
                    tw.WriteLine("<li>{0}{1}", T.Name, formatParams(ci[i].GetParameters(), "(", ")", "()"));
                }
                tw.WriteLine("</ul>");
            }
        }
        private string cvtParam(ParameterInfo p) {
            string s = "";
            // By-reference parameters keep the trailing & that Type.ToString adds, so an out int
            // parameter x prints as out int& followed by the blue x.
            if (p.IsOut) s = "out ";
            s += string.Format("{0} <font color=\"blue\">{1}</font>", toCSType(p.ParameterType.ToString()), p.Name);
            return s;
        }
        private string toCSType(string stringIn) {
            if (stringIn == null) return null;
            // Replacements act on substrings anywhere in the text, in this order: "System.Int32[]"
            // loses "System." and then becomes "int[]", and "System.Single" becomes "float".
            stringIn = stringIn.Replace("SharperCV.", "");
            stringIn = stringIn.Replace("System.", "");
            stringIn = stringIn.Replace("Int32", "int");
            stringIn = stringIn.Replace("Void", "void");
            stringIn = stringIn.Replace("Double", "double");
            stringIn = stringIn.Replace("Float", "float");
            stringIn = stringIn.Replace("Boolean", "bool");
            stringIn = stringIn.Replace("Single", "float");
            stringIn = stringIn.Replace("String", "string");
            stringIn = stringIn.Replace("Uint", "uint");
            return stringIn;
        }
        private void doProperties(Type T) {
            MemberInfo[] mia;
            mia = memberFilterAndSort(T, T.GetProperties(theFlags));
            if (mia.Length > 0) {
                tw.WriteLine("<h3>Public properties:</h3>");
                tw.WriteLine("<ul>");
                for (int i = 0; i < mia.Length; i++) {
                    PropertyInfo pi = (PropertyInfo)mia[i];
                    tw.WriteLine("<li>{0}", pi.Name);
                    // GetAccessors with no argument returns only public accessors, under their
                    // compiled names such as get_X and set_X, each shown with its return type and
                    // parameters.
                    MethodInfo[] mti = pi.GetAccessors();
                    if (mti.Length > 0) {
                        tw.WriteLine("<ul>");
                        for (int j = 0; j < mti.Length; j++) {
                            tw.WriteLine("<li>{0} {1}{2}", toCSType(mti[j].ReturnType.ToString()), mti[j].Name,
                                formatParams(mti[j].GetParameters(), "(", ")", ""));
                        }
                        tw.WriteLine("</ul>");
                    }
                }
                tw.WriteLine("</ul>");
            }
        }
        private string formatParams(ParameterInfo[] ps, string opener, string closer, string none) {
                int np = ps.Length;
                // For example, parameters int a and double b give "(int <font
                // color="blue">a</font>, double <font color="blue">b</font>)"; no separator
                // follows the last one.
                if (np == 0) return none;
                StringBuilder sb = new StringBuilder(opener);
                for (int i = 0; i < np; i++) {
                    sb.Append(cvtParam(ps[i]));
                    if (i < np - 1) sb.Append(", ");
                }
                sb.Append(closer);
                return sb.ToString();
        }
        private void doMembers(Type T) {
            MemberInfo[] mi;
            // Unlike the other sections, this list keeps inherited members and their unsorted
            // order, and it labels each one by its MemberType kind.
            mi = T.GetMembers(theFlags);
            if (mi.Length > 0) {
                tw.WriteLine("<h3>Public Members:</h3>");
                tw.WriteLine("<ul>");
                for (int i = 0; i < mi.Length; i++) {
                    tw.WriteLine("<li>{0} {1}", toCSType(mi[i].MemberType.ToString()), mi[i].Name);
                }
                tw.WriteLine("</ul>");
            }
        }
        private void doFields(Type T) {
            MemberInfo[] mia;
            // Fields declared in base types are dropped, so each field is listed only under the
            // class that declares it.
            mia = memberFilterAndSort(T, T.GetFields(theFlags));
            if (mia.Length > 0) {
                tw.WriteLine("<h3>Public Fields:</h3>");
                tw.WriteLine("<ul>");
                for (int i = 0; i < mia.Length; i++) {
                    FieldInfo fi = (FieldInfo)mia[i];
                    if (!fi.IsSpecialName) // HACK to eliminate backingstore fields
                        tw.WriteLine("<li>{0} {1}", toCSType(fi.FieldType.ToString()), fi.Name);
                }
                tw.WriteLine("</ul>");
            }
        }
        private void doNestedTypes(Type T) {
            Type[] ta;
            ta = T.GetNestedTypes(theFlags);
            if (ta.Length > 0) {
                tw.WriteLine("<h3>NESTED TYPES:</h3>");
                tw.WriteLine("<ul>");
                for (int i = 0; i < ta.Length; i++) {
                    tw.Write("<li>");
                    doType("NESTED", ta[i]);
                }
                tw.WriteLine("</ul>");
            }
        }
        private MemberInfo[] memberFilterAndSort(Type T, MemberInfo[] mi) {
            ArrayList al = new ArrayList();
            
            for (int i = 0; i < mi.Length; i++) {
                // Keeps only members whose DeclaringType is exactly T, which leaves out members
                // inherited from base types such as Object.
                if (mi[i].DeclaringType == T) {
                    al.Add(mi[i]);
                }
            }
            // Overloads share a name, and ArrayList.Sort is not stable, so the relative order of
            // overloads is not fixed.
            al.Sort(new MyComp());

            
            return (MemberInfo[])al.ToArray(typeof(MemberInfo));
        }
        private void doMethods(Type T) {
            MemberInfo[] mia;
            mia = memberFilterAndSort(T, T.GetMethods(theFlags));
            if (mia.Length > 0) {
                tw.WriteLine("<h3>Public Methods:</h3>");
                tw.WriteLine("<ul>");
                for (int i = 0; i < mia.Length; i++) {
                    MethodInfo mti = (MethodInfo)mia[i];
                    // Property accessors are public methods declared on T, so get_ and set_
                    // methods appear here again after the properties section.
                    tw.WriteLine("<li>{0} {1}{2}", toCSType(mti.ReturnType.ToString()), mti.Name,
                                formatParams(mti.GetParameters(), "(", ")", ""));
                }
                tw.WriteLine("</ul>");
            }
        }
    
    }
    class MyComp : IComparer {
        /// <summary>
        /// Both arguments are cast to MemberInfo, so the sorted list must hold only MemberInfo
        /// objects; names are compared with string.CompareTo, which is culture-sensitive.
        /// </summary>
        public int Compare(object x, object y) {
            MemberInfo mix = (MemberInfo)x;
            MemberInfo miy = (MemberInfo)y;
            return (mix.Name.CompareTo(miy.Name));
        }
    }
}
