/*
 * Holds the tool's version string, which any code can read or change.
 */
namespace MySql.Improver {
	public static class Global {
		public static string version = "2.0";
	}
}
