using CreditHttpPortData;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Keeps the last tong (invitation) info the server sent, so screens can read it at any time.
    /// </summary>
    public class CreditTongMgr : TSingleton<CreditTongMgr>
    {
        public Get_Tong_Info.SubData tongInfo = new Get_Tong_Info.SubData() { tong = new Get_Tong_Info.Tong() };

        public void Init()
        {
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditTongInfoFetched, OnTongInfoFetched);
            TSingleton<CreditServerMgr>.S.GetTongInfo(null, null);
        }

        private void OnTongInfoFetched(int key, params object[] args)
        {
            Get_Tong_Info.SubData data = args.Length > 0 ? args[0] as Get_Tong_Info.SubData : null;
            if (data != null && data.tong != null)
            {
                tongInfo = data;
            }
        }
    }

    /// <summary>
    /// The tong red-packet dialog; it pops once a day.
    /// </summary>
    public class TongDialogPanel : AbstractPanel
    {
        private const string k_ShownKey = "tong_dialog_shown";

        public static void ResetShow()
        {
            PlayerPrefs.DeleteKey(k_ShownKey);
        }
    }
}
