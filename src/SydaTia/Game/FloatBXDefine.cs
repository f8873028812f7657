/*
 * Shared Java names; listener_class is appended to the app identifier to form the listener
 * interface name.
 */
namespace SydaTia.Game
{
    public class FloatBXDefine
    {
        public const string listener_class = ".BXListener";

        public const string method_set_listener = "setBXListener";

        public const string method_show_ad = "showAd";

        public const string method_hide_ad = "hideAd";
    }
}
