// Stand-in for Unity's WWW: the download runs on the .NET HTTP client from the moment it is made.
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = client.GetByteArrayAsync(url);
        }

        public bool isDone { get { return download.IsCompleted; } }

        public float progress { get { return isDone ? 1f : 0f; } }

        /// <summary>Null unless the download failed.</summary>
        public string error { get { return download.IsFaulted ? download.Exception.GetBaseException().Message : null; } }

        public byte[] bytes { get { return download.IsCompletedSuccessfully ? download.Result : null; } }

        /// <summary>Form encoding, as Unity's: a space becomes "+".</summary>
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}
