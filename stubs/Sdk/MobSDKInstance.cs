// Stand-in for the MobTech SDK's scene-restore link (MobLink): the id of a share link is made here
// from the path and the custom parameters it is given.
using System.Collections;
using System.Text;

namespace Ixberex
{
    public class MobSDKInstance : TMonoSingleton<MobSDKInstance>
    {
        public string mobId { get; private set; }

        public void FetchMobId(Hashtable customParams, string path)
        {
            StringBuilder sb = new StringBuilder(path);
            foreach (DictionaryEntry entry in customParams)
            {
                sb.Append('_').Append(entry.Key).Append('=').Append(entry.Value);
            }
            mobId = sb.ToString();
        }
    }
}
