/*
 * A single-method contract for a menu action that is run through Do.
 */
namespace DormeMex.views
{
    public interface IMenuAction
    {
        void Do();
    }
}
