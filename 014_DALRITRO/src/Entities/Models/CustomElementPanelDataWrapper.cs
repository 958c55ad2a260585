namespace DALRITRO.Entities.Models
{
    /// <summary>Carries one element panel.</summary>
    public class CustomElementPanelDataWrapper
    {
        public ElementCustomPanel Panel { get; set; }
    }
}
