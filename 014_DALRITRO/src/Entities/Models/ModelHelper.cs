using Newtonsoft.Json;

namespace DALRITRO.Entities.Models
{
    public static class ModelHelper
    {
        /// <summary>The model's JSON text, as Newtonsoft writes it with default settings.</summary>
        public static string SerializeJson(object model)
        {
            return JsonConvert.SerializeObject(model);
        }
    }
}
