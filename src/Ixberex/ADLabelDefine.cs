/*
 * Shared labels for ad lifecycle stages, from init and load request to show, click, reward or
 * abandon; they are static fields, not constants, so they can be reassigned.
 */
namespace Ixberex
{
    public class ADLabelDefine
    {
        public static string CLICK = "click";
        public static string REWARD = "reward";
        public static string ABANDON = "abandon";
        public static string SHOW = "show";
        public static string IMPRESSION = "impression";
        public static string LOADED_SUCCESS = "load_success";
        public static string LOADED_FAILED = "load_failed";
        public static string LOADED_REQUEST = "load_request";
        public static string INIT = "init";
    }
   
}
