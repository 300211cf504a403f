/*
 * Control contract; PerformCallback closes a window only when Cancel returns true.
 */
using DevExpress.Web.ASPxCallback;

namespace ZALLAFEN.DXWebForm.Engine.Interfaces
{
    public interface IBaseControl
    {
        void ShowUI();
        bool Cancel();
        object[] CreateButtonPanel();

        void Callback(CallbackEventArgs e);
    }
}
