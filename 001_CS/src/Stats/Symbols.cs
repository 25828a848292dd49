/*
 * Names the symbol kinds; EMPTY comes first, so it is the default zero value.
 */
namespace CS.Stats
{
    public enum Symbols
    {
        EMPTY,
        CHERRIES,
        ORANGE,
        LEMON,
        PLUM,
        STRAWBERRY,
        MELON,
        RED_STAR,
        BLUE_SEVEN,
        BELL,
        FEATURE,
    }
}
