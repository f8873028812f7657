// Stand-in for the real-name verification service's form: no verification service here, so the
// form checks only the ID number's shape and the birth date in it, and an adult by that date passes.
using System;
using System.Globalization;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class RealNameCommitPanel : AbstractPanel
    {
        [SerializeField] private InputField m_NameInput;
        [SerializeField] private InputField m_IdInput;
        [SerializeField] private Button m_ConfirmBtn;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_ConfirmBtn.onClick.AddListener(OnClickConfirm);
        }

        private void OnClickConfirm()
        {
            string id = m_IdInput.text.Trim();
            DateTime birth;
            if (string.IsNullOrEmpty(m_NameInput.text.Trim()) || string.IsNullOrEmpty(id))
            {
                TSingleton<FloatMessage>.S.ShowMsg("请填写姓名和身份证号");
            }
            // Characters 7 to 14 of the 18 are the birth date, yyyyMMdd.
            else if (id.Length != 18 || !DateTime.TryParseExact(id.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birth)
                || birth > DateTime.Today)
            {
                TSingleton<FloatMessage>.S.ShowMsg("身份证号格式不正确");
            }
            else if (birth.AddYears(18) > DateTime.Today)
            {
                TSingleton<FloatMessage>.S.ShowMsg("未满18周岁，不能领取实名奖励");
            }
            else
            {
                TSingleton<RealNameMgr>.S.SetRealNameState(RealNameHelper.RealNameAgeType.Adult);
                CloseSelfPanel();
            }
        }
    }
}
