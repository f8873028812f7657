/*
 * Turns mission updates into a plain delegate call: each Update is logged and then passed to
 * missionCallback with its task id and info.
 */
using Ixberex;
using RichOX.Api;
using System;
using UnityEngine.Events;

namespace SydaTia.Game
{
    public class SignMissionListenerAdapter : ActivityMissionListener
    {
        public void Update(int taskId, MissionInfo info)
        {
            Log.i("sign update id:" + taskId);
            if (missionCallback != null)
            {
                missionCallback(taskId, info);
            }
        }

        /// <summary>
        /// Assigned by the caller; while it is null, updates are only logged.
        /// </summary>
        public Action<int,MissionInfo> missionCallback;
    }
}
