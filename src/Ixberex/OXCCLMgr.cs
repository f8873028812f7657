/*
 * Singleton that holds the float and dialog scene handlers and shows the dialog scene once, until
 * ResetDailyData clears a PlayerPrefs flag. Init must run before CheckDialogSceneShow, and it
 * loads the dialog scene right away.
 */
using SydaTia.Game;
using RichOX.Api;
using UnityEngine;

namespace Ixberex
{
    public class OXCCLMgr : TSingleton<OXCCLMgr>
    {
        public FloatSceneHandler cclFloatSceneHandler;
        public DialogSceneHandler cclDialogSceneHandler;


        string m_DialogShowKey = "has_show_float_dialog_scene";

        public void Init(IOXSceneHandler floatSceneHandler, IOXSceneHandler dialogSceneHandler)
        {
          
            Log.i("ox_ccl_init");
            cclFloatSceneHandler = floatSceneHandler as FloatSceneHandler;
            cclDialogSceneHandler = dialogSceneHandler as DialogSceneHandler;

            cclDialogSceneHandler.Load();
            
        }

        // 检查情感化场景是否展示
        public void CheckDialogSceneShow(bool canshow) {

            // Any stored value below zero, including the missing-key default of -1, means not yet
            // shown; the flag is written only when canshow is true.
            if (PlayerPrefs.GetInt(m_DialogShowKey, -1) < 0)
            {
                if (canshow) {
                        cclDialogSceneHandler?.Show();
                        PlayerPrefs.SetInt(m_DialogShowKey, 1);
                }
            }
        }

        public void ResetDailyData() {
            // Writing -1 instead of deleting the key keeps it in the below-zero "not shown" range
            // tested above.
            PlayerPrefs.SetInt(m_DialogShowKey, -1);
        }
    }

}
