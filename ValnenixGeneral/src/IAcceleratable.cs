/*
 * Contract for objects that expose a readable and writable Text property.
 */
namespace Valnenix.General
{
    public interface IAcceleratable
    {
        string Text
        {
            get;
            set;
        }
    }
}
