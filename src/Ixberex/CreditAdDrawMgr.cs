namespace Ixberex
{
    /// <summary>
    /// The small (ad-coin) withdraw. No remote switch in this version turns it on.
    /// </summary>
    public class CreditAdDrawMgr : TSingleton<CreditAdDrawMgr>
    {
        public bool open;
    }
}
