<%@ Page Language="C#" %>
<%@ Implements Interface="ZALLAFEN.DXWebForm.Engine.Interfaces.IBaseControl" %>
<%@ Implements Interface="ZALLAFEN.DXWebForm.Engine.Interfaces.IUserDialog" %>
<%@ Import Namespace="DevExpress.Web.ASPxCallback" %>
<%@ Import Namespace="ZALLAFEN.DXWebForm.Engine.Utilities" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (UIUtilities.CheckPage(this, "Login.aspx"))
        {
            return;
        }

        string parameter = Request.QueryString["callback"];
        if (null != parameter)
        {
            Callback(new CallbackEventArgs(parameter));
            return;
        }

        Response.Write("Client address: " + UIUtilities.GetIPAddress(Context) + "\n");
        Response.Write("Note script: " + UIUtilities.FormulateNoteEvent(this, "info", "Welcome", "It's the example", "The note's long text", true) + "\n");
        Response.Write("Note text in session: " + Session["NoteText"] + "\n");
    }

    public void ShowUI()
    {
    }

    public bool Cancel()
    {
        return true;
    }

    public object[] CreateButtonPanel()
    {
        return new object[0];
    }

    public void Callback(CallbackEventArgs e)
    {
        UIUtilities.PerformCallback(this, e);
        Response.Write("Callback result: " + e.Result + "\n");
    }

    public string Commit()
    {
        return UIUtilities.FormulatePopupClose("saved");
    }
</script>
