// Stand-in for the Unity engine's web requests and Android bridge. Web requests are real HTTP GETs sent to
// the base URL setting (EngineLoop.Redirect); there is no JVM here, so Java calls are logged and return defaults.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();

        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri };
        }

        /// <summary>
        /// Unlike Unity, the request goes to EngineLoop.Redirect(url), and the response fields and
        /// isDone change only when EngineLoop runs the posted callback.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage resp = await s_Client.GetAsync(EngineLoop.Redirect(url)))
                    {
                        byte[] body = await resp.Content.ReadAsByteArrayAsync();
                        EngineLoop.Post(() =>
                        {
                            responseCode = (long)resp.StatusCode;
                            downloadHandler.data = body;
                            error = resp.IsSuccessStatusCode ? null : "HTTP/1.1 " + responseCode;
                            op.isDone = true;
                        });
                    }
                }
                catch (Exception e)
                {
                    EngineLoop.Post(() =>
                    {
                        isNetworkError = true;
                        error = e.Message;
                        op.isDone = true;
                    });
                }
            });
            return op;
        }

        /// <summary>
        /// Does nothing, where Unity frees the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            Debug.Log("AndroidJavaObject " + className);
        }

        /// <summary>
        /// No Java method runs, as it would in Unity: the call is only logged and gives default(T),
        /// or a new AndroidJavaObject named after the member when T is AndroidJavaObject.
        /// </summary>
        static T Default<T>(string className, string member)
        {
            Debug.Log("Android " + className + "." + member);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            Default<object>(m_ClassName, methodName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Default<T>(m_ClassName, methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Default<object>(m_ClassName, methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Default<T>(m_ClassName, fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }
    }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
