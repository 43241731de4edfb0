namespace DocumentationMerger {
	partial class Merger {
		// Look up [link] in the translation table of the current file and return its NDoc target,
		// or null when the table has no row for it; either way the link is counted.
		//
		public string translate(string link) {
			for (int i=0;i<translate_table.Length;i++) if (translate_table[i][0].Equals(link)) {
				mapped_count++ ;
				int target = System.Array.IndexOf(ndoc_list,translate_table[i][1]) ;
				if (target >= 0) ndoc_hits[target]++ ;
				return translate_table[i][1] ;
			}
			unmapped_count++ ;
			unmapped.WriteLine(link) ;
			local_unmapped.WriteLine(link) ;
			return null ;
		}
	}
}
