/*
 * Holds the game's remote-config handlers and builds the HTTP requests used to fetch remote
 * values. Init creates each handler, passes it a channel id ("all", "ios", "xmi" or the SDK
 * channel) through RegisterHandler, keeps it in an internal list and exposes most of them as
 * public fields that other managers read, such as the WeChat share handler used by CreditMgr.
 * GetRequestHelper_Get builds a GET request for one key under one channel, using the shared gzip
 * header set up in Init. Fields stay null until Init has run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SydaTia.Game;
using Proyecto26;
using UnityEngine;
using UnityEngine.Networking;

namespace Ixberex
{
	public class CreditRemoteConfMgr : TSingleton<CreditRemoteConfMgr>
	{
		public CreditRCCommonParamHandler commonHandler = null;
		public CreditRCWithdrawHandler withdrawHandler = null;
		public CreditRCCtrUpHandler coinCtrHandler = null;
		public CreditRCCtrUpHandler fullCtrHandler = null;
		public CreditRCAdCDHandler fullAdHandler = null;
		public CreditRCInvitationHandler invitationHandler = null;
		public CreditRCCoinDampHandler coinDampingHandler = null;
		public CreditRCActivityHandler actHandler = null;
		public CreditRCBonusHandler bonusHandler = null;
		public CreditRCBonusSpeedHandler bonusSpeedHandler = null;
		public CreditRCRewardConfigHandler rewardConfigHandler = null;
		public CreditRCLevelScoreHandler cubeModeLevelScoreHandler = null;
		public CreditRCWZOpenHandler wzOpenHandler = null;
		public CreditInterAdCountHandler intercountHandler = null;
		public CreditRedPackageCountHandler redpackageHandler= null;
		public CreditDoubleAdCountHandler doubleadHandler= null;
		public CreditRCBonusLevelLimitConfigHandler bonusLevelLimitHandler = null;
		/// <summary>
		/// Generic single-value handler; Init binds it to one float key instead of a dedicated
		/// handler class.
		/// </summary>
		public CreditRCOneValueHandler<float> firstBonusValueHandler;
		
		public CreditServiceOpenHandler serviceOpenHandler = null;
		public CreditServiceConfigHandler serviceConfigHandler = null;
		public CreditNotificationHandler creditNotificationHandler = null;
		public CreditActivityQuickDrawParamsHandler activityValueHandler = null;
		public CreditInvitedDataHandler invitedActivityDataHandler = null;
		public CreditPushTimeHandler creditPushTimeHandler = null;
		public CreditHttpTimeHandler creditHttpTimeHandler;
		public CreditSmallDrawHandler creditSmallDrawHandler;
		public CreditCodeRewardHandler creditCodeRewardHandler;
		public CreditDrawActivityHandler creditDrawActivityHandler;
		public CreditRCWeChatShareHandler creditRcWeChatShareHandler;
		
		public SplashAdRCHandler splashAdRcHandler;
		public BXMRCHandler bxmRcHandler = null;
		public BXMRCChannelHandler bxmRcChannelHandler = null;
		public CreditXiaoMiHandler creditXiaoMiHandler;
		public CreditStarCountHandler creditStarCountHandler;
		public CreditSignCounAbHandler creditSignCounAbHandler = null;
		public CreditSignNewHandler creditSignNewHandler;
		public CreditRCFakeInterHandler fakeInterHandler = null;
		public CreditTuiaAbTestHandler creditTuiaAbTestHandler = null;
		public CreditAdDrawHandler creditAdDrawHandler;
		public FloatBXRcHandler floatBxRcHandler;
		public MixviewWCHandler mixviewWcHandler = null;
		public CreditRCTongHandler tongHandler = null;
		public CreditWithDrawMissionIdHandler missionIdHandler = null;
		public ShopCheckLogicCtrl shopCheckLogicCtrl = null;
		public TongShowRemoteCtrl tongShowRemoteCtrl = null;
		public AntiAddictionHandler antiAddictionHandler = null;
		public LuckyRedpackRemoteConfig luckyRedpackRemoteConfig = null;
		public CreditXiaomanHandler xiaomanHandler = null;
		public CreditAutoClearHandler autoClearRemoteHandler = null;
		public CreditVivoRewardToInterHandler vivoRewardToInterHandler = null;

		/// <summary>
		/// One dictionary shared by every request built in GetRequestHelper_Get. Init fills it
		/// before any handler is registered.
		/// </summary>
		private Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		/// <summary>
		/// Every handler created in Init, in registration order, including the ranking handler that
		/// has no public field.
		/// </summary>
		private List<CreditRCHandler> m_LstHandlers = new List<CreditRCHandler>();

		/// <summary>
		/// Each handler must be created here before the matching public field is non-null. The
		/// header is set with an add-or-overwrite step so that calling Init again does not throw on
		/// a duplicate key.
		/// </summary>
		public void Init()
		{
			if (!m_Headers.ContainsKey("Content-Encoding"))
			{
				m_Headers.Add("Content-Encoding", "gzip");
			}
			else
			{
				m_Headers["Content-Encoding"] = "gzip";
			}

			// Handlers bound to this value use the channel reported by the SDK; the rest use "all"
			// or a fixed channel.
			string sdkChannel = CustomExtensions.GetSDKChannel();
			string allChannelId = "all";

			fullAdHandler = RegisterHandler(allChannelId, new CreditRCAdCDHandler("fullad_cd"));
			invitationHandler = RegisterHandler(allChannelId, new CreditRCInvitationHandler());
			coinDampingHandler = RegisterHandler(allChannelId, new CreditRCCoinDampHandler());
			commonHandler = RegisterHandler(allChannelId, new CreditRCCommonParamHandler());
			bonusHandler = RegisterHandler(allChannelId, new CreditRCBonusHandler());
			rewardConfigHandler = RegisterHandler(allChannelId, new CreditRCRewardConfigHandler());
			cubeModeLevelScoreHandler = RegisterHandler(allChannelId, new CreditRCLevelScoreHandler());
			bonusSpeedHandler = RegisterHandler(allChannelId, new CreditRCBonusSpeedHandler());
			// These four are bound to the fixed "ios" channel rather than "all" or the SDK
			// channel.
			wzOpenHandler = RegisterHandler("ios", new CreditRCWZOpenHandler());
			intercountHandler = RegisterHandler("ios", new CreditInterAdCountHandler());
			redpackageHandler = RegisterHandler("ios", new CreditRedPackageCountHandler());
			doubleadHandler = RegisterHandler("ios", new CreditDoubleAdCountHandler());
			bonusLevelLimitHandler = RegisterHandler(allChannelId, new CreditRCBonusLevelLimitConfigHandler());
			firstBonusValueHandler = RegisterHandler(allChannelId, new CreditRCOneValueHandler<float>("big_first_redpack_amount"));
			
			activityValueHandler = RegisterHandler(allChannelId, new CreditActivityQuickDrawParamsHandler());
			invitedActivityDataHandler = RegisterHandler(allChannelId, new CreditInvitedDataHandler());
			creditCodeRewardHandler = RegisterHandler(allChannelId, new CreditCodeRewardHandler());
			creditSmallDrawHandler = RegisterHandler(allChannelId, new CreditSmallDrawHandler());
			creditPushTimeHandler = RegisterHandler(allChannelId, new CreditPushTimeHandler());
			creditHttpTimeHandler = RegisterHandler(allChannelId, new CreditHttpTimeHandler());

			withdrawHandler = RegisterHandler(sdkChannel, new CreditRCWithdrawHandler());
			// Both fields use the same handler class, told apart only by the key passed to each
			// constructor.
			coinCtrHandler =
				RegisterHandler(sdkChannel, new CreditRCCtrUpHandler("ctrup_frequency"));
			fullCtrHandler =
				RegisterHandler(sdkChannel, new CreditRCCtrUpHandler("ctrup_frequency_full"));
			actHandler = RegisterHandler(sdkChannel, new CreditRCActivityHandler());
			serviceConfigHandler = RegisterHandler(allChannelId, new CreditServiceConfigHandler());
			serviceOpenHandler = RegisterHandler(allChannelId, new CreditServiceOpenHandler());

			creditNotificationHandler = RegisterHandler(allChannelId, new CreditNotificationHandler());
			
			creditDrawActivityHandler = RegisterHandler(allChannelId, new CreditDrawActivityHandler());
			creditRcWeChatShareHandler = RegisterHandler(allChannelId, new CreditRCWeChatShareHandler());
			
			splashAdRcHandler = RegisterHandler(allChannelId, new SplashAdRCHandler());
			creditXiaoMiHandler = RegisterHandler("xmi", new CreditXiaoMiHandler());
			creditStarCountHandler = RegisterHandler(allChannelId, new CreditStarCountHandler());
			creditSignCounAbHandler = RegisterHandler(allChannelId, new CreditSignCounAbHandler());
			creditSignNewHandler = RegisterHandler(allChannelId, new CreditSignNewHandler());
			fakeInterHandler = RegisterHandler(allChannelId, new CreditRCFakeInterHandler());
			
			creditAdDrawHandler = RegisterHandler(allChannelId, new CreditAdDrawHandler());
			floatBxRcHandler = RegisterHandler(allChannelId, new FloatBXRcHandler());
			mixviewWcHandler = RegisterHandler(allChannelId, new MixviewWCHandler());
			
			tongHandler = RegisterHandler(allChannelId, new CreditRCTongHandler());
			missionIdHandler = RegisterHandler(allChannelId, new CreditWithDrawMissionIdHandler());
			shopCheckLogicCtrl = RegisterHandler(allChannelId, new ShopCheckLogicCtrl());
			tongShowRemoteCtrl = RegisterHandler(allChannelId, new TongShowRemoteCtrl());
			antiAddictionHandler = RegisterHandler(allChannelId, new AntiAddictionHandler());
			luckyRedpackRemoteConfig = RegisterHandler(allChannelId, new LuckyRedpackRemoteConfig());
			xiaomanHandler = RegisterHandler(allChannelId, new CreditXiaomanHandler());
			autoClearRemoteHandler = RegisterHandler(allChannelId, new CreditAutoClearHandler());
			// Registered but not kept in a field; it can only be reached through m_LstHandlers.
			RegisterHandler(allChannelId, new CreditRCRankingParamHandler());
			vivoRewardToInterHandler = RegisterHandler(allChannelId, new CreditVivoRewardToInterHandler());
		}

		/// <summary>
		/// Adds the handler to the list, initialises it with its channel id and returns the same
		/// instance typed as T. This lets each caller store it in a field of the concrete handler
		/// type.
		/// </summary>
		private T RegisterHandler<T>(string cId, T handler) where T : CreditRCHandler
		{
			m_LstHandlers.Add(handler);
			handler.Init(cId);
			return handler;
		}

		/// <summary>
		/// Builds a GET for remoteConfUrl plus "/v1/kv/{app}/{channel}/{key}". For key "fullad_cd"
		/// and channel "all", the path is /v1/kv/, then remoteConfAppName, then /all/fullad_cd. The
		/// request uses a 15 timeout, up to 3 retries spaced 5 seconds apart, and the shared header
		/// dictionary.
		/// </summary>
		public RequestHelper GetRequestHelper_Get(string key, string channelId)
		{
			string url = string.Format("/v1/kv/{0}/{1}/{2}", CreditHttpConfig.remoteConfAppName, channelId, key);
			return new RequestHelper()
			{
				Uri = CreditHttpConfig.remoteConfUrl + url,
				Method = "GET",
				Timeout = 15,
				Retries = 3,
				RetrySecondsDelay = 5.0f,
				ContentType = "application/json",
				Headers = m_Headers
			};
		}
	}
}
