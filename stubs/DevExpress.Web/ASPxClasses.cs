// Stand-in for DevExpress's web control base class: only the callback redirect this library calls.
using System.Web;

namespace DevExpress.Web.ASPxClasses
{
    public class ASPxWebControl
    {
        /// <summary>
        /// Answers the current callback with "redirect|" and the url, then ends the response.
        /// </summary>
        public static void RedirectOnCallback(string url)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.Write("redirect|" + url);
            response.End();
        }
    }
}
