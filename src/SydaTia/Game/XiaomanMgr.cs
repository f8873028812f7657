/*
 * Connects an Android activity with a remote icon service. Init creates the Java objects and
 * subscribes to two events, whose shared handler fetches icon data once, when remote config
 * enables it and a user id is known. A successful fetch stores the icon data and reports the show
 * URL once. It then downloads the image to a fixed file and raises OnXiaomanIconFetched. Launch
 * opens the Java activity for the user and reports the click URL. The user id is static and set in
 * HandleEvent, so Launch and GetHelper depend on that handler having run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Proyecto26;
using Ixberex;
using LitJson;
using UnityEngine;
using System.IO;
using UnityEngine.Networking;

namespace SydaTia.Game
{
	public class XiaomanMgr : TSingleton<XiaomanMgr>
	{
		public const string key = "YOUR_XIAOMAN_APP_KEY";
		public const string placeId = "YOUR_XIAOMAN_PLACE_ID";
		public const string iconBaseUrl= "https://saas.hixiaoman.com/placeEnter?";
		public static string iconUrl = "";
		/// <summary>
		/// Fixed file in persistent storage, overwritten by every successful LoadIcon.
		/// </summary>
		public static string iconResPath = Application.persistentDataPath + "/xmicon.gif";

		private AndroidJavaObject m_XmActivity;
		private AndroidJavaObject m_Context;
		private static Dictionary<string, string> m_Headers = new Dictionary<string, string>();

		private IconData m_IconData;
		private bool m_Fetched = false;
		private bool m_Showed = false;
		private static string m_UserId;

		public void Init()
		{
			m_XmActivity = new AndroidJavaObject("com.vvutils.xmactivity.XMActivity");
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			m_Context = jc.GetStatic<AndroidJavaObject>("currentActivity");

			TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditUserInfoFetched, HandleEvent);
			TSingleton<EventSystem>.S.Register(EventID.OnXiaomanFetched, HandleEvent);
		}

		private void HandleEvent(int id, params object[] args)
		{
			// Either event refreshes the user id. m_Fetched is set before the request, so later
			// events do not retry a failed fetch.
			m_UserId = DataClassHandler<CreditLocalData>.data.userId;
			if (TSingleton<CreditRemoteConfMgr>.S.xiaomanHandler.open 
			    && !string.IsNullOrEmpty(m_UserId) && !m_Fetched)
			{
				m_Fetched = true;
				FetchIcon();
			}
		}

		public void Launch()
		{
			Log.i("xiaoman launch");
			if (string.IsNullOrEmpty(m_UserId)) { return; }

			m_XmActivity?.CallStatic("launch", m_Context, key, placeId, m_UserId);
			if (m_IconData != null && !string.IsNullOrEmpty(m_IconData.clickUrl))
			{
				// "@rt@" in the tracking URL is replaced with a timestamp before the GET; the
				// response is not read.
				RestClient.Get(m_IconData.clickUrl.Replace("@rt@", CustomExtensions.GetTimeStamp()));
			}
		}

		public void FetchIcon()
		{
			RestClient.Request(GetHelper())
				  .Then(response =>
				  {
					  if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
					  {
						  IconRequestData iconRequestData = JsonMapper.ToObject<IconRequestData>(response.Text);
						  if (iconRequestData != null)
						  {
							  if ("0".Equals(iconRequestData.code))
							  {
								  m_IconData = iconRequestData.data;
								  if (m_IconData != null)
								  {
									  iconUrl = m_IconData.materialPath;
									  // The coroutine runs on GameplayMgr's instance; iconUrl is
									  // the static field that LoadIcon downloads.
									  TMonoSingleton<GameplayMgr>.S.StartCoroutine(LoadIcon());
									  if (!m_Showed)
									  {
										  m_Showed = true;
										  if (m_IconData != null && !string.IsNullOrEmpty(m_IconData.showUrl))
										  {
											  RestClient.Get(m_IconData.showUrl.Replace("@rt@", CustomExtensions.GetTimeStamp()));
										  }
									  }
								  }
							  }
							  else
							  {
								  Log.i("xiaoman icon failed code " + iconRequestData.code);
							  }
						  }
					  }
					  else
					  {
						  Debug.LogError($"{response.StatusCode} >>> {response.Error}");
						  return;
					  }
				  }, reject =>
				  {
					  Debug.LogError(reject.Message);
				  }).Catch(e =>
				  {
					  Debug.LogError(GetType().Name + " remote conf :" + e.Message);
				  });
		}

		public static RequestHelper GetHelper()
		{
			// The header dictionary is static and shared by every helper, so the key is added once
			// and then overwritten rather than added twice.
			if (!m_Headers.ContainsKey("Content-Encoding"))
			{
				m_Headers.Add("Content-Encoding", "gzip");
			}
			else
			{
				m_Headers["Content-Encoding"] = "gzip";
			}

			// An empty user id gives an empty consumerId; requests time out after 15 s and retry
			// up to 3 times, 5 s apart.
			return new RequestHelper
			{
				Uri = iconBaseUrl + $"appKey={key}&placeId={placeId}&consumerId={m_UserId}",
				Method = "GET",
				Timeout = 15,
				Retries = 3,
				RetrySecondsDelay = 5f,
				ContentType = "application/json",
				Headers = m_Headers
			};
		}

		private IEnumerator LoadIcon()
		{
			using var request = UnityWebRequest.Get(iconUrl);
			yield return request.SendWebRequest();

			if (!request.isNetworkError && !request.isHttpError)
			{
				byte[] data = request.downloadHandler.data;
				File.WriteAllBytes(iconResPath, data);
				TSingleton<EventSystem>.S.Send(EventID.OnXiaomanIconFetched);
			}
			else
			{
				Log.e("xiaoman icon load failed");
			}
		}

		/// <summary>
		/// Shape of the JSON reply for JsonMapper; field names must match the reply's keys, and
		/// code "0" marks success.
		/// </summary>
		public class IconRequestData
		{
			public string code;
			public string desc;
			public IconData data;
		}

		public class IconData
		{
			public string requestUrl;
			public string materialPath;
			public string showUrl;
			public string clickUrl;
		}
	}
}
