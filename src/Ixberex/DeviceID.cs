using System;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// The id this install registers with on the credit backend: made once, then kept in
    /// PlayerPrefs.
    /// </summary>
    public static class DeviceID
    {
        private const string KEY = "credit_device_id";

        public static string Get()
        {
            string id = PlayerPrefs.GetString(KEY, "");
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(KEY, id);
                PlayerPrefs.Save();
            }
            return id;
        }
    }
}
