/*
 * Property bags holding a status code, status text and a nested link url.
 */
namespace DALRITRO.Entities.Models
{
	public class Bitly
	{
		public string status_code { get; set; }
		public string status_txt { get; set; }
		public BitlyLink data { get; set; }
	}

	public class BitlyLink
	{
		public string url { get; set; }
	}
}
