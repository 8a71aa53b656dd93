/*
 * Three named positions for a node part: none, top and bottom.
 */
namespace DormeMex.views
{
    public enum NodePart
    {
        None,
        Top,
        Bottom
    }
}
