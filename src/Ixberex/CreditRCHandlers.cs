/*
 * Defines the remote-config handlers built on CreditRCHandler. Each overriding Init first stores
 * the channel through base.Init, then asks FetchValue for one key and parses the returned data.v
 * string into public fields. Some handlers also raise an EventSystem event once the fields are
 * set, so listeners should read them on that event rather than right after Init. Until a fetch
 * succeeds, fields keep their defaults: false, 0, null or an empty list. The empty subclasses only
 * inherit the base Init, and a rank row holder closes the file.
 */
using System.Collections.Generic;
using LitJson;
using SydaTia.Game;

namespace Ixberex
{
    public class CreditRCWithdrawHandler : CreditRCHandler
    {
        // Shows the cash a coin count is worth beside it.
        public bool hasWithdraw;

        public override void Init(string channelId)
        {
            base.Init(channelId);
            // bool.Parse accepts only "true" or "false" in any letter case, with surrounding
            // whitespace allowed. Any other value throws inside the callback; RequestValue logs it
            // and hasWithdraw stays false.
            FetchValue("withdraw_open", v => hasWithdraw = bool.Parse(v));
        }
    }

    /// <summary>
    /// Every ctrUpDuration-th count, at offset ctrUpStart, the fake view is used; 0 keeps it off.
    /// </summary>
    public class CreditRCCtrUpHandler : CreditRCHandler
    {
        /// <summary>
        /// JSON shape of the fetched value, for example {"start":2,"duration":5}. LitJson leaves a
        /// missing field at 0.
        /// </summary>
        public class Param
        {
            public int start;
            public int duration;
        }

        public int ctrUpStart;
        public int ctrUpDuration;
        private string m_Key;

        /// <summary>
        /// The key comes from the creator, so several instances can read different keys that share
        /// the same Param shape.
        /// </summary>
        public CreditRCCtrUpHandler(string key)
        {
            m_Key = key;
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchValue(m_Key, v =>
            {
                // Both fields are copied only after the whole value has parsed, so a parse failure
                // leaves the earlier pair untouched.
                Param param = JsonMapper.ToObject<Param>(v);
                ctrUpStart = param.start;
                ctrUpDuration = param.duration;
            });
        }
    }

    public class CreditRCInvitationHandler : CreditRCHandler
    {
        public class Param
        {
            public int inviteCountNeed;
        }

        // Invites a withdrawal needs; 0 = none.
        public int inviteCountNeed;

        public override void Init(string channelId)
        {
            base.Init(channelId);
            // Param is parsed only to lift out inviteCountNeed. A value without that field sets
            // the count to 0.
            FetchValue("invitation_params", v => inviteCountNeed = JsonMapper.ToObject<Param>(v).inviteCountNeed);
        }
    }

    public class CreditRCCoinDampHandler : CreditRCHandler
    {
        public override void Init(string channelId)
        {
            base.Init(channelId);
            // The fetched value is not read. A successful, non-empty reply is enough, and the
            // event announces it.
            FetchValue("coin_damp", v => TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditRemoteConfFetched_CoinDamp));
        }
    }

    public class CreditRCWeChatShareHandler : CreditRCHandler
    {
        public class Param
        {
            public string shareTitle;
            public string shareDesc;
            public string shareLink;
        }

        public string shareTitle;
        // {0} is the invite code.
        public string shareDesc;
        public string shareLink;

        public override void Init(string channelId)
        {
            base.Init(channelId);
            // All three fields are assigned before OnWechatShareFetch is sent, so a listener sees
            // one consistent set.
            FetchValue("wechat_share", v =>
            {
                Param conf = JsonMapper.ToObject<Param>(v);
                shareTitle = conf.shareTitle;
                shareDesc = conf.shareDesc;
                shareLink = conf.shareLink;
                TSingleton<EventSystem>.S.Send(CreditEventID.OnWechatShareFetch);
            });
        }
    }

    /// <summary>
    /// The withdraw missions the withdraw screens offer, in order.
    /// </summary>
    public class CreditWithDrawMissionIdHandler : CreditRCHandler
    {
        public class Data
        {
            /// <summary>
            /// The initializer means readers get an empty list, not null, both before the fetch and
            /// when the JSON has no missionList.
            /// </summary>
            public List<string> missionList = new List<string>();
        }

        public Data remoteData = new Data();

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchValue("withdraw_mission_ids", v =>
            {
                // Replaces the whole Data object rather than merging into it, so ids missing from
                // the new value are dropped.
                remoteData = JsonMapper.ToObject<Data>(v);
            });
        }
    }

    public class CreditXiaomanHandler : CreditRCHandler
    {
        public bool open;

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchValue("xiaoman_open", v =>
            {
                // The same bool.Parse rule as withdraw_open applies; OnXiaomanFetched is sent only
                // after a value parses.
                open = bool.Parse(v);
                TSingleton<EventSystem>.S.Send(EventID.OnXiaomanFetched);
            });
        }
    }

    public class CreditAutoClearHandler : CreditRCHandler
    {
        public class Data
        {
            /// <summary>
            /// An empty list both before the fetch and when the value lacks channel.
            /// </summary>
            public List<string> channel = new List<string>();
            // percent 0-100
            public int openRate;
        }

        public Data remoteData = new Data();

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchValue("auto_clear", v =>
            {
                // OnAutoRemoteFetched follows the replacement, so listeners read the new channel
                // list and openRate together.
                remoteData = JsonMapper.ToObject<Data>(v);
                TSingleton<EventSystem>.S.Send(EventID.OnAutoRemoteFetched);
            });
        }
    }

    // Values nothing in the game reads: the keys are not fetched.
    public class CreditRCAdCDHandler : CreditRCHandler
    {
        /// <summary>
        /// The key is accepted and discarded. Init stays the base one, so nothing is fetched.
        /// </summary>
        public CreditRCAdCDHandler(string key)
        {
        }
    }

    public class CreditRCOneValueHandler<T> : CreditRCHandler
    {
        /// <summary>
        /// As with CreditRCAdCDHandler, the key is ignored and T is never used.
        /// </summary>
        public CreditRCOneValueHandler(string key)
        {
        }
    }

    // Handlers whose values nothing in the game reads yet.
    public class CreditRCCommonParamHandler : CreditRCHandler { }
    public class CreditRCBonusHandler : CreditRCHandler { }
    public class CreditRCRewardConfigHandler : CreditRCHandler { }
    public class CreditRCLevelScoreHandler : CreditRCHandler { }
    public class CreditRCBonusSpeedHandler : CreditRCHandler { }
    public class CreditRCBonusLevelLimitConfigHandler : CreditRCHandler { }
    public class CreditActivityQuickDrawParamsHandler : CreditRCHandler { }
    public class CreditInvitedDataHandler : CreditRCHandler { }
    public class CreditCodeRewardHandler : CreditRCHandler { }
    public class CreditSmallDrawHandler : CreditRCHandler { }
    public class CreditPushTimeHandler : CreditRCHandler { }
    public class CreditHttpTimeHandler : CreditRCHandler { }
    public class CreditServiceConfigHandler : CreditRCHandler { }
    public class CreditServiceOpenHandler : CreditRCHandler { }
    public class CreditNotificationHandler : CreditRCHandler { }
    public class SplashAdRCHandler : CreditRCHandler { }
    public class CreditStarCountHandler : CreditRCHandler { }
    public class CreditSignCounAbHandler : CreditRCHandler { }
    public class CreditSignNewHandler : CreditRCHandler { }
    public class CreditRCFakeInterHandler : CreditRCHandler { }
    public class CreditAdDrawHandler : CreditRCHandler { }
    public class MixviewWCHandler : CreditRCHandler { }
    public class CreditRCTongHandler : CreditRCHandler { }
    public class ShopCheckLogicCtrl : CreditRCHandler { }
    public class TongShowRemoteCtrl : CreditRCHandler { }
    public class AntiAddictionHandler : CreditRCHandler { }
    public class LuckyRedpackRemoteConfig : CreditRCHandler { }
    public class CreditRCActivityHandler : CreditRCHandler { }
    public class CreditRCWZOpenHandler : CreditRCHandler { }
    public class CreditInterAdCountHandler : CreditRCHandler { }
    public class CreditRedPackageCountHandler : CreditRCHandler { }
    public class CreditDoubleAdCountHandler : CreditRCHandler { }
    public class CreditXiaoMiHandler : CreditRCHandler { }
    public class BXMRCHandler : CreditRCHandler { }
    public class BXMRCChannelHandler : CreditRCHandler { }
    public class CreditTuiaAbTestHandler : CreditRCHandler { }

    /// <summary>
    /// Holds only the RankData row type.
    /// </summary>
    public class CreditRankPanel
    {
        public class RankData
        {
            public string name;
            public string coins;
            public string headUrl;

            /// <summary>
            /// Stores the three values as given, with coins kept as text.
            /// </summary>
            public RankData(string name, string coins, string headUrl)
            {
                this.name = name;
                this.coins = coins;
                this.headUrl = headUrl;
            }
        }
    }
}
