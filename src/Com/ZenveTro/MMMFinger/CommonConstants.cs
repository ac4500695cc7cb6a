/*
 * Holds shared string keys: Constants names the saved values for best score, last score and coin
 * total, and SurfBoards has one identifier for each surfboard design.
 */
namespace Com.ZenveTro.MMMFinger
{
    public class Constants
    {
        public const string BEST_SCORE = "bestScore";
        public const string LAST_SCORE = "lastScore";
        /// <summary>
        /// Collectible reads this same key as a literal, so the two must match.
        /// </summary>
        public const string COIN_AMOUNT = "countAmount";
    }

    public class SurfBoards
    {
        public const string SB_BLCKSTRP = "blackStripesSB";
        public const string SB_YLLWDOTS = "yellowDotsSB";
        public const string SB_GOLD = "goldSB";
        public const string SB_GRNSTRP = "greenStripesSB";
        public const string SB_GRNLEAF = "greenLeafSB";
        public const string SB_PNKSTRP = "pinkStripesSB";
        public const string SB_PURPLE = "purpleSB";
        public const string SB_SHARK = "sharkSB";
        public const string SB_SWRDFSH = "swordfishSB";
        public const string SB_WOODEN = "woodenSB";
    }
}
