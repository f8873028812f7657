using Ixberex;

namespace SydaTia.Game
{
    public class CreditDrawActivityHandler : CreditRCHandler
    {
        /// <summary>
        /// Shape of this handler's remote value: watchAdTarget is pipe-separated ("5|10|10").
        /// </summary>
        public class DrawActivityParam
        {
            public string watchAdTarget;
            public int watchAdCondition;
            public int activeTarget;
            public int activeCondition;
        }
    }
}
