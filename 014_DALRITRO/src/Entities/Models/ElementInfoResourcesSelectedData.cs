/*
 * Holds entered text, a list of resource link strings and a mode, which starts as "all".
 */
using System.Collections.ObjectModel;

namespace DALRITRO.Entities.Models
{
	public class ElementInfoResourcesSelectedData
	{
		public string Text = "";                 // Ein/Ausgabe bereits eingegebenen Textes
		public ObservableCollection<string> ResLinks = new ObservableCollection<string>();
		public string Mode = "all";

	}
}
