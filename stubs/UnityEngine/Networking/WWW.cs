// The engine's older download class, over the UnityWebRequest stand-in: a GET that starts at once.
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public string url { get { return request.url; } }
        public bool isDone { get { return request.isDone; } }
        public float progress { get { return request.downloadProgress; } }
        public string text { get { return request.downloadHandler.text; } }
        public byte[] bytes { get { return request.downloadHandler.data; } }
        public string error { get { return request.error; } }
    }
}
