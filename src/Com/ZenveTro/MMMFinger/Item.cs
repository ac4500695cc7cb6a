namespace Com.ZenveTro.MMMFinger
{
    /// <summary>
    /// The shop's items; each name is also the item's PlayerPrefs key, as are the SurfBoards
    /// constants.
    /// </summary>
    public enum Item
    {
        defaultSB,
        draberaSB,
        blackStripesSB,
        yellowDotsSB,
        goldSB,
        greenStripesSB,
        greenLeafSB,
        pinkStripesSB,
        purpleSB,
        sharkSB,
        swordfishSB,
        woodenSB
    }

    public enum Type
    {
        surfboard
    }
}
