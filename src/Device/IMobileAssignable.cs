/*
 * Declares a contract for copying state from another object.
 */
namespace ZALRELIN.Device
{
    public interface IMobileAssignable
    {
        void Assign(object source);
    }
}
