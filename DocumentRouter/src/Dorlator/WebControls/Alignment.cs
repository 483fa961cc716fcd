/*
 * Horizontal alignment options, with NotSet as the zero default.
 */
namespace Dorlator.WebControls
{
    public enum Alignment
    {
        NotSet = 0,
        Left = 1,
        Right = 2,
        Center = 3,
    }
}
