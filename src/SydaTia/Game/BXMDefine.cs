/*
 * Shared string constants: native Android method names, and the analytics event keys that the
 * float-ad listener reports.
 */
namespace SydaTia.Game
{
    public  class BXMDefine
    {
        public const string method_bxm_init = "initBDManager";
        public const string method_load_bxm_ad = "loadAdBxm";
        public const string open_key = "bxm_open";
        public const string ad_show = "bxm_ad_load";
        public const string ad_failed = "bxm_ad_failed";
        public const string ad_click_in = "bxm_ad_click_in";
    }
}
