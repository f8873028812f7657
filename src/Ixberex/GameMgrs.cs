/*
 * Small game services built on the singleton bases. FloatMessage makes a Text object under the
 * UIRoot and uses GameplayMgr to run the coroutine that destroys it. AudioMgr keeps the sound and
 * music switches in PlayerPrefs and tells MusicMgr when music is toggled. MusicMgr remembers the
 * current track name and only logs. GameObjectPoolMgr keeps named pools of prefab copies, where a
 * copy that is inactive itself counts as free.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// Toasts: a text on top of the UI root that goes away after a while.
    /// </summary>
    public class FloatMessage : TSingleton<FloatMessage>
    {
        public void ShowMsg(string msg)
        {
            Show(msg, 2f);
        }

        public void ShowLightMsg(string msg)
        {
            Show(msg, 1f);
        }

        private void Show(string msg, float duration)
        {
            Log.i("FloatMessage: " + msg);
            GameObject obj = new GameObject("FloatMessage");
            // Without a UIRoot in the scene, the text object stays at the scene root.
            UIRoot root = Object.FindObjectOfType<UIRoot>();
            if (root != null)
            {
                obj.transform.SetParent(root.transform);
            }
            obj.AddComponent<Text>().text = msg;
            // Each toast gets its own coroutine, so several can show at once. WaitForSeconds uses
            // scaled time, so the toast stays while Time.timeScale is 0.
            TMonoSingleton<GameplayMgr>.S.StartCoroutine(DestroyLater(obj, duration));
        }

        private IEnumerator DestroyLater(GameObject obj, float duration)
        {
            yield return new WaitForSeconds(duration);
            Object.Destroy(obj);
        }
    }

    /// <summary>
    /// Sound switches, kept in PlayerPrefs. No audio device here, so a played sound is logged.
    /// </summary>
    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        private const string k_SoundKey = "audio_sound_enable";
        private const string k_MusicKey = "audio_music_enable";

        public bool isSoundEnable
        {
            // A missing key reads as 1, so sound starts enabled on a fresh install. Any stored
            // value other than 1 means off.
            get { return PlayerPrefs.GetInt(k_SoundKey, 1) == 1; }
            // No PlayerPrefs.Save follows, so the value is written when prefs are next saved.
            set { PlayerPrefs.SetInt(k_SoundKey, value ? 1 : 0); }
        }

        public bool isMusicEnable
        {
            get { return PlayerPrefs.GetInt(k_MusicKey, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(k_MusicKey, value ? 1 : 0);
                // MusicMgr only logs here once a track has been set by PlayBgMusic.
                TSingleton<MusicMgr>.S.OnMusicEnableChanged(value);
            }
        }

        public void PlaySound(string soundName)
        {
            if (isSoundEnable)
            {
                Log.i("sound: " + soundName);
            }
        }

        public void PlaySoundShoot(string soundName)
        {
            PlaySound(soundName);
        }
    }

    public class MusicMgr : TSingleton<MusicMgr>
    {
        private string m_BgMusic;

        public void PlayBgMusic(string musicName)
        {
            // Asking for the track already set returns early, even if music was off when it was
            // first set.
            if (m_BgMusic == musicName)
            {
                return;
            }
            // The name is stored even while music is off, so turning music on later reports this
            // track.
            m_BgMusic = musicName;
            if (TMonoSingleton<AudioMgr>.S.isMusicEnable)
            {
                Log.i("music: " + musicName);
            }
        }

        internal void OnMusicEnableChanged(bool enable)
        {
            if (m_BgMusic != null)
            {
                Log.i((enable ? "music: " : "music stopped: ") + m_BgMusic);
            }
        }
    }

    /// <summary>
    /// Pools of copies of a prefab. An item returns to its pool by being deactivated.
    /// </summary>
    public class GameObjectPoolMgr : TSingleton<GameObjectPoolMgr>
    {
        private class Pool
        {
            public GameObject prefab;
            public int maxCount;
            public List<GameObject> items = new List<GameObject>();
        }

        private Dictionary<string, Pool> m_Pools = new Dictionary<string, Pool>();

        public void AddPool(string poolName, GameObject prefab, int maxCount, int initCount)
        {
            // A second AddPool with the same name is ignored, and the first prefab and sizes are
            // kept.
            if (m_Pools.ContainsKey(poolName))
            {
                return;
            }
            Pool pool = new Pool();
            pool.prefab = prefab;
            pool.maxCount = maxCount;
            m_Pools.Add(poolName, pool);
            for (int i = 0; i < initCount; ++i)
            {
                GameObject obj = Object.Instantiate(prefab);
                obj.SetActive(false);
                pool.items.Add(obj);
            }
        }

        public GameObject Allocate(string poolName)
        {
            Pool pool;
            if (!m_Pools.TryGetValue(poolName, out pool))
            {
                Log.e("no pool " + poolName);
                return null;
            }
            // This drops copies destroyed elsewhere, which Unity's null check reports as null.
            pool.items.RemoveAll(p => p == null);
            // Only the copy's own active flag counts, so an active copy under an inactive parent
            // is treated as in use.
            GameObject obj = pool.items.Find(p => !p.activeSelf);
            if (obj == null)
            {
                obj = Object.Instantiate(pool.prefab);
                // When every copy is busy, a new one is made anyway and kept only while the pool
                // is under maxCount. For example, with maxCount 5 and 5 busy copies, a sixth copy
                // is returned but never tracked.
                if (pool.items.Count < pool.maxCount)
                {
                    pool.items.Add(obj);
                }
            }
            obj.SetActive(true);
            return obj;
        }
    }
}
