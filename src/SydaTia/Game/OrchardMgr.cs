using Ixberex;
using SydaTia.Game;
using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
    public class OrchardMgr : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
