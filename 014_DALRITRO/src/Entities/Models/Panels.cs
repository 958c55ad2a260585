using System.Collections.ObjectModel;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// Adds nothing to ObservableCollection; T is not constrained.
    /// </summary>
    public class Panels<T> : ObservableCollection<T>
    {
    }
}
