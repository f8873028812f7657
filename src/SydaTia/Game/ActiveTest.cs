using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class ActiveTest : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                TSingleton<EventSystem>.S.Send(EventID.OnLevelFinishAdShow);
            }
        }
    }
}
