/*
 * Enumerates cursor movement limits: none, horizontal only, or vertical only.
 */
namespace Contract
{
    public enum CursorConstraint
    {
        None,
        Horizontal,
        Vertical,
    }
}
