/*
 * Wraps a credit and reward HTTP service behind one singleton. Each public request method checks
 * for a stored user id in DataClassHandler<CreditLocalData>.data, passes it with its arguments to
 * the CreditHttpHandler created in Init, and handles the reply in a lambda or a private handler.
 * Reply handlers run IsResponseCodeOk first: code 0 is success, and any other code goes through
 * HandleCommonError for logging and popups. On success they write coin, cash or record data into
 * the shared local data object, raise CreditEventID events and call caller callbacks. Init must
 * run before any request, because it creates the HTTP handler, seeds the timestamp and subscribes
 * to server-error events.
 */
using System;
using UnityEngine;
using Ixberex;
using System.Collections.Generic;
using SydaTia.Game;
using CreditHttpPortData;
using BigNumber;

namespace Ixberex
{
    /// <summary>
    /// Reached through TSingleton&lt;CreditServerMgr&gt;.S. Its own state is just the timestamp,
    /// the cached device id and the HTTP handler. User, mission, withdraw and invite state all
    /// lives in the CreditLocalData and CreditJackpotData stores.
    /// </summary>
    public class CreditServerMgr : TSingleton<CreditServerMgr>
    {
        /// <summary>
        /// This is a seconds-resolution timestamp string. Init seeds it from the local clock and
        /// GetServerTime replaces it with the health-check reply, so it stays null until Init runs.
        /// </summary>
        private string m_ServerTimestamp = null;
        /// <summary>
        /// Assigned only in Init. Any request method whose guard passes dereferences it, so calling
        /// one before Init throws a NullReferenceException.
        /// </summary>
        private CreditHttpHandler m_HttpHandler;

        public string uuId {
            get {
                // m_UUID starts as an empty string, so the first read calls DeviceID.Get() and
                // caches the result. Later reads return the cached value unless DeviceID.Get()
                // itself returned an empty value.
                if( string.IsNullOrEmpty( m_UUID ) ) {
                    m_UUID = DeviceID.Get();
                }

                return m_UUID;
            }
        }

        public string ServerTimestamp {
            get { return m_ServerTimestamp; }
        }

        public void Init() {
            // Seeding from the local clock gives GetRealServerTime a value before any
            // GetServerTime reply arrives.
            m_ServerTimestamp = CustomExtensions.GetTimeStampUniSec();
            // Reading uuId here also forces the device id to be fetched and cached early.
            Log.i( ">>>>>>" + uuId );
            m_HttpHandler = new CreditHttpHandler();
            // Events sent with the OnCreditServerError key and an int first argument are routed to
            // OnCreditServerError.
            TSingleton<EventSystem>.S.Register<CreditEventID>( CreditEventID.OnCreditServerError, OnCreditServerError );
        }

        public DateTime GetRealServerTime() {
            // Appending "000" multiplies the decimal string by 1000 (for example "120" becomes
            // "120000") before conversion, and the result is then moved forward a fixed 8 hours.
            // If Init has not run, the null field concatenates to just "000".
            return CustomExtensions.GetTimeFromTimestamp( m_ServerTimestamp + "000" ).AddHours( 8 );
        }

        /// <summary>
        /// This is the single success gate for every reply: only code 0 passes. Any other code is
        /// handed to HandleCommonError before false is returned, so callers' else branches always
        /// run after the common handling.
        /// </summary>
        bool IsResponseCodeOk( int code, string msg, string missionid = "" ) {
            var ok = ( code == 0 );

            if( !ok ) {
                HandleCommonError( code, msg, missionid );
            }

            return ok;
        }

        private string m_UUID = "";

        void HandleCommonError( int code, string msg, string missionid = "" ) {
            // msg arrives percent-encoded, so every display path unescapes it first. missionid
            // only labels the log line and does not affect which branch runs.
            Debug.LogError( code + " - " + Uri.UnescapeDataString( msg ) + "-missionid-" + missionid );
            // Casting an int to an enum never throws, so codes without a named member simply reach
            // the default branch.
            CreditResponseDataCode parseCode = ( CreditResponseDataCode )code;

            switch( parseCode ) {

                case CreditResponseDataCode.CODE_DEVICE_ID_IS_CANCELED:

                    // The stored user id is appended on a new line. For example, msg "X" with
                    // userId "42" displays "X\nID:42".
                    TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>( CreditUI.CreditCommonPopPanel,
                        null, string.Format( "{0}\nID:{1}", Uri.UnescapeDataString( msg ), DataClassHandler<CreditLocalData>.data.userId ) );

                    break;

                case CreditResponseDataCode.CODE_OLD_APP_VERSION:

                    TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>( CreditUI.CreditCommonPopPanel,
                        null, string.Format( "{0}", Uri.UnescapeDataString( msg ) ) );

                    break;

                // This code shows a fixed floating message instead of the server's msg and opens
                // no popup.
                case CreditResponseDataCode.CODE_MISSION_DAILY_COUNT:
                    TSingleton<FloatMessage>.S.ShowMsg( "当日红包超出次数限制" );
                    break;

                // The two ranking codes have no statements of their own and fall through to the
                // invitee case. All three therefore show the unescaped server message in the
                // common popup.
                case CreditResponseDataCode.CODE_RANKING_LIST_NOT_EXISTS:
                case CreditResponseDataCode.CODE_RANKING_REPORT_EXIST:

                case CreditResponseDataCode.CODE_INVITEE_NO_WECHAT:
                    TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>( CreditUI.CreditCommonPopPanel,
                        null, string.Format( "{0}", Uri.UnescapeDataString( msg ) ) );
                    break;

                default:
                    // Unnamed codes from -306 to -301 inclusive also open the popup. For example,
                    // -303 shows the message, while -307 or -300 are only logged.
                    if( code >= -306 && code <= -301 ) {
                        TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>( CreditUI.CreditCommonPopPanel,
                            null, string.Format( "{0}", Uri.UnescapeDataString( msg ) ) );
                    }
                    break;
            }
        }

        /* #region Init & Common interface*/

        public void InitUserInfo( string wechatCode, string inviterCode = null ) {
            // Chooses the login path. With no stored user id, a non-empty WeChat code registers
            // through WeChat and anything else registers a guest. With a stored id, it only
            // refreshes user info. All paths reach the same local update and
            // OnCreditUserInfoFetched event on success.
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                if( !string.IsNullOrEmpty( wechatCode ) ) {
                    RegisterWechat( CreditHttpConfig.wxAppid, wechatCode, inviterCode );
                } else {
                    RegisterGuest( inviterCode );
                }
            } else {
                GetUserInfo();
            }
        }

        public void QueryCompletionRecordCount( string missionId = null, Action<Mission_Query.DataReceive> callback = null, int days = 1 ) {
            // Like most requests below, this returns silently when no user id is stored, so the
            // callback never fires in that case.
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }

            m_HttpHandler.QueryMissionRecord( DataClassHandler<CreditLocalData>.data.userId, ( data ) => {
                if( IsResponseCodeOk( data.code, data.msg, missionId ) && data.data != null ) {
                    // data.data.total is broadcast before the callback runs. The callback is
                    // skipped entirely on a non-zero code or a null payload.
                    TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditMissionCompletionQueried, new object[] { data.data.total } );
                    if( callback != null ) {
                        callback( data );
                    }
                }
            }, missionId, days );
        }

        public void QueryGlobalMissionCompletion( int size = 30, int index = 1 ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }

            // Sends no mission id with days 0. The reply replaces the achievement records through
            // HandleGlobalMissionQuery.
            m_HttpHandler.QueryMissionRecord( DataClassHandler<CreditLocalData>.data.userId, HandleGlobalMissionQuery, null, 0, size, index );
        }

        public void GetServerTime( Action _callback = null, Action _callbackfail = null ) {
            // Has no user-id check, so it can run before login. The health-check reply string
            // overwrites m_ServerTimestamp as-is, and GetRealServerTime reads it from there.
            m_HttpHandler.HealthCheck( ( str ) => {
                m_ServerTimestamp = str;
                if( _callback != null ) {
                    _callback();
                }
            }, _callbackfail );
        }

        public void RegisterGuest( string inviterCode = null ) {
            // HandleUserData is shared with GetUserInfo and BindUserWechat, so all three reply
            // paths update local data the same way.
            m_HttpHandler.RegisterGuest( HandleUserData, inviterCode );
        }

        public void RegisterWechat( string appId, string code, string inviterCode = null ) {
            // The WeChat variant of RegisterGuest takes the app id and code. Its reply is handled
            // inline so the failure branch can reach inviterCode.
            m_HttpHandler.RegisterGuest( appId, code, ( data ) => {
                if( IsResponseCodeOk( data.code, data.msg, "register_wechat" ) && data.data != null ) {
                    // These are the same success steps as HandleUserData: overwrite local user
                    // fields, broadcast the fetch, then report a non-empty id to analytics.
                    DataClassHandler<CreditLocalData>.data.UpdateNetData( data.data );
                    TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditUserInfoFetched );
                    if( !string.IsNullOrEmpty( data.data.id ) ) {
                        TMonoSingleton<DataAnalysisMgr>.S.CustomEvent( "user", data.data.id );
                    }
                } else {
                    // Any failure, including a zero code with a null payload, shows a fixed
                    // message and falls back to guest registration with the same inviter code. A
                    // bad WeChat code therefore still ends in an account request.
                    TSingleton<FloatMessage>.S.ShowMsg( "微信绑定失败" );
                    RegisterGuest( inviterCode );
                }
            }, inviterCode );
        }

        public void BindUserWechat( string appId, string code ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // Links WeChat to the existing account with the "wechat" social type. The reply is
            // treated exactly like a fresh user-info fetch.
            m_HttpHandler.BindSocial( appId, DataClassHandler<CreditLocalData>.data.userId, code, "wechat", HandleUserData );
        }

        public void GetUserInfo() {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            m_HttpHandler.GetUserInfo( DataClassHandler<CreditLocalData>.data.userId, HandleUserData );
        }

        public void RequestUserRanking( int count, Action<User_Ranking.DataReceive> handler, bool needSNS = false, string condition = "coin" ) {
            // Has no user-id check. The bool is sent as 1 or 0, and the raw reply goes straight to
            // the caller's handler without IsResponseCodeOk.
            m_HttpHandler.RequestUserRanking( count, handler, needSNS ? 1 : 0, condition );
        }

        void HandleUserData( UserDataReceive data ) {
            // Failures only receive the common error handling. Local data is left untouched and no
            // event is raised.
            if( IsResponseCodeOk( data.code, data.msg, "handle_user_data" ) && data.data != null ) {
                DataClassHandler<CreditLocalData>.data.UpdateNetData( data.data );
                TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditUserInfoFetched );
                if( !string.IsNullOrEmpty( data.data.id ) ) {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent( "user", data.data.id );
                }
            }
        }

        public void RequestUserCancel( Action callback , Action failCallback = null ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // Exactly one of the two callbacks runs per reply. failCallback runs after
            // HandleCommonError has already reacted to the code.
            m_HttpHandler.RequestUserCancel( DataClassHandler<CreditLocalData>.data.userId, data => {
                if( IsResponseCodeOk( data.code, data.msg, "request_user_cancle" ) ) {
                    callback?.Invoke();
                }else {
                    failCallback?.Invoke();
                }
            } );

        }
        /* #endregion Init & Common Interface*/

        /* #region Custom Ranking */

        public void ReportCustomRankingParam( string rankingId, int value, Action succCallback ) {

            if(string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId )) {
                return;
            }

            // Only success is reported to the caller. A failure gets just the common error
            // handling and no callback.
            m_HttpHandler.ReportCustomRankingParam(DataClassHandler<CreditLocalData>.data.userId, rankingId, value, data => {
                if(IsResponseCodeOk(data.code,data.msg,"")) {
                    succCallback?.Invoke();
                }
            });
        }

        public void GetCustomRankingList( string rankingId, bool history, Action<Ranking_Get.SubData> succCallback) {

            if(string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId )) {
                return;
            }

            // The history flag is passed through unchanged. The caller receives only the inner
            // SubData, never the envelope.
            m_HttpHandler.GetCustomRankingList(DataClassHandler<CreditLocalData>.data.userId, rankingId, history, data => {
                if(IsResponseCodeOk(data.code,data.msg,"") && data.data != null) {
                    succCallback?.Invoke(data.data);
                }
            });
        }

        public void GetUserBasicInfo(string targetIds, Action<List<Get_User_Basic_Info.ItemsItem>> onSucc, Action onFail = null) {

            // A stored user id is required here but not sent: only the targetIds string goes to
            // the server. onFail runs for a non-zero code or a null payload.
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }

            m_HttpHandler.GetUserBasicInfo(targetIds, data => {
                if( IsResponseCodeOk(data.code,data.msg, "") && data.data != null ) {
                    onSucc?.Invoke( data.data.items );
                }else {
                    onFail?.Invoke();
                }
            });
        }

        /* #endregion Custom Ranking */

        /* #region Mission */

        public void GetMissionInfo() {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // The reply is broadcast whole through UpdateMissions instead of being returned to a
            // caller.
            m_HttpHandler.GetMissionInfo( DataClassHandler<CreditLocalData>.data.userId, UpdateMissions );
        }

        public void CashMissionSubmit( string missionId, Action<Mission_Submit.DataReceive> callback = null, double bonus = 0, double cost = 0, float multiple = 1, bool showDouble = false ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // The cash variant forwards bonus, cost and multiple as given. On success, cash_delta
            // is added to the local cash balance rather than replacing it.
            m_HttpHandler.CashMissionSubmit( DataClassHandler<CreditLocalData>.data.userId, missionId, data => {
                if( IsResponseCodeOk( data.code, data.msg, missionId ) && data.data != null ) {
                    DataClassHandler<CreditLocalData>.data.AddCashDelta( data.data.cash_delta );
                    callback?.Invoke( data );
                } else {
                    // Failures, including a null payload, pass the raw code to CreditTaskMgr along
                    // with the mission id, after the common handling has run.
                    TSingleton<CreditTaskMgr>.S.HandleMissionFailed( data.code, missionId );
                }
            }, bonus, cost, multiple );
        }

        public void MissionSubmitWithCallback( string missionId, int coin, Action<Mission_Submit.SubData> callback ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // coin is sent as the bonus with cost 0 and multiple 1.
            m_HttpHandler.MissionSubmit( DataClassHandler<CreditLocalData>.data.userId, missionId, data => {
                if( IsResponseCodeOk( data.code, data.msg, missionId ) && data.data != null ) {
                    // The local coin count is set to the server's current_coin total, not
                    // incremented by the bonus.
                    DataClassHandler<CreditLocalData>.data.SetPtCount( data.data.current_coin );
                    callback?.Invoke( data.data );
                } else {
                    TSingleton<CreditTaskMgr>.S.HandleMissionFailed( data.code, missionId );
                }
            }, coin, 0, 1 );
        }

        public void MissionSubmit( string missionId, int bonus = 0, int cost = 0, int multiple = 1, bool showDouble = false ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            m_HttpHandler.MissionSubmit( DataClassHandler<CreditLocalData>.data.userId, missionId, data => {
                if( IsResponseCodeOk( data.code, data.msg, missionId ) && data.data != null ) {
                    DataClassHandler<CreditLocalData>.data.SetPtCount( data.data.current_coin );
                    // This overload reports success by event instead of callback. The event args
                    // carry the SubData and showDouble so listeners can decide whether to offer
                    // doubling.
                    TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditMissionVerified, new object[] { data.data, showDouble } );
                } else {
                    TSingleton<CreditTaskMgr>.S.HandleMissionFailed( data.code, missionId );
                }
            }, bonus, cost, multiple );
        }

        public void MissionSubmit( string missionId, Action<Mission_Submit.SubData> callback, int bonus = 0, int cost = 0, int multiple = 1 ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // Same request and failure path as the event overload, but the SubData goes to the
            // caller and no event is raised.
            m_HttpHandler.MissionSubmit( DataClassHandler<CreditLocalData>.data.userId, missionId, data => {
                if( IsResponseCodeOk( data.code, data.msg, missionId ) && data.data != null ) {
                    DataClassHandler<CreditLocalData>.data.SetPtCount( data.data.current_coin );
                    if( callback != null ) {
                        callback( data.data );
                    }
                } else {
                    TSingleton<CreditTaskMgr>.S.HandleMissionFailed( data.code, missionId );
                }
            }, bonus, cost, multiple );
        }

        public void MissionSubmitMultiple( string missionId, string recordId, int multiple = 2 ) {
            // Needs the record id from an earlier submit, and requests with an empty mission or
            // record id are dropped. multiple defaults to 2 and the reply goes to
            // HandleMissionRewardMultiple.
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) || string.IsNullOrEmpty( missionId ) || string.IsNullOrEmpty( recordId ) ) {
                return;
            }
            m_HttpHandler.MissionSubmitMultiple( DataClassHandler<CreditLocalData>.data.userId, missionId, recordId, HandleMissionRewardMultiple, multiple );
        }

        public void MissionSubmitMultiple( string missionId, string recordId, Action<Mission_Submit_Multi.SubData> callback, int multiple = 2 ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) || string.IsNullOrEmpty( missionId ) || string.IsNullOrEmpty( recordId ) ) {
                return;
            }
            // Unlike the other submit methods, a failure here reaches only HandleCommonError, not
            // CreditTaskMgr.
            m_HttpHandler.MissionSubmitMultiple( DataClassHandler<CreditLocalData>.data.userId, missionId, recordId, data => {
                if( IsResponseCodeOk( data.code, data.msg, missionId ) && data.data != null ) {
                    DataClassHandler<CreditLocalData>.data.SetPtCount( data.data.current_coin );
                    if( callback != null ) {
                        callback( data.data );
                    }
                }
            }, multiple );
        }

        public void QueryMissionCompletion( Action<Mission_Query.DataReceive> handler, string missionId = null, int days = 1, int size = 30, int index = 1 ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }

            // Pass-through query: the handler gets the raw reply with no code check and no local
            // updates.
            m_HttpHandler.QueryMissionRecord( DataClassHandler<CreditLocalData>.data.userId, handler, missionId, days, size, index );
        }

        public void GetDailyMissionFinishCount( string missionId, Action<Mission_Count.DataReceive> callback ) {
            // Guards on missionId instead of the user id and always asks for a window of 1. The
            // callback receives the raw reply.
            if( !string.IsNullOrEmpty( missionId ) ) {
                m_HttpHandler.QueryMissionFinishCount( DataClassHandler<CreditLocalData>.data.userId, missionId, 1, callback );
            }
        }

        void UpdateMissions( Get_Mission_Info.DataReceive data ) {
            if( IsResponseCodeOk( data.code, data.msg, "get_mission_info" ) && ( data.data != null ) ) {
                // The whole reply envelope, not just its data, is placed in the event args.
                TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditMissionInfoFetched, new object[] { data } );
            }
        }

        void HandleMissionRewardMultiple( Mission_Submit_Multi.DataReceive data ) {
            if( IsResponseCodeOk( data.code, data.msg, "mission_multi" ) && data.data != null ) {
                // Sets the coin count, broadcasts OnCreditMissionDoubled, then opens the bonus
                // panel with twice coin_delta. For example, a coin_delta of 50 shows 100.
                DataClassHandler<CreditLocalData>.data.SetPtCount( data.data.current_coin );
                TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditMissionDoubled, new object[] { data.data } );
                TMonoSingleton<UIMgr>.S.OpenTopPanel<UIID>( UIID.GetBonusPanel, null, RewardEnum.coin, data.data.coin_delta * 2 );
            }
        }

        void HandleGlobalMissionQuery( Mission_Query.DataReceive data ) {
            if( IsResponseCodeOk( data.code, data.msg, "global_mission" ) && data.data != null ) {
                // Hands the record list to the achievement data, which updates itself from the
                // server's global query.
                DataClassHandler<CreditLocalData>.data.achievementData.UpdateNetData( data.data.records );
            }
        }
        /* #endregion */

        /* #region  Withdraw*/

        public void WithdrawRequest( string missionId, string realName, string cardId, string phoneNum = "", string wChannel = "", string payRemark = "", string comment = "" ) {
            // Mission id and user id are both required; the name, card, phone and remark fields
            // are forwarded without checks.
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) || string.IsNullOrEmpty( missionId ) ) {
                return;
            }
            m_HttpHandler.WithdrawRequest( DataClassHandler<CreditLocalData>.data.userId, missionId, realName, cardId, data => {
                if( IsResponseCodeOk( data.code, data.msg, missionId ) && data.data != null ) {
                    // On success, the local coin and cash totals are set from the reply and the
                    // mission id is recorded before the progress event fires.
                    DataClassHandler<CreditLocalData>.data.SetPtCount( data.data.current_coin );
                    DataClassHandler<CreditLocalData>.data.SetCashCount( data.data.current_cash );
                    DataClassHandler<CreditLocalData>.data.withdrawData.AddRecord( missionId );
                    TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditWithdrawProgressed, new object[] { missionId } );
                    TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_WithdrawSuccess( missionId, data.data.coin_delta );
                } else {
                    // On failure, data.msg is sent with OnCreditWithdrawError exactly as received,
                    // without unescaping.
                    TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditWithdrawError, new object[] { data.msg } );
                }
            }, phoneNum, wChannel, payRemark, comment );
        }

        public void WithdrawRequest_WXPay( string missionId, string payRemark, string comment ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) || string.IsNullOrEmpty( missionId ) ) {
                return;
            }
            m_HttpHandler.WithdrawRequest_WXPay( DataClassHandler<CreditLocalData>.data.userId, missionId, data => {
                // Same success steps as WithdrawRequest. Analytics instead receive generic
                // WithdrawSucc and WithdrawFailed events, the latter carrying the numeric code as
                // text.
                if( IsResponseCodeOk( data.code, data.msg, missionId ) && data.data != null ) {
                    DataClassHandler<CreditLocalData>.data.SetPtCount( data.data.current_coin );
                    DataClassHandler<CreditLocalData>.data.SetCashCount( data.data.current_cash );
                    DataClassHandler<CreditLocalData>.data.withdrawData.AddRecord( missionId );
                    TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditWithdrawProgressed, new object[] { missionId } );
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent( "WithdrawSucc", missionId );
                } else {
                    TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditWithdrawError, new object[] { data.msg } );
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent( "WithdrawFailed", data.code.ToString() );
                }
            }, payRemark, comment );
        }

        public void GetWithdrawInfos() {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // RefreshWithdrawInfo stores the reply, including today's exchange rate, in
            // withdrawData.
            m_HttpHandler.GetWithdrawInfo( DataClassHandler<CreditLocalData>.data.userId, RefreshWithdrawInfo );
        }

        /* #endregion*/

        /* #region  兑换*/

        public bool RequestExchange( string giftId, string email, string contact = null, string comment = null ) {
            // The returned bool only says whether the request was sent. It is false when the user
            // id, gift id or email is empty, and true otherwise even if the server later rejects
            // it.
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) || string.IsNullOrEmpty( giftId ) || string.IsNullOrEmpty( email ) ) {
                return false;
            }
            m_HttpHandler.RequestExchange( DataClassHandler<CreditLocalData>.data.userId, giftId, email, data => {
                if( IsResponseCodeOk( data.code, data.msg, "" ) && data.data != null ) {
                    DataClassHandler<CreditLocalData>.data.SetPtCount( data.data.current_coin );
                    // The progress event is raised with no arguments, unlike the withdraw paths
                    // that pass the mission id.
                    TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditWithdrawProgressed );
                }
            }, contact, comment );
            return true;
        }

        void HandleWithdraw( Withdraw_Request.DataReceive data ) {
            // On success, sets the coin count from the reply and raises OnCreditWithdrawProgressed
            // without arguments.
            if( IsResponseCodeOk( data.code, data.msg, "" ) && data.data != null ) {
                DataClassHandler<CreditLocalData>.data.SetPtCount( data.data.current_coin );
                TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditWithdrawProgressed );
            }
        }

        void RefreshWithdrawInfo( Get_Withdraw_Info.DataReceive data ) {
            if( IsResponseCodeOk( data.code, data.msg, "get_withdraw_info" ) && data.data != null ) {
                // The exchange rate is passed separately alongside the full payload.
                DataClassHandler<CreditLocalData>.data.withdrawData.UpdateNetData( data.data.today_exchange_rate, data.data );
            }
        }

        /* #endregion  */

        /* #region  邀请*/
        public void BindInviteCode( string code  ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // The code is sent unchecked; the reply is handled by HandleBindInviteCode.
            m_HttpHandler.BindInviteCode( DataClassHandler<CreditLocalData>.data.userId, code, HandleBindInviteCode );
        }

        public void GetInviteRecord() {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // Passes true as the second argument. HandleGetInviteRecord fans the reply out to the
            // event and two data stores.
            m_HttpHandler.GetInviteRecord( DataClassHandler<CreditLocalData>.data.userId, true, HandleGetInviteRecord );
        }

        void HandleBindInviteCode( Bind_Invitation.DataReceive data ) {
            if( IsResponseCodeOk( data.code, data.msg, "bind_invite_code" ) && data.data != null ) {
                // Uses the nested user's coin total when present and falls back to current_coin
                // only when the reply has no user object.
                DataClassHandler<CreditLocalData>.data.SetPtCount( data.data.user == null ? data.data.current_coin : data.data.user.coin );
                TSingleton<FloatMessage>.S.ShowMsg( string.Format( "您已被成功邀请" ) );
                TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditInviteAward );
            } else {
                // Any failure shows the server message in the common popup, on top of whatever
                // HandleCommonError already showed for that code.
                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>( CreditUI.CreditCommonPopPanel,
                    null, string.Format( "{0}", Uri.UnescapeDataString( data.msg ) ) );
            }
        }

        void HandleGetInviteRecord( Get_Invitation_Record.DataReceive data ) {
            if( IsResponseCodeOk( data.code, data.msg, "get_invite_code" ) && data.data != null ) {
                // One reply feeds three consumers: the OnCreditInviteInfoFetched event, the
                // jackpot data and the invite-activity data.
                TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditInviteInfoFetched, new object[] { data } );
                DataClassHandler<CreditJackpotData>.data.UpdateInviteData( data );
                DataClassHandler<CreditLocalData>.data.inviteActivityData.UpdateRecord( data );
            }
        }

        /* #endregion  */

        /* #region 存取数据 */

        public void StoreUserData( string key, string value, Action<Store_Data.DataReceive> handler ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }

            // Server-side key-value write. The caller's handler receives the raw reply without the
            // code check.
            m_HttpHandler.StoreUserData( DataClassHandler<CreditLocalData>.data.userId, key, value, handler );

        }

        public void RetrieveUserData( string key, Action<Retrieve_Data.DataReceive> handler ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }

            // Reads the value stored under key for this user. As with StoreUserData, the handler
            // sees the raw reply.
            m_HttpHandler.RetrieveUserData( DataClassHandler<CreditLocalData>.data.userId, key, handler );

        }
        /* #endregion  */

        void OnCreditServerError( int key, params object[] args ) {
            if( args != null && args.Length > 0 ) {
                // Only args[0] is read, and it must be a boxed int or the cast throws an
                // InvalidCastException.
                int errCode = ( int )args[ 0 ];
                switch( errCode ) {
                    // -1 and the HTTP 502 and 503 statuses get their own messages. Every other
                    // code shows the generic retry message.
                    case -1:
                        TSingleton<FloatMessage>.S.ShowMsg( "服务器拒绝访问，请联系客服" );
                        break;
                    case 502:
                    case 503:
                        TSingleton<FloatMessage>.S.ShowMsg( "服务器异常，请联系客服" );
                        break;
                    default:
                        TSingleton<FloatMessage>.S.ShowMsg( "服务器响应失败，请检查网络后重试" );
                        break;

                }
            }
        }

        /* #region  Tong */
        public void GetTongInfo( Action<Get_Tong_Info.SubData> onSucc, Action onFail = null ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            m_HttpHandler.GetTongInfo( DataClassHandler<CreditLocalData>.data.userId, ( data ) => {
                // No label is passed, so the common handler logs an empty mission id for this and
                // the other Tong requests.
                if( IsResponseCodeOk( data.code, data.msg ) ) {
                    // On success, the same SubData goes both to OnCreditTongInfoFetched listeners
                    // and to onSucc.
                    TSingleton<EventSystem>.S.Send<CreditEventID>( CreditEventID.OnCreditTongInfoFetched, new object[] { data.data } );
                    onSucc?.Invoke( data.data );
                } else {
                    onFail?.Invoke();
                }
            } );
        }

        public void GetTongStudents( int level, Action<Get_Tong_Students.SubData> onSucc, Action onFail = null, int pageSize = 50, int pageIndex = 0 ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // Paged request: pageSize defaults to 50 and pageIndex to 0, and both are forwarded
            // unchanged.
            m_HttpHandler.GetTongStudents( DataClassHandler<CreditLocalData>.data.userId,
                level,
                ( data ) => {
                    if( IsResponseCodeOk( data.code, data.msg ) ) {
                        onSucc?.Invoke( data.data );
                    } else {
                        onFail?.Invoke();
                    }
                },
                pageSize,
                pageIndex );
        }

        public void GetTongStudentDetail( string stuId, Action<Get_Tong_Student_Detail.SubData> onSucc, Action onFail = null ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // Fetches one student's detail by stuId. Exactly one of onSucc or onFail runs per
            // reply.
            m_HttpHandler.GetTongStudentDetail( DataClassHandler<CreditLocalData>.data.userId,
                stuId,
                ( data ) => {
                    if( IsResponseCodeOk( data.code, data.msg ) ) {
                        onSucc?.Invoke( data.data );
                    } else {
                        onFail?.Invoke();
                    }
                } );
        }

        public void GenTongStar( Action<int> onStarGen, Action onFail = null ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            m_HttpHandler.GenTongStar( DataClassHandler<CreditLocalData>.data.userId,
                ( data ) => {
                    if( IsResponseCodeOk( data.code, data.msg ) ) {
                        // onStarGen receives only the star count from the reply.
                        onStarGen?.Invoke( data.data.star );
                    } else {
                        onFail?.Invoke();
                    }
                } );
        }

        public void GetTongStar( Action<int, int> onStarGet, Action onFail = null, string stuId = null ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            m_HttpHandler.GetTongStar( DataClassHandler<CreditLocalData>.data.userId,
                ( data ) => {
                    if( IsResponseCodeOk( data.code, data.msg ) ) {
                        // Passes both the star total and star_delta. stuId is optional and is
                        // forwarded as given, including null.
                        onStarGet?.Invoke( data.data.star, data.data.star_delta );
                    } else {
                        onFail?.Invoke();
                    }
                },
                stuId );
        }

        public void GetTongInviteAward( int inviteCount, Action<Get_Tong_Invite_Award.SubData> onSucc, Action<string> onFail = null ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            m_HttpHandler.GetTongInviteAward( DataClassHandler<CreditLocalData>.data.userId,
                inviteCount,
                ( data ) => {
                    if( IsResponseCodeOk( data.code, data.msg ) ) {
                        onSucc?.Invoke( data.data );
                    } else {
                        // The failure message reaches onFail still percent-encoded, as the server
                        // sent it.
                        onFail?.Invoke( data.msg );
                    }
                } );

        }

        public void GetTongStarRecord( int year, int month, Action<Dictionary<string, Dictionary<string, int>>> onSucc, Action onFail = null ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // Year and month select the record period. The nested dictionary from the reply is
            // handed over as-is.
            m_HttpHandler.GetTongStarRecord( DataClassHandler<CreditLocalData>.data.userId,
                year,
                month,
                ( data ) => {
                    if( IsResponseCodeOk( data.code, data.msg ) ) {
                        onSucc?.Invoke( data.data );
                    } else {
                        onFail?.Invoke();
                    }
                } );
        }

        public void GetTongSettings( Action<Get_Tong_Settings.SubData> onSucc, Action onFail = null ) {
            // Has no user-id check, so settings can be fetched before login.
            m_HttpHandler.GetTongSettings( ( data ) => {
                if( IsResponseCodeOk( data.code, data.msg ) ) {
                    onSucc?.Invoke( data.data );
                } else {
                    onFail?.Invoke();
                }
            } );
        }

        public void BindTongInviter( string inviterId, Action onSucc, Action<string> onFail = null ) {
            // Dropped without any callback when either id is empty. Failures write an error log
            // line and pass the server msg to onFail.
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) || string.IsNullOrEmpty( inviterId ) ) {
                return;
            }
            m_HttpHandler.BindTongInviter( DataClassHandler<CreditLocalData>.data.userId, inviterId, data => {
                if( IsResponseCodeOk( data.code, data.msg ) ) {
                    onSucc?.Invoke();
                } else {
                    Log.e( "master bind failed" );
                    onFail?.Invoke( data.msg );
                }
            } );
        }

        public void TongStarTransform( Action<Tong_Star_Transform.SubData> onSucc, Action<string> onFail = null ) {
            if( string.IsNullOrEmpty( DataClassHandler<CreditLocalData>.data.userId ) ) {
                return;
            }
            // Success hands over the SubData without touching local coin or cash data. Failure
            // passes the server msg to onFail.
            m_HttpHandler.TongStarTransform( DataClassHandler<CreditLocalData>.data.userId,
                ( data ) => {
                    if( IsResponseCodeOk( data.code, data.msg ) ) {
                        onSucc?.Invoke( data.data );
                    } else {
                        onFail?.Invoke( data.msg );
                    }
                } );
        }

        /* #endregion  */
    }
}
