/*
 * Declares the P/Invoke entry points that the iOS client classes use to reach the native ad
 * library. Each function is bound with DllImport("__Internal"), which Unity uses for code linked
 * statically into the iOS app binary. Native objects travel as opaque IntPtr handles: a Create
 * function returns one, setters, loaders and getters take it as their first parameter, and client
 * classes wrap it. Callbacks are passed as delegate types declared in the client classes. The C#
 * parameter lists must match the native signatures exactly, because the binding is by name and
 * position.
 */
using System;
using System.Runtime.InteropServices;
using VelneDor.Platforms.iOS;

namespace VelneDor.Platforms.iOS
{
/// <summary>
/// Has only static extern members, so it is never instantiated; it groups bindings for global
/// settings, tracking, each ad format, layouts, configs, line items and screen queries.
/// </summary>
internal class Externs
{
	/// <summary>
	/// BannerClient calls this from its BannerAdPtr setter whenever the banner handle is replaced,
	/// including when the old value is IntPtr.Zero.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADRelease(IntPtr obj);


	/// <summary>
	/// The app id crosses as a marshaled C string; none of the other global settings here take a
	/// handle.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADInit(string appId);


	/// <summary>
	/// With no MarshalAs attribute, bool parameters and returns here use the default four-byte
	/// Boolean marshaling, so the native functions must use a matching type.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetGdprConsent(bool consent);


	[DllImport("__Internal")]
	internal static extern void TXADSetLogEnable(bool enable);


	[DllImport("__Internal")]
	internal static extern void TXADSetTestMode(bool testMode);


	/// <summary>
	/// Takes a server string, unlike TXADSetTestMode above, which is only an on or off switch.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetTestServer(string testServer);


	/// <summary>
	/// Global switch; TXADSetNetworkDebugMode below applies the same flag to one network selected
	/// by an integer id.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetGlobalNetworkDebugMode(bool debugMode);


	/// <summary>
	/// The network is an integer id whose values must agree with the native side's numbering.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetNetworkDebugMode(int network, bool debugMode);


	[DllImport("__Internal")]
	internal static extern void TXADSetGlobalNetworkTestMode(bool testMode);


	/// <summary>
	/// Per-network counterpart of TXADSetGlobalNetworkTestMode, keyed by the same integer network
	/// id.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetNetworkTestMode(int network, bool testMode);


	[DllImport("__Internal")]
	internal static extern void TXADSetiOSAppPauseOnBackground(bool pause);


	/// <summary>
	/// Takes a handle built with TXADCreateNetworkConfigs and TXADAddNetworkConfig, the same kind
	/// of pointer the per-ad NetworkConfigs setters receive.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetGlobalNetworkConfigs(IntPtr networkConfigs);


	/// <summary>
	/// Takes a handle from TXADCreateSegment, usually filled first through TXADSetSegmentChannel.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetSegment(IntPtr segment);


	/// <summary>
	/// The global filter delegate type is declared in DorneZoClient; it is registered with no ad
	/// handle, unlike the per-ad filter setters.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetLineItemFilterCallback(DorneZoClient.TXADLineItemFilterCallback lineItemFilterCallback);


	/// <summary>
	/// The native string result is converted to a managed string by the default return marshaling.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern string TXADGetUid();


	/// <summary>
	/// Follows the same pattern as the ad Create functions: the managed client's context pointer
	/// goes in and a native tracker handle comes out.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADCreateTracker(IntPtr trackerClient);


	/// <summary>
	/// Takes twenty-two delegates in a fixed order: eleven per-ad events (request through reward
	/// failed), then the same eleven per ad unit. Arguments are matched by position, so reordering
	/// either side misroutes events.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetTrackerCallbacks(IntPtr tracker, DorneZoTrackerClient.TXADTrackAdRequestCallback adRequestCallback, DorneZoTrackerClient.TXADTrackAdLoadedCallback adLoadedCallback, DorneZoTrackerClient.TXADTrackAdFailedToLoadCallback adFailedToLoadCallback, DorneZoTrackerClient.TXADTrackAdCallShowCallback adCallShowCallback, DorneZoTrackerClient.TXADTrackAdShownCallback adShownCallback, DorneZoTrackerClient.TXADTrackAdClickedCallback adClickedCallback, DorneZoTrackerClient.TXADTrackAdClosedCallback adClosedCallback, DorneZoTrackerClient.TXADTrackVideoStartedCallback videoStartedCallback, DorneZoTrackerClient.TXADTrackVideoCompletedCallback videoCompletedCallback, DorneZoTrackerClient.TXADTrackRewardedCallback rewardedCallback, DorneZoTrackerClient.TXADTrackRewardFailedCallback rewardFailedCallback, DorneZoTrackerClient.TXADTrackAdUnitRequestCallback adUnitRequestCallback, DorneZoTrackerClient.TXADTrackAdUnitLoadedCallback adUnitLoadedCallback, DorneZoTrackerClient.TXADTrackAdUnitFailedToLoadCallback adUnitFailedToLoadCallback, DorneZoTrackerClient.TXADTrackAdUnitCallShowCallback adUnitCallShowCallback, DorneZoTrackerClient.TXADTrackAdUnitShownCallback adUnitShownCallback, DorneZoTrackerClient.TXADTrackAdUnitClickedCallback adUnitClickedCallback, DorneZoTrackerClient.TXADTrackAdUnitClosedCallback adUnitClosedCallback, DorneZoTrackerClient.TXADTrackAdUnitVideoStartedCallback adUnitVideoStartedCallback, DorneZoTrackerClient.TXADTrackAdUnitVideoCompletedCallback adUnitVideoCompletedCallback, DorneZoTrackerClient.TXADTrackAdUnitRewardedCallback adUnitRewardedCallback, DorneZoTrackerClient.TXADTrackAdUnitRewardFailedCallback adUnitRewardFailedCallback);


	/// <summary>
	/// These getters read a tracker-info handle field by field; the string ones return managed
	/// copies of the native text.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern string TXADGetTrackerInfoAdUnitId(IntPtr trackerInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetTrackerInfoAdUnitName(IntPtr trackerInfo);


	[DllImport("__Internal")]
	internal static extern int TXADGetTrackerInfoAdType(IntPtr trackerInfo);


	/// <summary>
	/// The network id comes back as an integer in the same numbering as the network parameter of
	/// TXADSetNetworkDebugMode.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern int TXADGetTrackerInfoNetworkId(IntPtr trackerInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetTrackerInfoNetworkAdUnitId(IntPtr trackerInfo);


	/// <summary>
	/// The eCPM crosses as a single-precision float.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern float TXADGetTrackerInfoECPM(IntPtr trackerInfo);


	/// <summary>
	/// Returns a content-info handle that can be wrapped by AdContentInfoClient and read through
	/// the TXADGetAdContentInfo functions.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADGetTrackerInfoAdContentInfo(IntPtr trackerInfo);


	/// <summary>
	/// Ad-unit-info getters mirror the tracker-info ones but have no network or eCPM fields.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern string TXADGetAdUnitInfoAdUnitId(IntPtr adUnitInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdUnitInfoAdUnitName(IntPtr adUnitInfo);


	[DllImport("__Internal")]
	internal static extern int TXADGetAdUnitInfoAdType(IntPtr adUnitInfo);


	/// <summary>
	/// Like TXADGetTrackerInfoAdContentInfo, this returns a handle for AdContentInfoClient.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADGetAdUnitInfoAdContentInfo(IntPtr adUnitInfo);


	/// <summary>
	/// Each content-info getter below backs one AdContentInfoClient method.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoTitle(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoSubTitle(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoBody(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoAdvertiser(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoCallToAction(IntPtr adContentInfo);


	/// <summary>
	/// This and the next two integers are cast to AdContentInfo enums by AdContentInfoClient, so
	/// their values must match those enums.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern int TXADGetAdContentInfoIsApp(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern int TXADGetAdContentInfoContentType(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern int TXADGetAdContentInfoRenderType(IntPtr adContentInfo);


	/// <summary>
	/// Unlike the three before it, the ad mode stays a plain integer on the managed side.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern int TXADGetAdContentInfoAdMode(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoIconUrl(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoImageUrl(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoVideoUrl(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoClickUrl(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoRating(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoStore(IntPtr adContentInfo);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdContentInfoPrice(IntPtr adContentInfo);


	/// <summary>
	/// bannerClient is the GCHandle pointer from BannerClient; native code passes it back as the
	/// first argument of each banner callback.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADCreateBannerAd(IntPtr bannerClient, string adUnitId);


	/// <summary>
	/// The five banner delegates are matched by position: received, failed, will present, did
	/// dismiss, will leave application.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetBannerAdCallbacks(IntPtr bannerAd,
		BannerClient.TXADBannerAdDidReceiveAdCallback adReceivedCallback,
		BannerClient.TXADBannerAdDidFailToReceiveAdWithErrorCallback adFailedCallback,
		BannerClient.TXADBannerAdWillPresentScreenCallback willPresentCallback,
		BannerClient.TXADBannerAdDidDismissScreenCallback didDismissCallback,
		BannerClient.TXADBannerAdWillLeaveApplicationCallback willLeaveCallback);


	/// <summary>
	/// adSize is the integer value of a BannerAdSize enum member.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetBannerAdSize(IntPtr bannerAd, int adSize);


	/// <summary>
	/// Width and height go through as plain integers with no conversion on the managed side.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetBannerAdExpressAdSize(IntPtr bannerAd, int width, int height);


	[DllImport("__Internal")]
	internal static extern void TXADSetBannerAdMuted(IntPtr bannerAd, bool muted);


	[DllImport("__Internal")]
	internal static extern void TXADSetBannerAdNetworkConfigs(IntPtr bannerAd, IntPtr networkConfigs);


	/// <summary>
	/// Registers the per-banner filter; BannerClient calls it only after storing a non-null
	/// LineItemFilter.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetBannerLineItemFilterCallback(IntPtr bannerAd, BannerClient.TXADAdLineItemFilterCallback lineItemFilterCallback);


	[DllImport("__Internal")]
	internal static extern void TXADLoadBannerAd(IntPtr bannerAd);


	/// <summary>
	/// BannerClient.IsReady returns this result directly.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern bool TXADIsBannerAdReady(IntPtr bannerAd);


	/// <summary>
	/// BannerClient wraps the returned pointer in LineItemClient without checking it.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADGetBannerAdReadyLineItem(IntPtr bannerAd);


	[DllImport("__Internal")]
	internal static extern void TXADShowBanner(IntPtr bannerAd);


	[DllImport("__Internal")]
	internal static extern void TXADHideBannerAd(IntPtr bannerAd);


	/// <summary>
	/// The position integer comes from a BannerAdPosition enum cast; TXADSetBannerAdPositionWithPos
	/// takes explicit x and y instead.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetBannerAdPosition(IntPtr bannerAd, int position);


	[DllImport("__Internal")]
	internal static extern void TXADSetBannerAdPositionWithPos(IntPtr bannerAd, int x, int y);


	/// <summary>
	/// BannerClient.Destroy calls this, then releases the handle through TXADRelease.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADDestroyBannerView(IntPtr bannerAd);


	/// <summary>
	/// Interstitials follow the banner pattern: a context pointer and ad unit id produce a handle,
	/// then callbacks, settings, load, ready check and show.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADCreateInterstitialAd(IntPtr interstitialClient, string adUnitId);


	/// <summary>
	/// The five interstitial delegates use the same positional order as the banner callbacks.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetInterstitialAdCallbacks(
		IntPtr interstitialAd,
		InterstitialClient.TXADInterstitialDidReceiveAdCallback adReceivedCallback,
		InterstitialClient.TXADInterstitialDidFailToReceiveAdWithErrorCallback adFailedCallback,
		InterstitialClient.TXADInterstitialWillPresentScreenCallback willPresentCallback,
		InterstitialClient.TXADInterstitialDidDismissScreenCallback didDismissCallback,
		InterstitialClient.TXADInterstitialWillLeaveApplicationCallback willLeaveCallback);


	[DllImport("__Internal")]
	internal static extern void TXADSetInterstitialAdExpressAdSize(IntPtr interstitialAd, int width, int height);


	[DllImport("__Internal")]
	internal static extern void TXADSetInterstitialAdMuted(IntPtr interstitialAd, bool muted);


	[DllImport("__Internal")]
	internal static extern void TXADSetInterstitialAdNetworkConfigs(IntPtr interstitialAd, IntPtr networkConfigs);


	/// <summary>
	/// Takes the filter delegate type declared in InterstitialClient, not the banner one.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetInterstitialLineItemFilterCallback(IntPtr interstitialAd, InterstitialClient.TXADAdLineItemFilterCallback lineItemFilterCallback);


	[DllImport("__Internal")]
	internal static extern void TXADLoadInterstitialAd(IntPtr interstitialAd);


	[DllImport("__Internal")]
	internal static extern bool TXADIsInterstitialAdReady(IntPtr interstitialAd);


	[DllImport("__Internal")]
	internal static extern IntPtr TXADGetInterstitialAdReadyLineItem(IntPtr interstitialAd);


	[DllImport("__Internal")]
	internal static extern void TXADShowInterstitialAd(IntPtr interstitialAd);


	[DllImport("__Internal")]
	internal static extern void TXADDestroyInterstitialAd(IntPtr interstitialAd);


	/// <summary>
	/// Rewarded video uses the same create-with-context pattern as the other formats.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADCreateRewardedVideoAd(IntPtr rewardedVideoClient, string adUnitId);


	/// <summary>
	/// Nine delegates in this order: received, open, leave application, close, fail to receive,
	/// start, complete, reward, reward failed. The order differs from the banner set, so it must be
	/// kept exactly.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetRewardedVideoAdCallbacks(IntPtr rewardedVideoAd,
		RewardedVideoClient.TXADRewardVideoDidReceiveAdCallback adReceivedCallback,
		RewardedVideoClient.TXADRewardVideoDidOpenCallback didOpenCallback,
		RewardedVideoClient.TXADRewardVideoWillLeaveApplicationCallback willLeaveAppCallback,
		RewardedVideoClient.TXADRewardVideoDidCloseCallback didCloseCallback,
		RewardedVideoClient.TXADRewardVideoDidFailToReceiveAdWithErrorCallback adFailToReceiveCallback,
		RewardedVideoClient.TXADRewardVideoDidStartCallback didStartCallback,
		RewardedVideoClient.TXADRewardVideoDidCompleteCallback didCompleteCallback,
		RewardedVideoClient.TXADRewardVideoDidRewardCallback didRewardCallback,
		RewardedVideoClient.TXADRewardVideoDidFailedToRewardCallback didFailedToRewardCallback);


	[DllImport("__Internal")]
	internal static extern void TXADSetRewardedVideoAdMuted(IntPtr rewardedVideoAd, bool muted);


	[DllImport("__Internal")]
	internal static extern void TXADSetRewardedVideoAdNetworkConfigs(IntPtr rewardedVideoAd, IntPtr networkConfigs);


	[DllImport("__Internal")]
	internal static extern void TXADSetRewardedVideoAdLineItemFilterCallback(IntPtr rewardedVideoAd, RewardedVideoClient.TXADAdLineItemFilterCallback lineItemFilterCallback);


	[DllImport("__Internal")]
	internal static extern void TXADLoadRewardedVideoAd(IntPtr rewardedVideoAd);


	[DllImport("__Internal")]
	internal static extern bool TXADIsRewardedVideoAdReady(IntPtr rewardedVideoAd);


	[DllImport("__Internal")]
	internal static extern IntPtr TXADGetRewardedVideoAdReadyLineItem(IntPtr rewardedVideoAd);


	/// <summary>
	/// Returns a reward-item handle whose fields are read with TXADGetRewardItemType and
	/// TXADGetRewardItemAmount.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADGetRewardedVideoAdRewardItem(IntPtr rewardedVideoAd);


	[DllImport("__Internal")]
	internal static extern void TXADShowRewardedVideoAd(IntPtr rewardedVideoAd);


	[DllImport("__Internal")]
	internal static extern void TXADDestroyRewardedVideoAd(IntPtr rewardedVideoAd);


	[DllImport("__Internal")]
	internal static extern string TXADGetRewardItemType(IntPtr rewardItem);


	/// <summary>
	/// The reward amount comes back as a plain integer.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern int TXADGetRewardItemAmount(IntPtr rewardItem);


	/// <summary>
	/// The mix view follows the banner pattern and adds a layout handle and a relative positioning
	/// call.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADCreateMixViewAd(IntPtr mixViewClient, string adUnitId);


	/// <summary>
	/// The five mix-view delegates are matched by position, in the same order as the banner
	/// callbacks.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetMixViewAdCallbacks(
		IntPtr mixViewAd,
		MixViewClient.TXADMixViewAdDidReceiveAdCallback adReceivedCallback,
		MixViewClient.TXADMixViewAdDidFailToReceiveAdWithErrorCallback adFailedCallback,
		MixViewClient.TXADMixViewAdWillPresentScreenCallback willPresentCallback,
		MixViewClient.TXADMixViewAdDidDismissScreenCallback didDismissCallback,
		MixViewClient.TXADMixViewAdWillLeaveApplicationCallback willLeaveCallback);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixViewAdBannerAdSize(IntPtr mixViewAd, int adSize);


	/// <summary>
	/// The layout handle comes from TXADCreateNativeAdLayout, optionally extended by the
	/// TXADAddInteractiveArea functions.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetMixViewAdLayout(IntPtr mixViewAd, IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixViewAdExpressAdSize(IntPtr mixViewAd, int width, int height);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixViewAdMuted(IntPtr mixViewAd, bool muted);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixViewAdNetworkConfigs(IntPtr mixViewAd, IntPtr networkConfigs);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixViewAdLineItemFilterCallback(IntPtr mixViewAd, MixViewClient.TXADAdLineItemFilterCallback lineItemFilterCallback);


	[DllImport("__Internal")]
	internal static extern void TXADLoadMixViewAd(IntPtr mixViewAd);


	[DllImport("__Internal")]
	internal static extern bool TXADIsMixViewAdReady(IntPtr mixViewAd);


	[DllImport("__Internal")]
	internal static extern IntPtr TXADGetMixViewAdReadyLineItem(IntPtr mixViewAd);


	[DllImport("__Internal")]
	internal static extern void TXADShowMixView(IntPtr mixViewAd);


	[DllImport("__Internal")]
	internal static extern void TXADHideMixViewAd(IntPtr mixViewAd);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixViewAdPosition(IntPtr mixViewAd, int position);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixViewAdPositionWithPos(IntPtr mixViewAd, int x, int y);


	/// <summary>
	/// Takes both a preset position code and x and y, combining the two forms of positioning above.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetMixViewAdPositionRelative(IntPtr mixViewAd, int position, int x, int y);


	[DllImport("__Internal")]
	internal static extern void TXADDestroyMixViewAd(IntPtr mixViewAd);


	/// <summary>
	/// Mix full-screen ads have size, layout and show calls but no position or hide calls.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADCreateMixFullScreenAd(IntPtr mixFullScreenClient, string adUnitId);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixFullScreenAdCallbacks(
		IntPtr mixFullScreenAd,
		MixFullScreenClient.TXADMixFullScreenAdDidReceiveAdCallback adReceivedCallback,
		MixFullScreenClient.TXADMixFullScreenAdDidFailToReceiveAdWithErrorCallback adFailedCallback,
		MixFullScreenClient.TXADMixFullScreenAdWillPresentScreenCallback willPresentCallback,
		MixFullScreenClient.TXADMixFullScreenAdDidDismissScreenCallback didDismissCallback,
		MixFullScreenClient.TXADMixFullScreenAdWillLeaveApplicationCallback willLeaveCallback);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixFullScreenAdBannerAdSize(IntPtr mixFullScreenAd, int adSize);


	/// <summary>
	/// Takes the same kind of layout handle as TXADSetMixViewAdLayout.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetMixFullScreenAdLayout(IntPtr mixFullScreenAd, IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixFullScreenAdExpressAdSize(IntPtr mixFullScreenAd, int width, int height);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixFullScreenAdMuted(IntPtr mixFullScreenAd, bool muted);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixFullScreenAdNetworkConfigs(IntPtr mixFullScreenAd, IntPtr networkConfigs);


	[DllImport("__Internal")]
	internal static extern void TXADSetMixFullScreenAdLineItemFilterCallback(IntPtr mixFullScreenAd, MixFullScreenClient.TXADAdLineItemFilterCallback lineItemFilterCallback);


	[DllImport("__Internal")]
	internal static extern void TXADLoadMixFullScreenAd(IntPtr mixFullScreenAd);


	[DllImport("__Internal")]
	internal static extern bool TXADIsMixFullScreenAdReady(IntPtr mixFullScreenAd);


	[DllImport("__Internal")]
	internal static extern IntPtr TXADGetMixFullScreenAdReadyLineItem(IntPtr mixFullScreenAd);


	[DllImport("__Internal")]
	internal static extern void TXADShowMixFullScreenAd(IntPtr mixFullScreenAd);


	[DllImport("__Internal")]
	internal static extern void TXADDestroyMixFullScreenAd(IntPtr mixFullScreenAd);


	/// <summary>
	/// Creates a layout handle from a string; the calls below each add one named element of that
	/// layout.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADCreateNativeAdLayout(string layout);


	/// <summary>
	/// Each TXADAddInteractiveArea call takes only the layout handle and names its element by the
	/// function itself, not by a parameter.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaTitle(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaSubTitle(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaBody(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaAdvertiser(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaCallToAction(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaIcon(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaMediaView(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaAdChoices(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaRatingView(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaRatingLabel(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaPrice(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaStore(IntPtr layout);


	[DllImport("__Internal")]
	internal static extern void TXADAddInteractiveAreaRootView(IntPtr layout);


	/// <summary>
	/// Returns a config handle that the six setters below fill: error and freeze time bounds, a
	/// float delay factor, and a cache count.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADCreateCLConfig();


	/// <summary>
	/// The minimum and maximum error times are set separately, and the shown code does not check
	/// that the minimum stays within the maximum.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetCLConfigMinErrorTime(IntPtr config, int time);


	[DllImport("__Internal")]
	internal static extern void TXADSetCLConfigMaxErrorTime(IntPtr config, int time);


	/// <summary>
	/// The freeze time bounds likewise cross as separate integers.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetCLConfigMinFreezeTime(IntPtr config, int time);


	[DllImport("__Internal")]
	internal static extern void TXADSetCLConfigMaxFreezeTime(IntPtr config, int time);


	/// <summary>
	/// Unlike the integer settings around it, the delay factor is a float.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetCLConfigDelayFactor(IntPtr config, float factor);


	[DllImport("__Internal")]
	internal static extern void TXADSetCLConfigCacheCount(IntPtr config, int cacheCount);


	/// <summary>
	/// Creates an empty container handle; TXADAddNetworkConfig adds one network config handle to it
	/// per call.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADCreateNetworkConfigs();


	[DllImport("__Internal")]
	internal static extern void TXADAddNetworkConfig(IntPtr networkConfigs, IntPtr networkConfig);


	/// <summary>
	/// Returns a segment handle for TXADSetSegmentChannel and TXADSetSegment.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADCreateSegment();


	/// <summary>
	/// The handle is a segment created by TXADCreateSegment.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern void TXADSetSegmentChannel(IntPtr segment, string channel);


	/// <summary>
	/// The line-item getters read one field each from a line item handle, such as the ones passed
	/// to filter callbacks.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern string TXADGetLineItemName(IntPtr lineItem);


	[DllImport("__Internal")]
	internal static extern int TXADGetLineItemNetwork(IntPtr lineItem);


	[DllImport("__Internal")]
	internal static extern int TXADGetLineItemPriority(IntPtr lineItem);


	/// <summary>
	/// The line item eCPM is a float, as in TXADGetTrackerInfoECPM.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern float TXADGetLineItemEcpm(IntPtr lineItem);


	[DllImport("__Internal")]
	internal static extern int TXADGetLineItemBannerAdSize(IntPtr lineItem);


	[DllImport("__Internal")]
	internal static extern int TXADGetLineItemBannerRefreshInterval(IntPtr lineItem);


	[DllImport("__Internal")]
	internal static extern int TXADGetLineItemRequestTimeOut(IntPtr lineItem);


	/// <summary>
	/// The returned flag says whether the line item uses header bidding;
	/// TXADGetLineItemHeaderBiddingTimeOut below gives its timeout as an integer.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern bool TXADGetLineItemIsHeaderBidding(IntPtr lineItem);


	[DllImport("__Internal")]
	internal static extern int TXADGetLineItemHeaderBiddingTimeOut(IntPtr lineItem);


	/// <summary>
	/// Server extras come back as a single string, with no parsing on the managed side.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern string TXADGetLineItemServerExtras(IntPtr lineItem);


	/// <summary>
	/// Returns an ad-unit handle whose name and id are read through TXADGetAdUnitName and
	/// TXADGetAdUnitId, as AdUnitClient does.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern IntPtr TXADGetLineItemAdUnit(IntPtr lineItem);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdUnitName(IntPtr adUnit);


	[DllImport("__Internal")]
	internal static extern string TXADGetAdUnitId(IntPtr adUnit);


	/// <summary>
	/// This and TXADScreen_IsTablet take no handle and return Booleans using the default four-byte
	/// marshaling.
	/// </summary>
	[DllImport("__Internal")]
	internal static extern bool TXADScreen_IsPortrait();


	[DllImport("__Internal")]
	internal static extern bool TXADScreen_IsTablet();
}
}
