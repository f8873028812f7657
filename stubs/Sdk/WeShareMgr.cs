// Stand-in for the share / WeChat sign-in SDK: no WeChat here, so a share is logged and a sign-in
// succeeds (code 1) with a fresh token.
using System;
using UnityEngine;

namespace Ixberex
{
    public enum ShareType
    {
        WeChat,
    }

    public enum SharePlace
    {
        Session,
    }

    public enum LoginType
    {
        Wechat,
    }

    public class WeShareMgr : TSingleton<WeShareMgr>
    {
        public void Init()
        {
        }

        public void ShareWebPage(ShareType type, SharePlace place, string url, string title, string desc, int iconResId)
        {
            Debug.Log("share " + type + "/" + place + " " + title + " " + url);
        }

        public int GetResIdFromName(string name)
        {
            return name.GetHashCode();
        }

        public void Login(LoginType type, Action<int, string> callback)
        {
            callback(1, Guid.NewGuid().ToString("N"));
        }
    }
}
