using LitJson;
using UnityEngine;

namespace SydaTia.Game
{
    public class ActiveRemoteTest : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            var data = new CreditDrawActivityHandler.DrawActivityParam()
            {
                watchAdTarget = "5|10|10",
                watchAdCondition = 60,
                activeTarget = 5,
                activeCondition = 15,
            };
            Debug.Log(JsonMapper.ToJson(data));
        }

        // Update is called once per frame
        void Update()
        {
            
        }
    }
}
