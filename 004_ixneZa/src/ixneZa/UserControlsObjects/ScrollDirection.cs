/*
 * Names four scroll directions, two horizontal and two vertical.
 */
namespace ixneZa.UserControlsObjects
{
    public enum ScrollDirection
    {
        LeftToRight,
        RightToLeft,
        TopToBottom,
        BottomToTop
    }
}
