/*
 * Holds the Google Cloud Storage JSON API bucket base URL.
 */
namespace SharePointConnector
{
    class GoogleStorageEndpoints
    {
        public static string ApiBaseUrl = "https://storage.googleapis.com/storage/v1/b";
    }
}
