/*
 * Rewrites a fixed set of HTML reference pages by adding script calls that link their declarations
 * to NDoc pages. The constructor drives everything: it reads a script and a disclaimer, lists the
 * NDoc page names, then handles each source name in turn. For each one, build_table loads its
 * comma-separated mapping file, filtered against those page names, and parse_file copies the .htm
 * page to .html with the additions. generate_NDoc_FileList must run before build_table, because
 * the filtering reads ndoc_list.
 */
using System ;
using System.Collections ;
using System.IO ;
using System.Text ;
using System.Text.RegularExpressions ;

namespace DocumentationMerger {
	partial class Merger {
		/// <summary>
		/// Wraps the non-null result of translate in a script tag that calls sharper with it; a
		/// null result is passed on, so parse_file adds no line.
		/// </summary>
		public string output_string(string link) {
			string mapping = translate(link) ;
			if (mapping != null) return "<script>sharper(\"" + mapping + "\")</script>" ;
			return null ;
		}
		const string base_path = @"C:\Temp\" ;
		const string base_prefix = @"C:\Temp\OpenCVRef_" ;
		const string base_mapping_prefix = "explicit-map-" ;
		const string base_suffix = ".htm" ;
		const string output_suffix = ".html" ;
		/// <summary>
		/// Each name gives the input C:\Temp\OpenCVRef_&lt;name&gt;.htm, the output .html, the
		/// mapping file explicit-map-&lt;name&gt;.txt and unmapped-&lt;name&gt;.txt.
		/// </summary>
		static string[] source_files = { "3dReconstruction","BasicFuncs","Bibliography","Experimental","Highgui","ImageProcessing","Motion_Tracking","ObjectRecognition","StructAnalysis" } ;
		string script ;
		string disclaimer ;
		TextReader tr ;
		TextWriter unmapped = new StreamWriter(@"C:\Temp\unmapped.txt") ;
		TextWriter tw ;
		TextWriter table_sink ;
		TextWriter local_unmapped ;
		int unmapped_count = 0 ;
		int global_unmapped_count = 0 ;
		int mapped_count = 0 ;
		int global_mapped_count = 0 ;
		/// <summary>
		/// Rows of two fields from the current mapping file, rebuilt by build_table for each source
		/// file.
		/// </summary>
		string[][] translate_table ;
		string[] ndoc_list ;
		/// <summary>
		/// Runs parallel to ndoc_list, one counter per page name, zeroed in generate_NDoc_FileList.
		/// </summary>
		int[] ndoc_hits ;
		bool individual_mapping_files = false ;
		bool dump_valid_mappings = false ;
		/// <summary>
		/// When true, build_table keeps only rows whose second field equals an ndoc_list entry.
		/// </summary>
		bool destroy_invalid_mappings = true ;

		/// <summary>
		/// Keeps its secondary strings sorted after every add, so get_all with primary "cv" and
		/// adds "B","A" returns "cvA","cvB".
		/// </summary>
		private class DocumentEntry {
			public string primary ;
			ArrayList secondary = new ArrayList() ;
			public DocumentEntry(string primary) { this.primary = primary ; }
			public void add(string secondary) {
				this.secondary.Add(secondary) ;
				this.secondary.Sort() ;			
			}
			public string get_index(int index) { return (string)secondary[index] ; }
			public string[] get_all() {
				string[] tmp = new string[secondary.Count] ;
				for (int i=0;i<secondary.Count;i++) tmp[i] = primary + secondary[i] ;
				return tmp ;
			}
			public override string ToString() {
				System.Text.StringBuilder sb = new System.Text.StringBuilder(primary+"\n") ;
				for (int i=0;i<secondary.Count;i++) sb.Append("\t" + secondary[i] + "\n") ;
				sb.Append("\n") ;
				return sb.ToString() ;
			}
		}

	public Merger() {
			StreamReader script_sr = new StreamReader(@"C:\Temp\script.js") ;
			StreamReader disclaimer_sr = new StreamReader(@"C:\Temp\prologue-disclaimer.txt") ;
			script = script_sr.ReadToEnd() ;
			disclaimer = disclaimer_sr.ReadToEnd() ;
			script_sr.Close() ;
			disclaimer_sr.Close() ;
			generate_NDoc_FileList() ;
			// The per-file writers opened here and in build_table are closed at the end of the
			// same pass, and the counters are reset, so each printout covers one file.
			for (int i=0;i<source_files.Length;i++) {
				local_unmapped = new StreamWriter(@"C:\Temp\unmapped-" + source_files[i] + ".txt") ;
				individual_mapping_files = false ;
				dump_valid_mappings = false ;
				tr = new StreamReader(base_prefix + source_files[i] + base_suffix) ;
				tw = new StreamWriter(base_prefix + source_files[i] + output_suffix) ;
				build_table(i) ;
				parse_file() ;
				table_sink.Close() ;
				tr.Close() ;
				tw.Close() ;
				Console.WriteLine("Source File [{0}]\n\tUnmapped References [{1}]\n\tMapped References [{2}]",source_files[i],unmapped_count,mapped_count) ;
				global_unmapped_count += unmapped_count ;
				global_mapped_count += mapped_count ;
				unmapped_count = 0 ;
				mapped_count = 0 ;
				local_unmapped.Close() ;
			}
			unmapped.Close() ;
			Console.WriteLine("Globally Unmapped References [{0}]\nGlobally Mapped References [{1}]",global_unmapped_count,global_mapped_count) ;
			write_NDoc_FileList(false) ;
		}

		// Find all <a href="#decl_Cv ...
		//
		public void parse_file() {
			Regex jump = new Regex("<a href=\"#decl_Cv", RegexOptions.IgnoreCase) ;
			Regex direct = new Regex("<a name=\"", RegexOptions.IgnoreCase) ;
			Regex patch = new Regex("</head><body>", RegexOptions.IgnoreCase) ;
			Regex clear = new Regex("</h1>", RegexOptions.IgnoreCase) ;
			bool direct_match = false ;
			bool patch_done = false ;
			bool disclaimer_done = false ;
			Match tmp ;
			string line ;
			// The script goes before the first line holding the head/body join and the disclaimer
			// after it, each only once. Once a line contains a named anchor, later lines are
			// copied but no longer searched for links.
			while ((line = tr.ReadLine()) != null) {
				if (!patch_done && patch.IsMatch(line)) {
					tw.Write(script) ;
					patch_done = true ;
				}
				tw.WriteLine(line) ;
				if (!disclaimer_done && patch.IsMatch(line)) {
					tw.WriteLine(disclaimer) ;
					disclaimer_done = true ;
				}
				if (!direct_match) {
					if (direct.IsMatch(line)) direct_match = true ;
					else {
						tmp = jump.Match(line) ;
						if (tmp.Success==true) {
							int start_index ;
							int finish_index ;
							int size ;
							string link ;
							// For a line holding <a href="#decl_CvMat">, the link starts right
							// after the match and ends at the next quote, giving "Mat".
							start_index = tmp.Index + tmp.Length ;
							finish_index = line.IndexOf("\"",start_index) ;
							size = finish_index - start_index ;
							link = line.Substring(start_index,size) ;
							link = output_string(link) ;
							if (link != null) tw.WriteLine(link)  ;
						}
					}
				}
			}
		}

		// Write a text file containing the list of Valid NDoc Targets, one per line
		//
		public void write_NDoc_FileList(bool all) {
			StreamWriter target = new StreamWriter(@"C:\Temp\file_list.txt") ;
			// With all false, only names with zero hits are written, as "name,0".
			for (int i=0;i<ndoc_list.Length;i++) if (all || (ndoc_hits[i]==0)) target.WriteLine(ndoc_list[i] + "," + ndoc_hits[i].ToString()) ;
			target.Close() ;
		}

		public void generate_NDoc_FileList() {
			DirectoryInfo di = new DirectoryInfo(@"C:\SharperCV\doc\") ;
			FileInfo[] files = di.GetFiles("*.html") ;
			ArrayList tmp = new ArrayList() ;
			for (int i=0;i<files.Length;i++) {
				// A name like "A.B.C.html" splits into four parts and yields "B.C"; names with
				// fewer than three parts are skipped.
				string[] preparse = files[i].Name.Split('.') ;
				if (preparse.Length>2) {
					string concat = preparse[1] ;
					for (int j=2;j<preparse.Length-1;j++) concat = concat + "." + preparse[j] ;
					tmp.Add(concat) ;
				}
			}
			ndoc_list = (string[])tmp.ToArray(Type.GetType("System.String")) ;
			ndoc_hits = new int[ndoc_list.Length] ;
			for (int i=0;i<ndoc_list.Length;i++) ndoc_hits[i] = 0 ;
		}

		// Load and parse translation table for file [whichFile] of the input set of OpenCVRef files.
		// Doesn't check for duplicates currently.
		//
		public void build_table(int whichFile) {
			StreamReader sr = new StreamReader(@"C:\Temp\" + base_mapping_prefix + source_files[whichFile] + ".txt") ;
			ArrayList tmp = new ArrayList() ;
			string line ;
			string[] split ;
			// Blank lines and lines starting with '#' are ignored; only lines with exactly one
			// comma become rows.
			while ((line = sr.ReadLine()) != null) if (line.Length > 0 && line[0] != '#') {
				split = line.Split(',') ;
				if (split.Length==2) {
					if (destroy_invalid_mappings) {
						for (int i=0;i<ndoc_list.Length;i++) 
							if (split[1].Equals(ndoc_list[i])) {
								tmp.Add(split) ;
								break ;
							}
					}
					else tmp.Add(split) ;
				}
			}
			sr.Close() ;
			translate_table = (string[][])tmp.ToArray(Type.GetType("System.String[]")) ;
			// Overwrites the mapping file just read, so rows dropped by the filter are removed
			// from disk; table_sink stays open for the constructor to close.
			table_sink = new StreamWriter(@"C:\Temp\" + base_mapping_prefix + source_files[whichFile] + ".txt",false) ;
			for (int i=0;i<translate_table.Length;i++) table_sink.WriteLine(translate_table[i][0] + "," + translate_table[i][1]) ;
		}

		public void run() {
		}

		/// <summary>
		/// All the work happens while the Merger is constructed; Main then waits for Enter before
		/// exiting.
		/// </summary>
		[STAThread]
		static void Main(string[] args) {
			Merger m = new Merger() ;
			m.run() ;
			Console.WriteLine("Press <Enter> to Continue") ;
			Console.ReadLine() ;
		}
	}
}
