/*
 * Gravity positions with explicit hexadecimal values for top, bottom, left, right and centre.
 */
namespace GooglePlayGames.BasicApi
{
#pragma warning disable 1591


    public enum Gravity
    {
        TOP = 0x30,

        BOTTOM = 0x50,

        LEFT = 0x03,

        RIGHT = 0x05,

        CENTER_HORIZONTAL = 0x01,
    };
}
