using System.Collections.ObjectModel;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// The observable collection the entity collections derive from.
    /// </summary>
    public class SmartObservableCollection<T> : ObservableCollection<T>
    {
    }
}
