/*
 * Tracks the sign-in mission. The daily count of "big_level_redpack" missions is passed to
 * FloatBXMgr.FetchActivityMissionStatus, and the MissionInfo later handed to SetSignState decides
 * whether the sign dialog opens. dailyLevelRedpackCount is the shared counter: AddSignRedpackCount
 * raises it locally and re-requests status only until the mission reaches the finish state.
 * GetSignState and GetSignNeedCount report -1 until a MissionInfo has been stored.
 */
using Ixberex;
using SydaTia.Game;
using DG.Tweening;
using RichOX.Api;
using UnityEngine;

namespace SydaTia.Game
{
    public class CreditSignMgr : TSingleton<CreditSignMgr>
    {
        public string sign_key = "sign_h5_key";

        public bool open;

        public int dailyLevelRedpackCount;

        private MissionInfo m_SignMissionInfo;
        
        public void Init()
        {
            open = true;
        }

        /// <summary>
        /// Asks the credit server for today's finished "big_level_redpack" count. When the result
        /// has no data, the count keeps its old value and the scene-loaded handler is not
        /// registered.
        /// </summary>
        private void GetLevelRedpackCount()
        {
            TSingleton<CreditServerMgr>.S.GetDailyMissionFinishCount("big_level_redpack", (result) =>
            {
                if(result.data == null)
                    return;

                dailyLevelRedpackCount = result.data.count;
                TSingleton<FloatBXMgr>.S.FetchActivityMissionStatus(FloatBXNAdHandler.signTaskId, dailyLevelRedpackCount);
                // Registered only after a count has arrived, so later sign-scene loads re-request
                // status with that count.
                TSingleton<EventSystem>.S.Register((int)EventID.OnSignSceneLoaded, HandleEvent);
            });
        }

        private void HandleEvent(int id, params object[] args)
        {
            Log.i("sign event");
            TSingleton<FloatBXMgr>.S.FetchActivityMissionStatus(FloatBXNAdHandler.signTaskId, dailyLevelRedpackCount);
        }

        public void  SetSignState(MissionInfo info)
        {
            m_SignMissionInfo = info;
            // The field is overwritten even with null, which sends the getters back to returning
            // -1.
            if(m_SignMissionInfo == null)
                return;
            
            Log.i("sign state :" + m_SignMissionInfo.GetStatus() + "-need:" + m_SignMissionInfo.GetGap());

            if (m_SignMissionInfo.GetStatus() == OXSignMgr.signDailyFinishState)//可领取
            {
                TSingleton<FloatBXMgr>.S.ShowSignDialogScene();
            }
        }
        
        public void AddSignRedpackCount(int delta)
        {
            dailyLevelRedpackCount += delta;
            // With no mission info yet, or with a status still below the finish state, status is
            // re-requested with the new count. Once the mission is finished, further redpacks only
            // change the local counter.
            if (m_SignMissionInfo == null)
            {
                TSingleton<FloatBXMgr>.S.FetchActivityMissionStatus(FloatBXNAdHandler.signTaskId, dailyLevelRedpackCount);
            }
            else
            {
                if (m_SignMissionInfo.GetStatus() < OXSignMgr.signDailyFinishState)
                {
                    TSingleton<FloatBXMgr>.S.FetchActivityMissionStatus(FloatBXNAdHandler.signTaskId, dailyLevelRedpackCount);
                }
            }
            
        }
        
        public int GetSignState()
        {
            if (m_SignMissionInfo == null)
            {
                return -1;
            }

            return m_SignMissionInfo.GetStatus();
        }

        public int GetSignNeedCount()
        {
            if (m_SignMissionInfo == null)
            {
                return -1;
            }

            return m_SignMissionInfo.GetGap();
        }
    }
}
