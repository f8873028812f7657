/*
 * Holds the reply shapes of the credit backend, mostly one outer class per call, each nesting a
 * DataReceive whose data member is shaped for that call. Several replies share shapes: UserData is
 * the whole user reply, each ranking entry and a bound user; Retrieve_Data reuses
 * Store_Data.SubData and Get_Tong_Students reuses Get_Tong_Student_Detail.SubData, so changing one
 * of those changes both replies. All members are public fields, and any field that no reply key
 * fills keeps its C# default of 0, null or false.
 */
using System.Collections.Generic;

// Replies of the credit backend. Field names are the JSON keys; every DataReceive carries
// code (0 = success), msg (URL-escaped) and data.
namespace CreditHttpPortData
{
    /// <summary>
    /// The user record as several replies carry it; replies that list users only by id, nickname
    /// and head image use Get_User_Basic_Info.ItemsItem instead.
    /// </summary>
    public class UserData
    {
        public string id;
        public string nickname;
        public string head_img_url;
        public string wechat_id;
        public string invite_code;
        /// <summary>
        /// Coin is a whole number, while cash may hold fractions, hence the double.
        /// </summary>
        public int coin;
        public double cash;
    }

    public class UserDataReceive
    {
        public int code;
        public string msg;
        /// <summary>
        /// A single user object, not wrapped in a SubData.
        /// </summary>
        public UserData data;
    }

    /// <summary>
    /// Only the code and message, for replies whose data is not read.
    /// </summary>
    public class CommonDataReceive
    {
        public int code;
        public string msg;
    }

    public class Mission_Query
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            /// <summary>
            /// A separate count from the records list, so it is not derived from records.Count.
            /// </summary>
            public int total;
            public List<Record> records;
        }

        /// <summary>
        /// The same three fields as Mission_Submit.Record, but a separate type, so the two do not
        /// convert into each other.
        /// </summary>
        public class Record
        {
            public string id;
            public string mission_id;
            public int bonus;
        }
    }

    public class Health_Check
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            /// <summary>
            /// Sixty-four bits wide; its unit is not stated here.
            /// </summary>
            public long timestamp;
        }
    }

    public class User_Ranking
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            /// <summary>
            /// The data is the user list itself, with no SubData wrapper.
            /// </summary>
            public List<UserData> data;
        }
    }

    public class Ranking_Get
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public string ranking_id;
            public List<ItemsItem> items;
        }

        public class ItemsItem
        {
            public string user_id;
            /// <summary>
            /// Each ranking entry pairs a user id with an integer value; names and head images are
            /// not part of it.
            /// </summary>
            public int value;
        }
    }

    public class Get_User_Basic_Info
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public List<ItemsItem> items;
        }

        public class ItemsItem
        {
            public string id;
            public string nickname;
            public string head_img_url;
        }
    }

    public class Get_Mission_Info
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            /// <summary>
            /// A bare list; bonus here is a double, while the bonus of a mission record is an int.
            /// </summary>
            public List<SubDataItem> data;
        }

        public class SubDataItem
        {
            public string id;
            public string name;
            public string limit_type;
            public double bonus;
        }
    }

    public class Mission_Submit
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        /// <summary>
        /// The current coin total together with the changes this submit made to coin and cash.
        /// </summary>
        public class SubData
        {
            public int current_coin;
            public int coin_delta;
            public double cash_delta;
            public Record record;
        }

        public class Record
        {
            public string id;
            public string mission_id;
            public int bonus;
        }
    }

    public class Mission_Submit_Multi
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        /// <summary>
        /// Unlike the single submit, this reply has no record and no cash change.
        /// </summary>
        public class SubData
        {
            public int current_coin;
            public int coin_delta;
        }
    }

    public class Mission_Count
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public int count;
        }
    }

    public class Withdraw_Request
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        /// <summary>
        /// The coin and cash totals after the request, and the coin change it caused.
        /// </summary>
        public class SubData
        {
            public int current_coin;
            public double current_cash;
            public int coin_delta;
        }
    }

    public class Get_Withdraw_Info
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            /// <summary>
            /// An int, so any rate with a fraction cannot be carried in this field.
            /// </summary>
            public int today_exchange_rate;
            public string withdraw_channel;
            public bool withdraw_offer_phone;
            /// <summary>
            /// Both lists are plain JSON arrays; a reply without them leaves them null.
            /// </summary>
            public List<MissionsItem> missions;
            public List<WithdrawRecord> records;
        }

        public class MissionsItem
        {
            public string id;
            public double amount;
            public string text;
            public string description;
            public int limit;
        }

        public class WithdrawRecord
        {
            public string mission_id;
            /// <summary>
            /// The meaning of each status value is not given by these types.
            /// </summary>
            public int status;
            public double amount;
        }
    }

    public class Exchange
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public int current_coin;
        }
    }

    public class Bind_Invitation
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public int current_coin;
            /// <summary>
            /// The reply to binding an invitation carries the whole user record as well as the coin
            /// total.
            /// </summary>
            public UserData user;
        }
    }

    public class Get_Invitation_Record
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public int valid;
            public int total;
        }
    }

    public class Store_Data
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public string key;
            public string value;
        }
    }

    public class Retrieve_Data
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            /// <summary>
            /// The stored key and value come back in the same shape Store_Data returns.
            /// </summary>
            public Store_Data.SubData data;
        }
    }

    public class Get_Tong_Info
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            /// <summary>
            /// The data is one object holding the single Tong record.
            /// </summary>
            public Tong tong;
        }

        public class Tong
        {
            public string inviter_id;
            public int student_count;
            public int verified_student_count;
            public int star;
        }
    }

    public class Get_Tong_Students
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public int total;
            /// <summary>
            /// Each student has the same shape as the reply for a single student's detail.
            /// </summary>
            public List<Get_Tong_Student_Detail.SubData> students;
        }
    }

    public class Get_Tong_Student_Detail
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public string id;
            public string nickname;
            public int level;
            public bool verified;
            public int star;
        }
    }

    public class Tong_Star
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public int star;
            public int star_delta;
        }
    }

    public class Get_Tong_Invite_Award
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public int invite_count;
            public int coin_delta;
            public int current_coin;
        }
    }

    public class Get_Tong_Star_Record
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            /// <summary>
            /// Two string key levels over int values, so a reply such as {"a":{"b":3}} reads back
            /// as data["a"]["b"] == 3.
            /// </summary>
            public Dictionary<string, Dictionary<string, int>> data;
        }
    }

    public class Get_Tong_Settings
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            public int star_coin_rate;
            /// <summary>
            /// A list of plain integers.
            /// </summary>
            public List<int> invite_award_counts;
        }
    }

    public class Tong_Star_Transform
    {
        public class DataReceive
        {
            public int code;
            public string msg;
            public SubData data;
        }

        public class SubData
        {
            /// <summary>
            /// The changes in star and coin made by the transform, and the coin total afterwards.
            /// </summary>
            public int star_delta;
            public int coin_delta;
            public int current_coin;
        }
    }
}
