using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// A reward the property panel offers to double; Pay grants the extra part.
    /// </summary>
    public interface IGetPropertyHolder
    {
        void Pay();
    }

    public interface IGetPropertyHolderOfDouble
    {
        void Pay();
    }

    /// <summary>
    /// Coins: a mission reward is multiplied by the server through its record; coins without a
    /// mission get the extra part added locally.
    /// </summary>
    public class GetCoinPropertyHolder : IGetPropertyHolder
    {
        public BigInteger reward;
        public string missionId;
        public string recordId;
        public int multipleRate = 2;

        public void Pay()
        {
            if (!string.IsNullOrEmpty(missionId) && !string.IsNullOrEmpty(recordId))
            {
                TSingleton<CreditServerMgr>.S.MissionSubmitMultiple(missionId, recordId, multipleRate);
            }
            else
            {
                TMonoSingleton<CreditMgr>.S.AddCreditsToken(GetPropertyMgr.Times(reward, multipleRate - 1));
            }
        }
    }

    public class GetItemPropertyHolder : GetCoinPropertyHolder
    {
        public string icon;
    }

    public class GetGameTokenPropertyHolder : IGetPropertyHolder
    {
        public BigInteger reward;
        public int multipleRate = 2;

        public void Pay()
        {
            TMonoSingleton<CreditMgr>.S.AddCreditsToken(GetPropertyMgr.Times(reward, multipleRate - 1));
        }
    }

    /// <summary>
    /// Phone and TV pieces: the doubled part goes to the phone chips.
    /// </summary>
    public class GetIphonePiecePropertyHolder : IGetPropertyHolderOfDouble
    {
        public double reward;

        public virtual void Pay()
        {
            DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip += (int)reward;
            DataClassHandler<CreditJackpotData>.data.SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnActValueChanged);
        }
    }

    public class GetIphoneSuperPiecePropertyHolder : GetIphonePiecePropertyHolder
    {
    }

    public class GetCoinBagPiecePropertyHolder : IGetPropertyHolderOfDouble
    {
        public double reward;

        public void Pay()
        {
            DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip += (int)reward;
            DataClassHandler<CreditJackpotData>.data.SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnActValueChanged);
        }
    }

    /// <summary>
    /// Pays a doubled reward when its ad finishes, after the property panel may have closed.
    /// </summary>
    public class GetPropertyMgr : TSingleton<GetPropertyMgr>
    {
        private IGetPropertyHolder m_Holder;
        private IGetPropertyHolderOfDouble m_HolderDouble;
        // A doubling offer is on screen and not taken.
        private bool m_UnDouble;

        public static BigInteger Times(BigInteger value, int times)
        {
            return new BigInteger((System.Numerics.BigInteger.Parse(value.ToString()) * times).ToString());
        }

        public void SetUnDoubleState(bool pending)
        {
            m_UnDouble = pending;
        }

        /// <summary>
        /// A player who closes the popup without taking the offered double sees an interstitial.
        /// </summary>
        public void ShowFullscreenViewAd()
        {
            if (m_UnDouble)
            {
                TSingleton<AdHelper>.S.ShowInterAD("GetPropertyClose", "Inter0");
            }
        }

        public void SetHolder(IGetPropertyHolder holder)
        {
            m_Holder = holder;
        }

        public void SetHolderDouble(IGetPropertyHolderOfDouble holder)
        {
            m_HolderDouble = holder;
        }

        public void OnPropertyAdFinishSuccess(bool success)
        {
            IGetPropertyHolder holder = m_Holder;
            m_Holder = null;
            if (success)
            {
                holder?.Pay();
            }
        }

        public void OnDoublePropertyAdFinishSuccess(bool success)
        {
            IGetPropertyHolderOfDouble holder = m_HolderDouble;
            m_HolderDouble = null;
            if (success)
            {
                holder?.Pay();
            }
        }
    }
}
