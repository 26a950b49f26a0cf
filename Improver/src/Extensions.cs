/*
 * Adds a DataColumn check that every row's value in the column, compared by its string form, is
 * distinct.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

public static class Extensions {
	public static bool IsUnique(this DataColumn dc) {
		List<string> codes = new List<string> ();

		foreach(DataRow dr in dc.Table.Rows) {
			// Stops at the first repeat; a table with no rows returns true.
			if(codes.Contains(dr[dc.ColumnName].ToString()))
				return false;
			else
				codes.Add(dr[dc.ColumnName].ToString());
		}

		return true;
	}
}
