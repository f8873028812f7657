// Stand-in for the game's credit backend: users, coins (in cents) and cash, missions and their
// records, withdrawals, exchanges, invitations, stored values, rankings and the master /
// apprentice ("tong") state, all in memory. POST /credit/<Method> with the parameters by name in
// a JSON body; replies {"code":0,"msg":"<URL-escaped>","data":...}, or a non-zero code for a rule
// the request breaks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public class CreditBackend
    {
        // The game's CreditResponseDataCode values.
        const int DEVICE_CANCELED = -101, OLD_APP_VERSION = -102, USER_NOT_EXISTS = -103, PARAMS_INVALID = -104;
        const int MISSION_NOT_EXISTS = -201, MISSION_DAILY_COUNT = -202, MISSION_GLOBAL_COUNT = -203, MISSION_BONUS_MAX = -204, RECORD_NOT_EXISTS = -205;
        const int COIN_NOT_ENOUGH = -301, WITHDRAW_LIMIT = -302, WITHDRAW_NO_WECHAT = -303;
        const int RANKING_NOT_EXISTS = -401, RANKING_REPORT_EXIST = -402;
        const int INVITEE_NO_WECHAT = -501, INVITE_CODE_INVALID = -502, INVITE_ALREADY_BOUND = -503;

        class Fail : Exception
        {
            public readonly int code;
            public Fail(int code, string msg) : base(msg) { this.code = code; }
        }

        class User
        {
            public string id, deviceId, nickname, wechat = "", inviteCode, inviterId, tongInviterId, starDay;
            public int coin, star;
            public double cash;
            public bool canceled;
            public List<Record> records = new List<Record>();
            public List<JsonObject> withdraws = new List<JsonObject>();
            public Dictionary<string, string> store = new Dictionary<string, string>();
            public List<string> invitees = new List<string>(), students = new List<string>();
            public HashSet<int> inviteAwards = new HashSet<int>();
            // day -> student id -> stars that student brought
            public Dictionary<string, Dictionary<string, int>> starRecord = new Dictionary<string, Dictionary<string, int>>();
        }

        class Record
        {
            public string id, missionId;
            public int bonus;
            public long time;
            public bool multiplied;
        }

        private readonly JsonObject m_Conf;
        private readonly Dictionary<string, User> m_Users = new Dictionary<string, User>();
        private readonly HashSet<string> m_CanceledDevices = new HashSet<string>();
        private readonly HashSet<string> m_UsedCodes = new HashSet<string>();
        // ranking id -> day -> user id -> value
        private readonly Dictionary<string, Dictionary<string, Dictionary<string, int>>> m_Rankings = new Dictionary<string, Dictionary<string, Dictionary<string, int>>>();
        private readonly Dictionary<string, Func<JsonObject, JsonNode>> m_Methods;
        private int m_Serial;

        public CreditBackend(JsonObject conf)
        {
            m_Conf = conf;
            m_Methods = new Dictionary<string, Func<JsonObject, JsonNode>>
            {
                ["HealthCheck"] = a => new JsonObject { ["timestamp"] = Now() },
                ["RegisterGuest"] = RegisterGuest,
                ["RegisterWechat"] = RegisterWechat,
                ["BindSocial"] = BindSocial,
                ["GetUserInfo"] = a => UserJson(GetUser(a)),
                ["RequestUserRanking"] = UserRanking,
                ["RequestUserCancel"] = a => { User u = GetUser(a); u.canceled = true; m_CanceledDevices.Add(u.deviceId); return null; },
                ["ReportCustomRankingParam"] = ReportRanking,
                ["GetCustomRankingList"] = GetRanking,
                ["GetUserBasicInfo"] = a => new JsonObject { ["items"] = Arr(S(a, "target_ids").Split(',').Where(m_Users.ContainsKey).Select(id => (JsonNode)new JsonObject { ["id"] = id, ["nickname"] = m_Users[id].nickname, ["head_img_url"] = "" })) },
                ["GetMissionInfo"] = a => { GetUser(a); return Arr(Conf("missions").Select(m => m.DeepClone()).Where(m => !S(m, "id").EndsWith("*"))); },
                ["MissionSubmit"] = a => Submit(a, false),
                ["CashMissionSubmit"] = a => Submit(a, true),
                ["MissionSubmitMultiple"] = SubmitMultiple,
                ["QueryMissionRecord"] = QueryRecords,
                ["QueryMissionFinishCount"] = a => new JsonObject { ["count"] = Records(GetUser(a), S(a, "mission_id"), I(a, "days")).Count() },
                ["GetWithdrawInfo"] = WithdrawInfo,
                ["WithdrawRequest"] = a => Withdraw(a, false),
                ["WithdrawRequest_WXPay"] = a => Withdraw(a, true),
                ["RequestExchange"] = Exchange,
                ["BindInviteCode"] = BindInviteCode,
                ["GetInviteRecord"] = InviteRecord,
                ["StoreUserData"] = a => { User u = GetUser(a); Need(S(a, "key")); u.store[S(a, "key")] = S(a, "value"); return KeyValue(u, S(a, "key")); },
                ["RetrieveUserData"] = a => KeyValue(GetUser(a), S(a, "key")),
                ["GetTongInfo"] = TongInfo,
                ["GetTongStudents"] = TongStudents,
                ["GetTongStudentDetail"] = a => { User u = GetUser(a); string s = S(a, "stu_id"); if (!Students(u, 1).Concat(Students(u, 2)).Contains(s)) throw new Fail(USER_NOT_EXISTS, "不是你的徒弟"); return Student(u, m_Users[s]); },
                ["GenTongStar"] = GenTongStar,
                ["GetTongStar"] = GetTongStar,
                ["GetTongInviteAward"] = TongInviteAward,
                ["GetTongStarRecord"] = TongStarRecord,
                ["GetTongSettings"] = a => new JsonObject { ["star_coin_rate"] = I(m_Conf, "star_coin_rate"), ["invite_award_counts"] = m_Conf["invite_award_counts"].DeepClone() },
                ["BindTongInviter"] = BindTongInviter,
                ["TongStarTransform"] = TongStarTransform,
            };
        }

        /// <summary>
        /// The reply for one request, or null for a method the backend does not have.
        /// </summary>
        public string Handle(string method, JsonObject args)
        {
            if (!m_Methods.TryGetValue(method, out var run))
            {
                return null;
            }
            int code = 0;
            string msg = "ok";
            JsonNode data = null;
            try
            {
                string version = S(args, "app_version");
                if (!string.IsNullOrEmpty(version) && Version.TryParse(version, out var v) && v < Version.Parse(S(m_Conf, "min_app_version")))
                {
                    throw new Fail(OLD_APP_VERSION, "当前版本过旧，请更新到最新版本");
                }
                data = run(args);
            }
            catch (Fail f)
            {
                code = f.code;
                msg = f.Message;
            }
            return new JsonObject { ["code"] = code, ["msg"] = Uri.EscapeDataString(msg), ["data"] = data }.ToJsonString(GameServer.Json);
        }

        /* users */

        private JsonNode RegisterGuest(JsonObject a)
        {
            string device = S(a, "device_id");
            Need(device);
            CheckDevice(device);
            User u = m_Users.Values.FirstOrDefault(p => p.deviceId == device && !p.canceled && p.wechat == "");
            if (u != null)
            {
                return UserJson(u);
            }
            u = NewUser(device, "游客");
            BindInviter(u, S(a, "inviter_code"));
            return UserJson(u);
        }

        // A WeChat authorization code is good for one sign-in; the account is the code's WeChat user.
        private JsonNode RegisterWechat(JsonObject a)
        {
            string device = S(a, "device_id");
            Need(device);
            CheckDevice(device);
            string wechat = UseCode(a);
            User u = m_Users.Values.FirstOrDefault(p => p.wechat == wechat && !p.canceled);
            if (u != null)
            {
                return UserJson(u);
            }
            u = NewUser(device, "微信用户");
            u.wechat = wechat;
            BindInviter(u, S(a, "inviter_code"));
            return UserJson(u);
        }

        private JsonNode BindSocial(JsonObject a)
        {
            User u = GetUser(a);
            if (S(a, "platform") != "wechat")
            {
                throw new Fail(PARAMS_INVALID, "不支持的平台");
            }
            string wechat = UseCode(a);
            if (m_Users.Values.Any(p => p != u && p.wechat == wechat && !p.canceled))
            {
                throw new Fail(PARAMS_INVALID, "该微信已绑定其他账号");
            }
            u.wechat = wechat;
            u.nickname = "微信用户" + u.id.Substring(1);
            return UserJson(u);
        }

        private string UseCode(JsonObject a)
        {
            string code = S(a, "code");
            if (string.IsNullOrEmpty(code) || !m_UsedCodes.Add(code))
            {
                throw new Fail(PARAMS_INVALID, "微信授权已失效");
            }
            return "wx_" + code;
        }

        private void CheckDevice(string device)
        {
            if (m_CanceledDevices.Contains(device))
            {
                throw new Fail(DEVICE_CANCELED, "该设备的账号已注销");
            }
        }

        private User NewUser(string device, string name)
        {
            int n = ++m_Serial;
            var u = new User { id = "u" + (10000 + n), deviceId = device, inviteCode = "C" + (100000 + n * 7919 % 900000), coin = I(m_Conf, "new_user_coin") };
            u.nickname = name + u.id.Substring(1);
            m_Users[u.id] = u;
            return u;
        }

        // An unknown inviter code at registration is ignored.
        private void BindInviter(User u, string code)
        {
            User inviter = m_Users.Values.FirstOrDefault(p => !string.IsNullOrEmpty(code) && p.inviteCode == code && p != u);
            if (inviter != null)
            {
                u.inviterId = inviter.id;
                inviter.invitees.Add(u.id);
            }
        }

        private User GetUser(JsonObject a, string key = "user_id")
        {
            string id = S(a, key);
            if (string.IsNullOrEmpty(id) || !m_Users.TryGetValue(id, out User u))
            {
                throw new Fail(USER_NOT_EXISTS, "用户不存在");
            }
            if (u.canceled)
            {
                throw new Fail(DEVICE_CANCELED, "该账号已注销");
            }
            return u;
        }

        private static JsonObject UserJson(User u)
        {
            return new JsonObject
            {
                ["id"] = u.id, ["nickname"] = u.nickname, ["head_img_url"] = "", ["wechat_id"] = u.wechat,
                ["invite_code"] = u.inviteCode, ["coin"] = u.coin, ["cash"] = u.cash
            };
        }

        private JsonNode UserRanking(JsonObject a)
        {
            string condition = S(a, "condition");
            if (condition != "coin" && condition != "cash")
            {
                throw new Fail(PARAMS_INVALID, "不支持的排行条件");
            }
            var users = m_Users.Values.Where(u => !u.canceled && (I(a, "need_sns") == 0 || u.wechat != ""));
            users = condition == "coin" ? users.OrderByDescending(u => u.coin) : users.OrderByDescending(u => u.cash);
            return Arr(users.Take(I(a, "count")).Select(u => (JsonNode)UserJson(u)));
        }

        /* rankings: one report per user and day */

        private Dictionary<string, Dictionary<string, int>> Ranking(JsonObject a)
        {
            string id = S(a, "ranking_id");
            if (!Conf("rankings").Any(r => (string)r == id))
            {
                throw new Fail(RANKING_NOT_EXISTS, "排行榜不存在");
            }
            if (!m_Rankings.ContainsKey(id))
            {
                m_Rankings[id] = new Dictionary<string, Dictionary<string, int>>();
            }
            return m_Rankings[id];
        }

        private JsonNode ReportRanking(JsonObject a)
        {
            User u = GetUser(a);
            var days = Ranking(a);
            string day = Day(Now());
            if (!days.ContainsKey(day))
            {
                days[day] = new Dictionary<string, int>();
            }
            if (days[day].ContainsKey(u.id))
            {
                throw new Fail(RANKING_REPORT_EXIST, "今天已经上报过了");
            }
            days[day][u.id] = I(a, "value");
            return null;
        }

        private JsonNode GetRanking(JsonObject a)
        {
            GetUser(a);
            var days = Ranking(a);
            string day = Day(Now() - (B(a, "history") ? 86400 : 0));
            var values = days.ContainsKey(day) ? days[day] : new Dictionary<string, int>();
            return new JsonObject
            {
                ["ranking_id"] = S(a, "ranking_id"),
                ["items"] = Arr(values.OrderByDescending(p => p.Value).Select(p => (JsonNode)new JsonObject { ["user_id"] = p.Key, ["value"] = p.Value }))
            };
        }

        /* missions */

        // A mission is listed by id, or by a prefix written "sign_*"; others follow "default_mission".
        private JsonObject Mission(string id)
        {
            JsonNode m = Conf("missions").FirstOrDefault(p => S(p, "id") == id)
                ?? Conf("missions").FirstOrDefault(p => S(p, "id").EndsWith("*") && id.StartsWith(S(p, "id").TrimEnd('*')));
            return (m ?? m_Conf["default_mission"]).AsObject();
        }

        private IEnumerable<Record> Records(User u, string missionId, int days)
        {
            return u.records.Where(r => (string.IsNullOrEmpty(missionId) || r.missionId == missionId)
                && (days <= 0 || string.CompareOrdinal(Day(r.time), Day(Now() - (days - 1) * 86400L)) >= 0));
        }

        private JsonNode Submit(JsonObject a, bool cash)
        {
            User u = GetUser(a);
            string id = S(a, "mission_id");
            Need(id);
            JsonObject m = Mission(id);
            if (S(m, "limit_type") == "global" && Records(u, id, 0).Any())
            {
                throw new Fail(MISSION_GLOBAL_COUNT, "该任务奖励已领取");
            }
            if (S(m, "limit_type") == "daily" && Records(u, id, 1).Count() >= I(m, "limit"))
            {
                throw new Fail(MISSION_DAILY_COUNT, "今日该任务次数已用完");
            }
            double bonus = D(a, "bonus") > 0 ? D(a, "bonus") : D(m, cash ? "cash_bonus" : "bonus");
            double total = bonus * Math.Max(1, D(a, "multiple"));
            double cost = D(a, "cost");
            if (total > D(m, cash ? "max_cash" : "max_bonus"))
            {
                throw new Fail(MISSION_BONUS_MAX, "超出奖励上限");
            }
            if (cost > (cash ? u.cash : u.coin))
            {
                throw new Fail(COIN_NOT_ENOUGH, "余额不足");
            }
            var r = new Record { id = "r" + (++m_Serial), missionId = id, bonus = cash ? 0 : (int)total, time = Now() };
            u.records.Add(r);
            if (cash)
            {
                u.cash = Math.Round(u.cash + total - cost, 2);
            }
            else
            {
                u.coin += (int)total - (int)cost;
            }
            return new JsonObject
            {
                ["current_coin"] = u.coin,
                ["coin_delta"] = cash ? 0 : (int)total - (int)cost,
                ["cash_delta"] = cash ? Math.Round(total - cost, 2) : 0,
                ["current_cash"] = u.cash,
                ["record"] = RecordJson(r)
            };
        }

        private JsonNode SubmitMultiple(JsonObject a)
        {
            User u = GetUser(a);
            Record r = u.records.FirstOrDefault(p => p.id == S(a, "record_id") && p.missionId == S(a, "mission_id"));
            if (r == null)
            {
                throw new Fail(RECORD_NOT_EXISTS, "奖励记录不存在");
            }
            if (r.multiplied)
            {
                throw new Fail(PARAMS_INVALID, "该奖励已翻倍");
            }
            int delta = r.bonus * (Math.Max(1, I(a, "multiple")) - 1);
            r.multiplied = true;
            r.bonus += delta;
            u.coin += delta;
            return new JsonObject { ["current_coin"] = u.coin, ["coin_delta"] = delta };
        }

        // Newest first; index counts pages from 1.
        private JsonNode QueryRecords(JsonObject a)
        {
            var records = Records(GetUser(a), S(a, "mission_id"), I(a, "days")).Reverse().ToList();
            int size = Math.Max(1, I(a, "size"));
            int index = Math.Max(1, I(a, "index"));
            return new JsonObject
            {
                ["total"] = records.Count,
                ["records"] = Arr(records.Skip((index - 1) * size).Take(size).Select(r => (JsonNode)RecordJson(r)))
            };
        }

        private static JsonObject RecordJson(Record r)
        {
            return new JsonObject { ["id"] = r.id, ["mission_id"] = r.missionId, ["bonus"] = r.bonus };
        }

        /* withdraw and exchange */

        private JsonNode WithdrawInfo(JsonObject a)
        {
            User u = GetUser(a);
            return new JsonObject
            {
                ["today_exchange_rate"] = I(m_Conf, "exchange_rate"),
                ["withdraw_channel"] = S(m_Conf, "withdraw_channel"),
                ["withdraw_offer_phone"] = B(m_Conf, "withdraw_offer_phone"),
                ["missions"] = Arr(Conf("withdraw_missions").Select(m => m.DeepClone())),
                ["records"] = Arr(u.withdraws.Select(w => w.DeepClone()))
            };
        }

        // Coins needed: "need_coin" of the mission, else its amount at the exchange rate, truncated as the game counts it.
        private JsonNode Withdraw(JsonObject a, bool wxPay)
        {
            User u = GetUser(a);
            string id = S(a, "mission_id");
            JsonNode m = Conf("withdraw_missions").FirstOrDefault(p => S(p, "id") == id);
            if (m == null)
            {
                throw new Fail(MISSION_NOT_EXISTS, "提现档位不存在");
            }
            if ((wxPay || S(a, "w_channel") == "wechat") && u.wechat == "")
            {
                throw new Fail(WITHDRAW_NO_WECHAT, "请先绑定微信");
            }
            if (!wxPay && S(a, "w_channel") != "wechat" && (string.IsNullOrEmpty(S(a, "real_name")) || string.IsNullOrEmpty(S(a, "card_id"))))
            {
                throw new Fail(PARAMS_INVALID, "请填写姓名和账号");
            }
            int limit = I(m, "limit");
            if (limit > 0 && u.withdraws.Count(w => S(w, "mission_id") == id) >= limit)
            {
                throw new Fail(WITHDRAW_LIMIT, "该档位提现次数已用完");
            }
            int need = m["need_coin"] != null ? I(m, "need_coin") : (int)(D(m, "amount") * I(m_Conf, "exchange_rate"));
            if (need > u.coin)
            {
                throw new Fail(COIN_NOT_ENOUGH, "金币不足");
            }
            u.coin -= need;
            u.withdraws.Add(new JsonObject { ["mission_id"] = id, ["status"] = 100, ["amount"] = D(m, "amount") });
            return new JsonObject { ["current_coin"] = u.coin, ["current_cash"] = u.cash, ["coin_delta"] = -need };
        }

        private JsonNode Exchange(JsonObject a)
        {
            User u = GetUser(a);
            JsonNode gift = Conf("gifts").FirstOrDefault(p => S(p, "id") == S(a, "gift_id"));
            if (gift == null || string.IsNullOrEmpty(S(a, "email")))
            {
                throw new Fail(PARAMS_INVALID, "礼品不存在");
            }
            if (I(gift, "cost") > u.coin)
            {
                throw new Fail(COIN_NOT_ENOUGH, "金币不足");
            }
            u.coin -= I(gift, "cost");
            return new JsonObject { ["current_coin"] = u.coin };
        }

        /* invitations */

        private JsonNode BindInviteCode(JsonObject a)
        {
            User u = GetUser(a);
            User inviter = m_Users.Values.FirstOrDefault(p => p.inviteCode == S(a, "code") && p != u && !p.canceled);
            if (inviter == null)
            {
                throw new Fail(INVITE_CODE_INVALID, "邀请码无效");
            }
            if (u.inviterId != null)
            {
                throw new Fail(INVITE_ALREADY_BOUND, "你已经填过邀请码了");
            }
            if (u.wechat == "")
            {
                throw new Fail(INVITEE_NO_WECHAT, "请先绑定微信再填写邀请码");
            }
            u.inviterId = inviter.id;
            inviter.invitees.Add(u.id);
            u.coin += I(m_Conf, "invite_bonus");
            return new JsonObject { ["current_coin"] = u.coin, ["user"] = UserJson(u) };
        }

        // An invitee counts as valid once bound to WeChat.
        private JsonNode InviteRecord(JsonObject a)
        {
            User u = GetUser(a);
            var invitees = u.invitees.Select(id => m_Users[id]).ToList();
            return new JsonObject { ["valid"] = invitees.Count(p => p.wechat != ""), ["total"] = invitees.Count };
        }

        private static JsonNode KeyValue(User u, string key)
        {
            return new JsonObject { ["key"] = key, ["value"] = key != null && u.store.ContainsKey(key) ? u.store[key] : null };
        }

        /* tong: masters and apprentices; an apprentice is verified once bound to WeChat */

        private IEnumerable<string> Students(User u, int level)
        {
            return level == 1 ? u.students : u.students.SelectMany(s => m_Users[s].students);
        }

        private JsonNode TongInfo(JsonObject a)
        {
            User u = GetUser(a);
            return new JsonObject
            {
                ["tong"] = new JsonObject
                {
                    ["inviter_id"] = u.tongInviterId, ["student_count"] = u.students.Count,
                    ["verified_student_count"] = u.students.Count(s => m_Users[s].wechat != ""), ["star"] = u.star
                }
            };
        }

        private JsonObject Student(User master, User s)
        {
            return new JsonObject
            {
                ["id"] = s.id, ["nickname"] = s.nickname, ["level"] = master.students.Contains(s.id) ? 1 : 2,
                ["verified"] = s.wechat != "", ["star"] = master.starRecord.Values.Sum(d => d.TryGetValue(s.id, out int n) ? n : 0)
            };
        }

        private JsonNode TongStudents(JsonObject a)
        {
            User u = GetUser(a);
            int level = I(a, "level");
            if (level != 1 && level != 2)
            {
                throw new Fail(PARAMS_INVALID, "层级无效");
            }
            var all = Students(u, level).ToList();
            int size = Math.Max(1, I(a, "page_size"));
            return new JsonObject
            {
                ["total"] = all.Count,
                ["students"] = Arr(all.Skip(Math.Max(0, I(a, "page_index")) * size).Take(size).Select(s => (JsonNode)Student(u, m_Users[s])))
            };
        }

        // Once a day every verified apprentice brings the master "star_per_student" stars.
        private JsonNode GenTongStar(JsonObject a)
        {
            User u = GetUser(a);
            string day = Day(Now());
            if (u.starDay != day)
            {
                u.starDay = day;
                foreach (string s in u.students.Where(s => m_Users[s].wechat != ""))
                {
                    if (!u.starRecord.ContainsKey(day))
                    {
                        u.starRecord[day] = new Dictionary<string, int>();
                    }
                    u.starRecord[day][s] = I(m_Conf, "star_per_student");
                    u.star += I(m_Conf, "star_per_student");
                }
            }
            return new JsonObject { ["star"] = u.star };
        }

        // Without stu_id: the master's stars and today's gain; with it: what that apprentice brought.
        private JsonNode GetTongStar(JsonObject a)
        {
            User u = GetUser(a);
            string stu = S(a, "stu_id");
            u.starRecord.TryGetValue(Day(Now()), out var today);
            today = today ?? new Dictionary<string, int>();
            if (string.IsNullOrEmpty(stu))
            {
                return new JsonObject { ["star"] = u.star, ["star_delta"] = today.Values.Sum() };
            }
            if (!m_Users.ContainsKey(stu))
            {
                throw new Fail(USER_NOT_EXISTS, "用户不存在");
            }
            return new JsonObject { ["star"] = Student(u, m_Users[stu])["star"].GetValue<int>(), ["star_delta"] = today.TryGetValue(stu, out int n) ? n : 0 };
        }

        private JsonNode TongInviteAward(JsonObject a)
        {
            User u = GetUser(a);
            int count = I(a, "invite_count");
            if (!Conf("invite_award_counts").Any(c => (int)c == count))
            {
                throw new Fail(PARAMS_INVALID, "奖励档位不存在");
            }
            if (u.students.Count(s => m_Users[s].wechat != "") < count)
            {
                throw new Fail(PARAMS_INVALID, "邀请人数不足");
            }
            if (!u.inviteAwards.Add(count))
            {
                throw new Fail(PARAMS_INVALID, "奖励已领取");
            }
            u.coin += I(m_Conf, "invite_award_coin");
            return new JsonObject { ["invite_count"] = count, ["coin_delta"] = I(m_Conf, "invite_award_coin"), ["current_coin"] = u.coin };
        }

        private JsonNode TongStarRecord(JsonObject a)
        {
            User u = GetUser(a);
            string month = string.Format("{0:D4}-{1:D2}-", I(a, "year"), I(a, "month"));
            var data = new JsonObject();
            foreach (var day in u.starRecord.Where(p => p.Key.StartsWith(month)))
            {
                var students = new JsonObject();
                foreach (var p in day.Value)
                {
                    students[p.Key] = p.Value;
                }
                data[day.Key] = students;
            }
            return data;
        }

        private JsonNode BindTongInviter(JsonObject a)
        {
            User u = GetUser(a);
            if (!m_Users.TryGetValue(S(a, "inviter_id") ?? "", out User master) || master == u || master.canceled)
            {
                throw new Fail(USER_NOT_EXISTS, "师傅不存在");
            }
            if (u.tongInviterId != null)
            {
                throw new Fail(INVITE_ALREADY_BOUND, "你已经有师傅了");
            }
            if (Students(u, 1).Concat(Students(u, 2)).Contains(master.id))
            {
                throw new Fail(PARAMS_INVALID, "不能拜自己的徒弟为师");
            }
            u.tongInviterId = master.id;
            master.students.Add(u.id);
            return null;
        }

        private JsonNode TongStarTransform(JsonObject a)
        {
            User u = GetUser(a);
            if (u.star <= 0)
            {
                throw new Fail(COIN_NOT_ENOUGH, "没有可兑换的星星");
            }
            int stars = u.star;
            int coins = stars * I(m_Conf, "star_coin_rate");
            u.star = 0;
            u.coin += coins;
            return new JsonObject { ["star_delta"] = -stars, ["coin_delta"] = coins, ["current_coin"] = u.coin };
        }

        /* helpers */

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        // Days turn at midnight Beijing time.
        private static string Day(long seconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(seconds).ToOffset(TimeSpan.FromHours(8)).ToString("yyyy-MM-dd");
        }

        private IEnumerable<JsonNode> Conf(string key)
        {
            return m_Conf[key].AsArray();
        }

        private static void Need(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new Fail(PARAMS_INVALID, "参数缺失");
            }
        }

        private static JsonArray Arr(IEnumerable<JsonNode> items)
        {
            return new JsonArray(items.ToArray());
        }

        private static string S(JsonNode o, string key)
        {
            JsonNode v = o[key];
            return v == null ? null : v.GetValueKind() == System.Text.Json.JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString(GameServer.Json);
        }

        private static double D(JsonNode o, string key)
        {
            JsonNode v = o[key];
            return v == null ? 0 : v.GetValueKind() == System.Text.Json.JsonValueKind.String ? double.Parse(v.GetValue<string>(), System.Globalization.CultureInfo.InvariantCulture) : v.GetValue<double>();
        }

        private static int I(JsonNode o, string key)
        {
            return (int)D(o, key);
        }

        private static bool B(JsonNode o, string key)
        {
            JsonNode v = o[key];
            return v != null && (v.GetValueKind() == System.Text.Json.JsonValueKind.True || v.GetValueKind() == System.Text.Json.JsonValueKind.Number && v.GetValue<double>() != 0);
        }
    }
}
