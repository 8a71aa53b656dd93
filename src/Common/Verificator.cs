/*
 * Declares a parameterless verification callback and an interface that raises it as the Verifying
 * event.
 */
namespace DormeMex.Common
{
    public delegate void VerifyHandler();

    public interface IVerificator
    {
        event VerifyHandler Verifying;
    }
}
