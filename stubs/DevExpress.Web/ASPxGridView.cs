// Stand-in for DevExpress's grid column: a column this library keys grid errors by.
namespace DevExpress.Web.ASPxGridView
{
    public class GridViewColumn
    {
    }
}
