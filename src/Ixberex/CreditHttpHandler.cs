/*
 * Wraps each credit backend call as one POST through the private Post method. The public methods
 * only name the remote method and pair parameter names with values. Post builds the JSON body,
 * sends it through RestClient with a fixed timeout and routes the outcome. A parsed reply reaches
 * the caller's callback; a failed, unparsable or null reply instead raises a credit event on the
 * shared EventSystem and runs the optional error action, which only HealthCheck supplies. The
 * class keeps no state besides the timeout constant, so calls need no particular order.
 */
using System;
using System.Collections.Generic;
using CreditHttpPortData;
using LitJson;
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// One method per credit backend request: POST serverUrl + "/credit/&lt;Method&gt;" with the
    /// parameters by name in a JSON body, the reply parsed into its CreditHttpPortData type and handed
    /// to the callback whatever its code. Without a usable reply the callback is skipped:
    /// OnCreditRequestTimeout with its mission id (else its method) on a timeout, else
    /// OnCreditServerError with the HTTP status (-1 when no reply came).
    /// </summary>
    public class CreditHttpHandler
    {
        /// <summary>
        /// Request timeout handed to RequestHelper.Timeout, in seconds; a request that runs past it
        /// takes the reject branch of Post as a timeout.
        /// </summary>
        private const int TIMEOUT = 15;

        public void QueryMissionRecord(string userId, Action<Mission_Query.DataReceive> cb, string missionId, int days, int size = 30, int index = 1)
        {
            // Size and index default to 30 and 1 and go into the body with days exactly as given.
            Post("QueryMissionRecord", cb, null, "user_id", userId, "mission_id", missionId, "days", days, "size", size, "index", index);
        }

        public void HealthCheck(Action<string> onSuccess, Action onFail)
        {
            // Unlike the other calls, this one turns the reply into a yes or no: onSuccess gets
            // the server timestamp as text only when code is 0 and data is present. onFail runs
            // otherwise, and also when Post drops the request, because it is passed as the error
            // action too.
            Post<Health_Check.DataReceive>("HealthCheck", data =>
            {
                if (data.code == 0 && data.data != null)
                {
                    onSuccess?.Invoke(data.data.timestamp.ToString());
                }
                else
                {
                    onFail?.Invoke();
                }
            }, onFail);
        }

        public void RegisterGuest(Action<UserDataReceive> cb, string inviterCode = null)
        {
            // Registers by device id alone; a null inviterCode is still put in the body under
            // inviter_code, since Post adds each pair as given.
            Post("RegisterGuest", cb, null, "device_id", DeviceID.Get(), "inviter_code", inviterCode);
        }

        public void RegisterGuest(string appId, string code, Action<UserDataReceive> cb, string inviterCode = null)
        {
            // This overload shares the name RegisterGuest but posts to RegisterWechat, adding the
            // app id and login code to the device id.
            Post("RegisterWechat", cb, null, "device_id", DeviceID.Get(), "app_id", appId, "code", code, "inviter_code", inviterCode);
        }

        public void BindSocial(string appId, string userId, string code, string platform, Action<UserDataReceive> cb)
        {
            Post("BindSocial", cb, null, "app_id", appId, "user_id", userId, "code", code, "platform", platform);
        }

        public void GetUserInfo(string userId, Action<UserDataReceive> cb)
        {
            Post("GetUserInfo", cb, null, "user_id", userId);
        }

        public void RequestUserRanking(int count, Action<User_Ranking.DataReceive> cb, int needSNS, string condition)
        {
            Post("RequestUserRanking", cb, null, "count", count, "need_sns", needSNS, "condition", condition);
        }

        public void RequestUserCancel(string userId, Action<CommonDataReceive> cb)
        {
            Post("RequestUserCancel", cb, null, "user_id", userId);
        }

        public void ReportCustomRankingParam(string userId, string rankingId, int value, Action<CommonDataReceive> cb)
        {
            Post("ReportCustomRankingParam", cb, null, "user_id", userId, "ranking_id", rankingId, "value", value);
        }

        public void GetCustomRankingList(string userId, string rankingId, bool history, Action<Ranking_Get.DataReceive> cb)
        {
            Post("GetCustomRankingList", cb, null, "user_id", userId, "ranking_id", rankingId, "history", history);
        }

        public void GetUserBasicInfo(string targetIds, Action<Get_User_Basic_Info.DataReceive> cb)
        {
            Post("GetUserBasicInfo", cb, null, "target_ids", targetIds);
        }

        public void GetMissionInfo(string userId, Action<Get_Mission_Info.DataReceive> cb)
        {
            Post("GetMissionInfo", cb, null, "user_id", userId);
        }

        public void CashMissionSubmit(string userId, string missionId, Action<Mission_Submit.DataReceive> cb, double bonus, double cost, float multiple)
        {
            // bonus and cost go as doubles and multiple is widened from float to double, so all
            // three reach the body as the same numeric type; MissionSubmit below sends them as
            // ints instead.
            Post("CashMissionSubmit", cb, null, "user_id", userId, "mission_id", missionId, "bonus", bonus, "cost", cost, "multiple", (double)multiple);
        }

        public void MissionSubmit(string userId, string missionId, Action<Mission_Submit.DataReceive> cb, int bonus, int cost, int multiple)
        {
            Post("MissionSubmit", cb, null, "user_id", userId, "mission_id", missionId, "bonus", bonus, "cost", cost, "multiple", multiple);
        }

        public void MissionSubmitMultiple(string userId, string missionId, string recordId, Action<Mission_Submit_Multi.DataReceive> cb, int multiple)
        {
            Post("MissionSubmitMultiple", cb, null, "user_id", userId, "mission_id", missionId, "record_id", recordId, "multiple", multiple);
        }

        public void QueryMissionFinishCount(string userId, string missionId, int days, Action<Mission_Count.DataReceive> cb)
        {
            Post("QueryMissionFinishCount", cb, null, "user_id", userId, "mission_id", missionId, "days", days);
        }

        public void WithdrawRequest(string userId, string missionId, string realName, string cardId, Action<Withdraw_Request.DataReceive> cb, string phoneNum, string wChannel, string payRemark, string comment)
        {
            Post("WithdrawRequest", cb, null, "user_id", userId, "mission_id", missionId, "real_name", realName, "card_id", cardId,
                "phone_num", phoneNum, "w_channel", wChannel, "pay_remark", payRemark, "comment", comment);
        }

        public void WithdrawRequest_WXPay(string userId, string missionId, Action<Withdraw_Request.DataReceive> cb, string payRemark, string comment)
        {
            Post("WithdrawRequest_WXPay", cb, null, "user_id", userId, "mission_id", missionId, "pay_remark", payRemark, "comment", comment);
        }

        public void GetWithdrawInfo(string userId, Action<Get_Withdraw_Info.DataReceive> cb)
        {
            Post("GetWithdrawInfo", cb, null, "user_id", userId);
        }

        public void RequestExchange(string userId, string giftId, string email, Action<Exchange.DataReceive> cb, string contact, string comment)
        {
            Post("RequestExchange", cb, null, "user_id", userId, "gift_id", giftId, "email", email, "contact", contact, "comment", comment);
        }

        public void BindInviteCode(string userId, string code, Action<Bind_Invitation.DataReceive> cb)
        {
            Post("BindInviteCode", cb, null, "user_id", userId, "code", code);
        }

        public void GetInviteRecord(string userId, bool detail, Action<Get_Invitation_Record.DataReceive> cb)
        {
            Post("GetInviteRecord", cb, null, "user_id", userId, "detail", detail);
        }

        public void StoreUserData(string userId, string key, string value, Action<Store_Data.DataReceive> cb)
        {
            Post("StoreUserData", cb, null, "user_id", userId, "key", key, "value", value);
        }

        public void RetrieveUserData(string userId, string key, Action<Retrieve_Data.DataReceive> cb)
        {
            Post("RetrieveUserData", cb, null, "user_id", userId, "key", key);
        }

        public void GetTongInfo(string userId, Action<Get_Tong_Info.DataReceive> cb)
        {
            Post("GetTongInfo", cb, null, "user_id", userId);
        }

        public void GetTongStudents(string userId, int level, Action<Get_Tong_Students.DataReceive> cb, int pageSize, int pageIndex)
        {
            Post("GetTongStudents", cb, null, "user_id", userId, "level", level, "page_size", pageSize, "page_index", pageIndex);
        }

        public void GetTongStudentDetail(string userId, string stuId, Action<Get_Tong_Student_Detail.DataReceive> cb)
        {
            Post("GetTongStudentDetail", cb, null, "user_id", userId, "stu_id", stuId);
        }

        public void GenTongStar(string userId, Action<Tong_Star.DataReceive> cb)
        {
            Post("GenTongStar", cb, null, "user_id", userId);
        }

        public void GetTongStar(string userId, Action<Tong_Star.DataReceive> cb, string stuId)
        {
            Post("GetTongStar", cb, null, "user_id", userId, "stu_id", stuId);
        }

        public void GetTongInviteAward(string userId, int inviteCount, Action<Get_Tong_Invite_Award.DataReceive> cb)
        {
            Post("GetTongInviteAward", cb, null, "user_id", userId, "invite_count", inviteCount);
        }

        public void GetTongStarRecord(string userId, int year, int month, Action<Get_Tong_Star_Record.DataReceive> cb)
        {
            Post("GetTongStarRecord", cb, null, "user_id", userId, "year", year, "month", month);
        }

        public void GetTongSettings(Action<Get_Tong_Settings.DataReceive> cb)
        {
            // No pairs are passed, so the body carries only app_version.
            Post("GetTongSettings", cb, null);
        }

        public void BindTongInviter(string userId, string inviterId, Action<CommonDataReceive> cb)
        {
            Post("BindTongInviter", cb, null, "user_id", userId, "inviter_id", inviterId);
        }

        public void TongStarTransform(string userId, Action<Tong_Star_Transform.DataReceive> cb)
        {
            Post("TongStarTransform", cb, null, "user_id", userId);
        }

        /// <summary>
        /// pairs: name, value, name, value... The client version goes with every request, so the
        /// server can turn away an old one. No retries: a submit must not count twice.
        /// </summary>
        private void Post<T>(string method, Action<T> callback, Action onError, params object[] pairs)
        {
            // A fresh body is built for each request; app_version is written first, so a pair
            // named app_version would replace it.
            var body = new Dictionary<string, object>();
            body["app_version"] = Application.version;
            // Reads name/value pairs two at a time; with an odd count the last name has no value
            // and is dropped, e.g. 5 items give two entries. Each name must be a string, or the
            // cast below throws before anything is sent.
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                body[(string)pairs[i]] = pairs[i + 1];
            }
            var helper = new RequestHelper
            {
                Uri = CreditHttpConfig.serverUrl + "/credit/" + method,
                Method = "POST",
                Timeout = TIMEOUT,
                ContentType = "application/json",
                Body = JsonMapper.ToJson(body)
            };
            // The first handler gets replies RestClient resolves, the second gets rejections;
            // Catch logs any exception thrown inside either handler, including one from a
            // callback, and nothing else sees it.
            RestClient.Request(helper).Then(response =>
            {
                T reply = default(T);
                // Only status 200 with no error text is parsed; anything else goes straight to the
                // failure branch.
                bool ok = response.StatusCode == 200 && string.IsNullOrEmpty(response.Error);
                if (ok)
                {
                    try
                    {
                        reply = JsonMapper.ToObject<T>(response.Text);
                    }
                    catch (Exception e)
                    {
                        Log.e(method + " bad reply: " + e.Message);
                        // A body that fails to parse as T counts as a failure, so the server error
                        // event then carries status 200, the status the reply arrived with.
                        ok = false;
                    }
                }
                // Also catches a body that parses to null; the callback is skipped in every
                // failure case, so callers must not wait on it.
                if (!ok || reply == null)
                {
                    Log.w(method + " >>> " + response.StatusCode + " " + response.Error);
                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditServerError, (int)response.StatusCode);
                    onError?.Invoke();
                    return;
                }
                // The callback gets the parsed reply whatever its code field says; checking code
                // is left to each caller, as HealthCheck does.
                callback?.Invoke(reply);
            }, reject =>
            {
                Log.w(method + " >>> " + reject.Message);
                RequestException error = reject as RequestException;
                // Timeouts are told apart through RequestException.IsTimeout; any other rejection,
                // or one that is not a RequestException, reports -1 because no status is known.
                if (error != null && error.IsTimeout)
                {
                    // The event carries the mission id so a pending submit can be matched, e.g.
                    // MissionSubmit for mission "m1" sends "m1"; a request without mission_id, or
                    // with a null one, sends its method name such as "GetUserInfo".
                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditRequestTimeout, (body.ContainsKey("mission_id") ? body["mission_id"] : null) ?? method);
                }
                else
                {
                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditServerError, -1);
                }
                // The error action runs after the event on both failure paths.
                onError?.Invoke();
            }).Catch(e => Log.e(method + " : " + e));
        }
    }
}
