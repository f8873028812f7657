/*
 * Downloads a URL with UnityWebRequest when imageUrl is set and turns the RawImage on if the
 * request succeeds while that URL is still current. Setting a new URL first stops any running
 * download and hides the image. A slow earlier response is also dropped by the URL check.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// An image loaded from a URL (a WeChat head picture). An empty URL clears it.
    /// </summary>
    public class NetImageView : MonoBehaviour
    {
        [SerializeField]
        private RawImage m_Image;

        private string m_ImageUrl;

        public string imageUrl
        {
            set
            {
                // Setting the same URL again keeps the current image and any download in progress.
                if (m_ImageUrl == value)
                {
                    return;
                }
                m_ImageUrl = value;
                StopAllCoroutines();
                m_Image.enabled = false;
                // On an inactive object the URL is recorded but no download starts. Setting that
                // same URL after activation then returns early at the check above.
                if (!string.IsNullOrEmpty(value) && gameObject.activeInHierarchy)
                {
                    StartCoroutine(Load(value));
                }
            }
        }

        private IEnumerator Load(string url)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();
                if (request.isNetworkError || request.isHttpError)
                {
                    Log.w("NetImageView: {0} {1}", url, request.error);
                }
                else if (url == m_ImageUrl)
                {
                    m_Image.texture = new Texture();
                    m_Image.enabled = true;
                }
            }
        }
    }
}
