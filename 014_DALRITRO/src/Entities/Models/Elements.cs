using System.Collections.ObjectModel;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// Adds nothing to ObservableCollection; changes raise its collection events.
    /// </summary>
    public class Elements : ObservableCollection<Element>
    {
    }
}
