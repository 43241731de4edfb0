/*
 * A Windows form that turns an XML documentation file and its matching assembly into a single HTML
 * page. At construction it picks the newer of two build outputs and loads both the XML and the DLL
 * from that same file stem. Each button click rebuilds the namespace, class and member tree from
 * the XML member entries, then writes the HTML file. Entries are sorted by the one-letter prefix
 * of their ID: methods and properties are stored, type entries are parsed but dropped, and any
 * other kind brings up a message box.
 */
namespace xmldoc2html
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;

	public class Form1 :  Form
	{
		private Button button1;
		private Label label1;
		private ListBox listBox1;
		NameSpaceCollection theNameSpaces;
		ReflectSource rs;
		XmlSource src;


		string getBase(string which)
		{return @"C:\SharperCV\openCVWrapper\bin\" + which + @"\OpenCVWrapper";}
		/// <summary>
		/// Picks whichever build's XML file was written last, falling back to the other if one file
		/// is missing. If neither exists the debug stem is returned and loading fails later.
		/// </summary>
		string getLatestBase()
		{
			string rBase = getBase("release");
			string dBase = getBase("debug");
			if(!File.Exists(rBase+".xml")) return dBase;
			if(!File.Exists(dBase+".xml")) return rBase;
			// Ties in write time go to the debug build.
			if(File.GetLastWriteTime(rBase+".xml") > File.GetLastWriteTime(dBase+".xml")) return rBase;
			return dBase;
		}


		/// <summary>
		/// Required designer variable.
		/// </summary>
		 System.ComponentModel.Container components = null;

		string prologue = "<html> <title>SharperCV Documentation</title> <body> <h1>SharperCV Documentation V1.0 Beta</h1>";
		string epilogue= "<hr><i>Hey, we know this is very rudimentary documentation with glitches, but our resources are limited.  Please bear with us while we improve it!</i></body></html>";
		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			theNameSpaces = new NameSpaceCollection();

			// The same stem feeds both readers, so the XML text and the reflected signatures come
			// from one build.
			string Base = getLatestBase();
			this.Text = "Document generator using " + Base;
			rs = new ReflectSource(Base);
			src = new XmlSource(Base);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(536, 64);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(112, 24);
			this.button1.TabIndex = 0;
			this.button1.Text = "button1";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(480, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(176, 32);
			this.label1.TabIndex = 1;
			this.label1.Text = "label1";
			// 
			// listBox1
			// 
			this.listBox1.HorizontalScrollbar = true;
			this.listBox1.Location = new System.Drawing.Point(16, 48);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(472, 329);
			this.listBox1.TabIndex = 2;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(680, 405);
			this.Controls.Add(this.listBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button1);
			this.Name = "Form1";
			this.Text = "Form1";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}
		private void button1_Click(object sender, EventArgs e)
		{
			string name, summary, remarks, returns; 
			ParamInfo[] parameters;

			
			// A fresh tree on every click, so pressing the button again does not list members
			// twice.
			theNameSpaces = new NameSpaceCollection();
			// Cleared together with the tree; otherwise every anchor from the previous run would
			// count as already used and be left out.
			Member.alreadyUsedXrefs.Clear();
			int cnt = src.numItems();
			label1.Text = cnt.ToString();
			listBox1.Items.Clear();
			Cursor = Cursors.WaitCursor;
			for(int i =0; i < cnt ; i++)
			{
				src.getItem(i, out name, out summary, out parameters, out remarks, out returns);
				// The first character is the kind prefix of the member ID, such as "M:" for
				// methods; an empty name would throw here.
				switch(name[0])
				{
					case 'M': 
						string nameSpace, className, methodName, paramList;
						splitName(name, out nameSpace, out className, out methodName, out paramList);
						addMember(false, nameSpace, className, methodName, paramList, summary, parameters, remarks,returns);
						break;
					case 'T':
						// The parsed names are not stored, so classes reach the output only
						// through their members.
						splitTypeName(name, out nameSpace, out className);
						break;
					case 'P':
						splitName(name, out  nameSpace, out  className, out  methodName, out  paramList);
						addMember(true, nameSpace, className, methodName, paramList, summary, parameters, remarks,returns);
						break;
					default:
						MessageBox.Show("NotYet " + name);
						break;
				}
			}
			generateHtml();
			Cursor = Cursors.Default;
		}
		/// <summary>
		/// Drops the two-character prefix and keeps the first two dot-separated parts, e.g.
		/// "T:A.Widget" gives ns "A" and class "Widget"; "T:A.B.C" gives "A" and "B", and a name
		/// with no dot throws.
		/// </summary>
		private void splitTypeName(string name, out string ns, out string className)
		{
			name = name.Substring(2);
			string[] tokens = name.Split('.');
			ns = tokens[0];
			className = tokens[1];
		}
		/// <summary>
		/// The parameter list is cut off first so dots inside parameter types do not affect the
		/// split, e.g. "M:A.B.Widget.Draw(System.Int32)" gives paramList "(System.Int32)", member
		/// "Draw", class "Widget" and ns "A.B"; a name with no parameters gets a null paramList.
		/// </summary>
		private void splitName(string name, out string ns, out string className, out string memberName,  out string paramList)
		{
			name = name.Substring(2);
			int parmPos = name.IndexOf("(");
			if(parmPos >= 0)
			{
				paramList = name.Substring(parmPos);
				name = name.Substring(0,parmPos);
			}
			else
				paramList = null;

			string[] tokens = name.Split('.');
			int len = tokens.Length;
			memberName = tokens[len-1];
			className = tokens[len-2];
			ns = tokens[0];
			for(int i= 1; i < len-2; i++)
				ns += "." + tokens[i];
		}
		/// <summary>
		/// Overwrites the output file on every run, with the namespace sections placed between the
		/// prologue and the epilogue.
		/// </summary>
		private void generateHtml()
		{
			TextWriter tw = new StreamWriter(@"C:\SharperCV\docs\SharperCV.html");
			tw.WriteLine(prologue);
			theNameSpaces.ToHtml(tw, rs);
			tw.WriteLine(epilogue);
			tw.Close();

		}


		/// <summary>
		/// Walks down to the namespace and then the class, creating each level as needed, and files
		/// the member under its name so overloads share one list.
		/// </summary>
		private void addMember(bool isProperty, string ns, string cn, string mn,  string pl, string summary, ParamInfo[] parameters, string remarks, string returns)
		{
			ClassCollection thisClass = theNameSpaces.findNS(ns);
			MemberStore thisMember = thisClass.findClass(cn);
			thisMember.Add(mn, new Member(isProperty, mn,   summary, pl, parameters, remarks, returns));
		}


	}

}
