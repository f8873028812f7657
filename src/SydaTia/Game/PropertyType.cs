namespace SydaTia.Game
{
    /// <summary>
    /// What a reward popup grants; the value indexes the popup's icons, so keep the order.
    /// </summary>
    public enum PropertyType
    {
        Upgrade,
        Coin,
        GameToken,
        IphonePiece,
        IphoneSuperPiece,
        CoinBagPiece,
        TvPiece,
        TvSuperPiece,
        Item,
    }

    public enum RewardEnum
    {
        coin,
    }
}
