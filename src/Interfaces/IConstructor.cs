/*
 * Contract for setting up an object, and resetting it, from argument arrays.
 */
namespace ZALLAFEN.DXWebForm.Engine.Interfaces
{
    public interface IConstructor
    {
        void SetupObject(object[] args);

        void ReSetupObject(object[] args);
    }
}
