/*
 * Three drawing-area choices; ParentOrPrivateArea is zero, so it is the default.
 */
namespace PelleTo.Series
{
    public enum AvailableDrawInAreaType
    {
        ParentOrPrivateArea,
        PrivateArea,
        RelativeArea
    }
}
