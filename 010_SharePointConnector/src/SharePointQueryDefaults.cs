/*
 * Holds CAML fragments: a filter for items whose ID is not null, and ordering by ID.
 */
namespace SharePointConnector
{
	internal class SharePointQueryDefaults : SelectQueryBase
	{
			 static private string SP_SEL_COL = "SPSelectColumns";

			 static private string CAML_QUERY = "CAMLQuery";
			 static private string isNotNullTemplate = "<IsNotNull><FieldRef Name='ID'/></IsNotNull>";

			 static private string orderTemplate = "<OrderBy><FieldRef Name=\"ID\" /></OrderBy>";
	}
}
