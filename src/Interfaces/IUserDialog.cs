/*
 * Dialog contract; on a dialog save, Commit's string becomes the callback result.
 */
namespace ZALLAFEN.DXWebForm.Engine.Interfaces
{
    public interface IUserDialog
    {
        string Commit();
    }
}
