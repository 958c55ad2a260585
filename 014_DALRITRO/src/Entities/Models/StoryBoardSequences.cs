using System.Collections.ObjectModel;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// Adding, removing or replacing a sequence raises CollectionChanged for any bound listener.
    /// </summary>
    public class StoryBoardSequences : ObservableCollection<StoryBoardSequence>
    {
    }
}
