// Stand-in for UnityEngine.WWW and WWWForm: file:// addresses and plain paths are read from disk,
// http:// ones fetched with HttpClient (a POST of the form's fields, form-urlencoded, when a form
// is given); isDone is polled each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private Task<byte[]> request;
        private byte[] data;
        private string _error;
        private AssetBundle _assetBundle;
        private Texture2D _texture;

        public WWW(string p_url) : this(p_url, null)
        {
        }

        public WWW(string p_url, WWWForm p_form)
        {
            url = p_url;
            if (p_url.StartsWith("http://") || p_url.StartsWith("https://"))
            {
                request = Fetch(p_url, p_form);
            }
            else
            {
                string path = p_url.StartsWith("file://") ? p_url.Substring("file://".Length) : p_url;
                try
                {
                    data = File.ReadAllBytes(path);
                }
                catch (Exception e)
                {
                    _error = "Couldn't open file " + path + ": " + e.Message;
                }
            }
        }

        private async Task<byte[]> Fetch(string p_url, WWWForm p_form)
        {
            HttpResponseMessage response = p_form == null
                ? await http.GetAsync(p_url, cancel.Token)
                : await http.PostAsync(p_url, new FormUrlEncodedContent(p_form.fields), cancel.Token);
            byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
            }
            return body;
        }

        public string url { get; private set; }

        /// <summary>
        /// A file is read at once; a web request is done when its answer (or its failure) is in.
        /// </summary>
        public bool isDone
        {
            get
            {
                if (request != null && request.IsCompleted)
                {
                    if (request.Status == TaskStatus.RanToCompletion)
                    {
                        data = request.Result;
                    }
                    else
                    {
                        Exception e = request.Exception != null ? request.Exception.GetBaseException() : new OperationCanceledException();
                        _error = e.Message;
                    }
                    request = null;
                }
                return request == null;
            }
        }

        /// <summary>
        /// Null while loading and on success; the failure otherwise.
        /// </summary>
        public string error
        {
            get { return isDone ? _error : null; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public int bytesDownloaded
        {
            get { return isDone && data != null ? data.Length : 0; }
        }

        public byte[] bytes
        {
            get { return isDone && data != null ? data : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// The data as a texture (its size from the PNG header).
        /// </summary>
        public Texture2D texture
        {
            get
            {
                if (_texture == null && isDone)
                {
                    _texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
                    _texture.LoadImage(bytes);
                }
                return _texture;
            }
        }

        public void LoadImageIntoTexture(Texture2D p_texture)
        {
            p_texture.LoadImage(bytes);
        }

        /// <summary>
        /// The data as an audio clip named after its file: null unless it is a WAV file.
        /// </summary>
        public AudioClip GetAudioClip(bool p_threeD)
        {
            return AudioClip.FromWav(Path.GetFileName(url), bytes);
        }

        /// <summary>
        /// The data as an asset bundle (a zip file here); null when it is none.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && isDone)
                {
                    _assetBundle = AssetBundle.FromZip(bytes);
                }
                return _assetBundle;
            }
        }

        /// <summary>
        /// Stops a web request still running.
        /// </summary>
        public void Dispose()
        {
            cancel.Cancel();
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string p_fieldName, string p_value)
        {
            fields.Add(new KeyValuePair<string, string>(p_fieldName, p_value));
        }
    }
}
