using UnityEngine;

namespace SydaTia.Game
{
    public class TestRandom : MonoBehaviour
    {
        public float value;
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                value = UnityEngine.Random.Range(0, 1f);
            }
        }
    }
}
