// Stand-in for Unity's web requests (UnityEngine.Networking): a real HTTP request through HttpClient,
// done before SendWebRequest returns so that runs are repeatable.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// A fixed 10-second timeout applies here and is reported as a network error; Unity's
        /// default timeout is 0, which means none.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string url, method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data);
                }
                using (var response = client.Send(request))
                {
                    var body = new MemoryStream();
                    response.Content.ReadAsStream().CopyTo(body);
                    if (downloadHandler != null)
                    {
                        downloadHandler.data = body.ToArray();
                    }
                    // Any status outside 200 to 299 counts as an HTTP error here; Unity's
                    // isHttpError flags codes of 400 and up.
                    isHttpError = !response.IsSuccessStatusCode;
                    error = isHttpError ? "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase : null;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return new UnityWebRequestAsyncOperation { isDone = true };
        }

        /// <summary>
        /// Lets go of the handlers and their data, as Unity does; nothing native is held here.
        /// </summary>
        public void Dispose()
        {
            uploadHandler = null;
            downloadHandler = null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        internal byte[] data;

        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
