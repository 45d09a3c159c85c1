// Stand-in for the game engine (UnityEngine): WWW downloads. "file:" URLs read files (a folder
// gives a listing); http(s) URLs go to the network, unless the setting GAME_SERVER_BASE gives a
// base that replaces their scheme and host (e.g. a file: folder such as stubs/server).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly Task<(byte[] data, string error)> request;

        public WWW(string url)
        {
            request = Fetch(url);
            // The host's frames run faster than real time: the download is waited for here, so it
            // is done by the frame after the request, whatever the network's speed.
            request.Wait();
        }

        public bool isDone => request.IsCompleted;

        /// <summary>Null when the download worked.</summary>
        public string error => request.Result.error;

        byte[] bytes => request.Result.data ?? new byte[0];

        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                LoadImageIntoTexture(t);
                return t;
            }
        }

        /// <summary>Replaces the texture with the downloaded picture; no change on error.</summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (error == null) tex.LoadImage(bytes);
        }

        static Task<(byte[], string)> Fetch(string url)
        {
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                return Task.FromResult(ReadFile(url));
            string serverBase = Environment.GetEnvironmentVariable("GAME_SERVER_BASE");
            if (!string.IsNullOrEmpty(serverBase) && Uri.TryCreate(url, UriKind.Absolute, out Uri u))
                return Fetch(serverBase.TrimEnd('/') + u.AbsolutePath);
            return Download(url);
        }

        static (byte[], string) ReadFile(string url)
        {
            string path = Uri.UnescapeDataString(url.Substring(5));
            while (path.StartsWith("//")) path = path.Substring(1);
            if (Directory.Exists(path))
                return (System.Text.Encoding.UTF8.GetBytes(string.Join("\n", Directory.GetFileSystemEntries(path).Select(Path.GetFileName))), null);
            if (!File.Exists(path)) return (null, "Couldn't open file " + path);
            return (File.ReadAllBytes(path), null);
        }

        static async Task<(byte[], string)> Download(string url)
        {
            try
            {
                using (HttpResponseMessage r = await client.GetAsync(url))
                {
                    if (!r.IsSuccessStatusCode) return (null, (int)r.StatusCode + " " + r.ReasonPhrase);
                    return (await r.Content.ReadAsByteArrayAsync(), null);
                }
            }
            catch (Exception e) { return (null, e.Message); }
        }
    }
}
