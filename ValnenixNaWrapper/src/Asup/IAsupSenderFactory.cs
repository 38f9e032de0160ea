/*
 * Declares a parameterless factory that returns an IAsupSender instance.
 */
namespace Valnenix.NaWrapper.Asup
{
    public interface IAsupSenderFactory
    {
        IAsupSender Create();
    }
}
