/*
 * Keeps the tointer switch, starting from a PlayerPrefs value and then updating it from a remote
 * config request under the same key. Init reads the stored value, then starts Fetch, which later
 * rewrites the field and the stored value. A remote false turns the switch off, while a remote
 * true is ignored once a 0 is stored.
 */
namespace SydaTia.Game
{
    public class CreditVivoRewardToInterHandler : Ixberex.CreditRCHandler
    {
        private string key = "vivo_rewardtointer_switch";
        public bool tointer;
        public override void Init(string channelId)
        {
            base.Init(channelId);
            // A missing key defaults to 1, so the switch starts on until the request answers.
            this.tointer = UnityEngine.PlayerPrefs.GetInt(this.key, 1) == 1;
            this.Fetch(channelId);
        }
        private void Fetch(string channelId)
        {
            Proyecto26.RestClient.Request(Ixberex.TSingleton<Ixberex.CreditRemoteConfMgr>.S.GetRequestHelper_Get(this.key, channelId))
            .Then((x) =>
            {
                if (x.StatusCode == 200 && string.IsNullOrEmpty(x.Error))
                {
                    var remoteConf = LitJson.JsonMapper.ToObject<Ixberex.CreditRCHandler.RemoteConfResponse>(x.Text);
                    if (remoteConf != null && remoteConf.success && !string.IsNullOrEmpty(remoteConf.data.v))
                    {
                        // bool.Parse throws on text other than true or false in any case, and the
                        // Catch below logs it.
                        if (bool.Parse(remoteConf.data.v))
                        {
                            // With no default given, a missing key also reads as 0 and returns
                            // here, leaving tointer as Init set it.
                            if (UnityEngine.PlayerPrefs.GetInt(this.key) == 0)
                                return;
                            this.tointer = true;
                            UnityEngine.PlayerPrefs.SetInt(this.key, 1);
                        }
                        else
                        {
                            this.tointer = false;
                            UnityEngine.PlayerPrefs.SetInt(this.key, 0);
                        }
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError(x.StatusCode + " >>> " + x.Error);
                }
            },
                (reject) =>
                {
                    UnityEngine.Debug.LogError(reject.Message);
                })
            .Catch((e) => UnityEngine.Debug.LogError(this.GetType().Name + " remote conf :" + e.Message));
        }
    }
}
