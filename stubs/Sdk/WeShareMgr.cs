// Stand-in for the share / WeChat sign-in SDK: no WeChat here, so a share is recorded and a sign-in
// succeeds (code 1) with a fresh token.
using System;
using System.Collections.Generic;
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
        public readonly List<string> shares = new List<string>();

        public void Init()
        {
        }

        public void ShareWebPage(ShareType type, SharePlace place, string url, string title, string desc, int iconResId)
        {
            shares.Add(type + "/" + place + " " + title + " " + desc + " " + url);
            Debug.Log("share " + shares[shares.Count - 1]);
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
