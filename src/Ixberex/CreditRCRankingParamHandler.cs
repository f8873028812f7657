/*
 * Fetches the ranking list from the remote config service, turns its users into
 * CreditRankPanel.RankData rows and serves them to callers. Init starts the fetch. A successful
 * reply is cached in PlayerPrefs, parsed into m_Data, converted by ExtractParams into
 * m_LstRankDatas and announced with OnCreditRemoteConfFetched_Ranking. GetRankDatas returns that
 * list and falls back to the cached reply while no rows exist yet.
 */
using LitJson;
using Proyecto26;
using Ixberex;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCRankingParamHandler : CreditRCHandler
    {
        /// <summary>
        /// Shape of the JSON carried inside the config's data.v string; f_users holds one entry per
        /// ranked user.
        /// </summary>
        public class RankParamsResponse
        {
            public List<RankUserItem> f_users { get; set; }
        }

        public class RankUserItem
        {
            public string name { get; set; }
            public string coins { get; set; }
        }

        /// <summary>
        /// Null until the first parse that yields users; after that it is reused and refilled,
        /// never set back to null.
        /// </summary>
        private List<CreditRankPanel.RankData> m_LstRankDatas;
        private RankParamsResponse m_Data;
        public override void Init(string channelId)
        {
            base.Init(channelId);

            FetchParams(channelId);
        }

        /// <summary>
        /// 尝试从远端更新数据
        /// </summary>
        private void FetchParams(string channelId = "all")
        {
            RestClient.Request(TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get("rank_params", channelId))
                .Then(response =>
            {
                // Only an HTTP 200 with no error text is parsed, and any other status is only
                // logged. A rejected request and an exception inside this callback reach the
                // handlers below, which also only log.
                if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
                {
                    RemoteConfResponse resultJson = JsonMapper.ToObject<RemoteConfResponse>(response.Text);

                    // The wrapper must report success and carry a non-empty data.v; otherwise
                    // nothing is cached, parsed or announced.
                    if (resultJson != null && resultJson.success && !string.IsNullOrEmpty(resultJson.data.v))
                    {
                        // Only a good response is cached. GetRankDatas parses it again when no
                        // fetch has produced rows yet.
                        PlayerPrefs.SetString("remote_conf_rankingusers", response.Text);
                        m_Data = JsonMapper.ToObject<RankParamsResponse>(resultJson.data.v);
                        ExtractParams();                      

                        TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditRemoteConfFetched_Ranking);
                    }
                }
                else
                {
                    Debug.LogError(response.StatusCode + " >>> " + response.Error);
                }
            }, reject =>
            {
                Debug.LogError(reject.Message);
            }).Catch(e =>
            {
                Debug.LogError(GetType().Name + " remote conf :" + e.Message);
            });
        }

        public void ExtractParams()
        {
            try
            {
                // A null m_Data or an empty user list returns before the clear, so a reply with no
                // users leaves a ranking that was already loaded in place.
                if (m_Data == null || m_Data.f_users.Count == 0)
                {
                    return;
                }
                if (m_LstRankDatas == null)
                {
                    m_LstRankDatas = new List<CreditRankPanel.RankData>();
                }
                else
                {
                    m_LstRankDatas.Clear();
                }

                // One row per user in reply order, with name and coins copied as strings and the
                // third field left empty; for example, three users yield three rows.
                m_Data.f_users.ForEach(p => {
                    m_LstRankDatas.Add(new CreditRankPanel.RankData(
                        p.name,
                        p.coins,
                        ""));
                });
            }
            catch (Exception e)
            {
                // An exception during conversion is logged and swallowed, so the list keeps
                // whatever rows were added before it.
                Debug.LogError(e);
            }
        }

        public List<CreditRankPanel.RankData> GetRankDatas()
        {
            // Rows from a fetch take priority, and the cache is read only while no list exists.
            // The result is null when neither a fetch nor the cache has produced rows. Callers get
            // the live list, which a later fetch clears and refills.
            if (m_LstRankDatas == null)
            {
                string cachedText = PlayerPrefs.GetString("remote_conf_rankingusers", "");
                if (!string.IsNullOrEmpty(cachedText))
                {
                    RemoteConfResponse resultJson = JsonMapper.ToObject<RemoteConfResponse>(cachedText);
                    if (resultJson != null && resultJson.success && !string.IsNullOrEmpty(resultJson.data.v))
                    {
                        m_Data = JsonMapper.ToObject<RankParamsResponse>(resultJson.data.v);
                        ExtractParams();
                    }
                }
            }

            return m_LstRankDatas;
        }
    }
}
