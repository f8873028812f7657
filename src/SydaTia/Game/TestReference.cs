using UnityEngine;

namespace SydaTia.Game
{
    public class TestReference : MonoBehaviour
    {
        private string a = "a";
        // Start is called before the first frame update
        void Start()
        {
            string b = "b";
            a = b;
            b = "c";
            Debug.Log(a);
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
