/*
 * Uploads a stream to Google Cloud Storage through a resumable session, sending fixed-size chunks
 * with Content-Range headers. StartSession opens the session and returns its location URL.
 * UploadInChunks then reads one chunk ahead so it knows when it holds the last one. UploadChunk
 * sends each piece and treats a 308 Resume Incomplete reply as progress.
 */
using System;
using System.IO;
using RSSBus;

namespace SharePointConnector
{
  internal sealed class GCloudChunkedUploader
  {
    private readonly ConnectionSettings settings;

    public GCloudChunkedUploader(ConnectionSettings settings)
    {
      this.settings = settings;
    }

    public void UploadInChunks(string bucket, string objectName, BodyStream content)
    {
      // ChunkSize is in megabytes, taken from the attribute, then the connection property, then 8.
      // For example, 8 gives 8388608 bytes.
      int num1 = StringUtil.ParseInt(this.settings.GetAttribute("ChunkSize"), StringUtil.ParseInt(this.settings.GetConnectionProperty("ChunkSize"), 8));
      int num2 = num1 * 1024 * 1024;
      string sessionUrl = this.StartSession(bucket, objectName);
      try
      {
        long num3 = 0L;
        byte[] chunk = new byte[num2];
        // An empty stream skips the loop, leaving the session open with no data sent.
        int length = content.D(chunk, 0, num2);
        while (length > 0)
        {
          // A short read is rebuilt through ChunkBuffer from its first length bytes, so only those
          // bytes are sent.
          if (length != num2)
          {
            ChunkBuffer buffer = new ChunkBuffer();
            buffer.t(chunk, 0, length);
            chunk = buffer.n();
          }
          string str1 = StringUtil.aug(num3);
          num3 += (long) length;
          string str2 = StringUtil.aug(num3 - 1L);
          byte[] nextChunk = new byte[num2];
          length = content.D(nextChunk, 0, num2);
          string str3 = length <= 0 ? StringUtil.aug(num3) : "*";
          this.UploadChunk(sessionUrl, chunk, "bytes " + str1 + "-" + str2 + "/" + str3);
          chunk = nextChunk;
        }
      }
      catch (IOException ex)
      {
        ConnectionStringParser.LogError(this.settings.GetLogger(), (Exception) ex);
        throw new RSBException("GCloudMultiChunkUploadManager", StringUtil.Td(ex));
      }
    }

    private void UploadChunk(string url, byte[] chunk, string range)
    {
      HttpRequestConfig httpRequestConfig = new HttpRequestConfig(this.settings.GetItem());
      httpRequestConfig.SetUrl(url);
      httpRequestConfig.SetAuthentication("Bearer " + this.settings.GetAttribute("token"));
      httpRequestConfig.AddHeader("Content-Range", range);
      httpRequestConfig.SetContentType("application/octet-stream");
      HttpExecution execution = new HttpExecution(httpRequestConfig);
      execution.a(chunk);
      try
      {
        try
        {
          execution.c();
        }
        catch (Exception ex)
        {
          // Google Cloud Storage answers intermediate chunks with 308, so that message is not
          // treated as an error here.
          if (!StringUtil.ww(StringUtil.Td(ex), "308 Resume Incomplete", true))
            throw new AzureConfigException(ex);
        }
      }
      finally
      {
        // Ends the execution whether or not the chunk succeeded.
        execution.L();
      }
    }

    private string StartSession(string bucket, string objectName)
    {
      HttpRequestConfig httpRequestConfig = new HttpRequestConfig(this.settings.GetItem());
      httpRequestConfig.SetAuthentication("Bearer " + this.settings.GetAttribute("token"));
      httpRequestConfig.SetUrl("https://storage.googleapis.com/upload/storage/v1/b/" + StringUtil.xM(bucket) + "/o?uploadType=resumable&name=" + StringUtil.xM(objectName));
      httpRequestConfig.SetContentType("application/json");
      HttpExecution execution = new HttpExecution(httpRequestConfig);
      try
      {
        JsonArgBuilder json = new JsonArgBuilder();
        json.P(false);
        json.v("/json/temporaryHold", "false", JsonFieldOptions<JsonValue>.m);
        json.v("/json/eventBasedHold", "false", JsonFieldOptions<JsonValue>.m);
        execution.v(json.ToString());
        execution.V();
        // The session URL is read from the location header of the reply.
        return execution.P().w("location").ToString();
      }
      finally
      {
        execution.L();
      }
    }
  }
}
