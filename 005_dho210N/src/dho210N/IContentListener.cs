namespace dho210N {
  /// <summary>Takes the headers and the body of the replies a RestRequest gets.</summary>
  internal interface IContentListener {
    void PushHeader(string name, string value);
    void PushStreamContent(int type, long totalSize, int bufferSize, byte[] buffer);
  }
}
