/*
 * Static helpers that build the result strings of DevExpress callbacks, prefixed "error|" or
 * "script|", with each string argument passed through JavaScriptStringEncode before it goes into
 * script text. PerformCallback sends the "close", "dialogClose" and "dialogSave" parameters to
 * IBaseControl or IUserDialog implementations and turns any exception into ShowError output. Other
 * helpers build client event handler bodies, redirect on a new session, read the client address,
 * fill combos from enums and keep the first error per grid column.
 */
using System;
using System.Collections.Generic;
using DevExpress.Web.ASPxCallback;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using ZALLAFEN.DXWebForm.Engine.Interfaces;
using System.Web;
using System.Web.UI;

namespace ZALLAFEN.DXWebForm.Engine.Utilities
{
    public class UIUtilities
    {
        /// <summary>
        /// The text joins preString, the exception message and stack trace, and the inner exception
        /// if there is one, with each break as a backslash followed by n. Without a usable focus
        /// control the result is "error|" plus that text. For example, preString "Save failed" and
        /// message "Timeout" give "error|Save failed - Timeout\nStack Trace\n…".
        /// </summary>
        public static string ShowError(string preString, Exception exc, ASPxEditBase focusControl)
        {
            string result = string.Empty;
            if (null != preString)
            {
                result += preString;
            }

            if (null != exc)
            {
                // "\\n" is the two characters backslash and n, not a newline.
                result += (" - " + exc.Message + "\\nStack Trace\\n" + exc.StackTrace);
                if (null != exc.InnerException)
                {
                    result += "\\nInner Exception:";
                    result += ("\\n" + exc.InnerException.Message);
                    result += "\\nStackTrace:";
                    result += ("\\n" + exc.InnerException.StackTrace);
                }

                // Stack traces break lines with Environment.NewLine; converting them keeps every
                // break in the same escaped form.
                result = result.Replace(Environment.NewLine, "\\n");

            }

            string output = "error|" + result;

            if (null != focusControl && (null != focusControl.ClientInstanceName) && !focusControl.ClientInstanceName.Equals(string.Empty))
            {
                // The escaped breaks become real newlines again so that JavaScriptStringEncode
                // re-escapes them and the alert shows line breaks. This output replaces the
                // "error|" form entirely.
                output = "script|alert('" + HttpUtility.JavaScriptStringEncode(result.Replace("\\n", "\n")) + "');";
                output += focusControl.ClientInstanceName + ".Focus()";
            }
            

            return output;
        }

        /// <summary>
        /// Returns true only for a new session, after redirecting. Inside a callback the DevExpress
        /// callback redirect is used in place of Response.Redirect.
        /// </summary>
        public static bool CheckPage(Page page, string redirectUrl)
        {
            if (page.Session.IsNewSession)
            {
                if (page.IsCallback)
                {
                    ASPxWebControl.RedirectOnCallback(redirectUrl);
                }
                else
                {
                    page.Response.Redirect(redirectUrl);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a client handler body with no "script|" prefix. For example, "close" yields a
        /// handler that cancels server processing and calls cbPanel.PerformCallback('close').
        /// </summary>
        public static string FormulateButtonEvent(string parm)
        {

            string output = "function(s, e)";
            output += "{e.processOnServer = false; cbPanel.PerformCallback('" + HttpUtility.JavaScriptStringEncode(parm) + "');}";
            return output;
        }

        /// <summary>
        /// Stores parm under PopupResult in the parent's hdnField before hiding the parent's
        /// popupWin. PerformCallback passes an empty string here on dialogClose.
        /// </summary>
        public static string FormulatePopupClose(string parm)
        {
            string output = "script|window.parent.hdnField.Set('PopupResult', '" + HttpUtility.JavaScriptStringEncode(parm) + "');";
            output += "window.parent.popupWin.Hide();";
            return output;
        }

        /// <summary>
        /// Handler that only stops the event from going to the server.
        /// </summary>
        public static string FormulateReAssignEvent()
        {
            string output = "function(s, e)";
            output += "{e.processOnServer = false;}";
            return output;
        }

        public static string FormulateViewAttachEvent(string attachUrl, string fileName, string mapName)
        {
            // The query string adds type=downloadDirect, the file name and the map name to
            // attachUrl.
            string output = "script|showWindow('" + HttpUtility.JavaScriptStringEncode(attachUrl);
            // fileName and mapName are URL-encoded for the query string, then escaped for the
            // script literal.
            output += HttpUtility.JavaScriptStringEncode("?type=downloadDirect&filename=" + HttpUtility.UrlEncode(fileName));
            output += HttpUtility.JavaScriptStringEncode("&mapName=" + HttpUtility.UrlEncode(mapName)) + "');";
            return output;
        }

        public static string FormulateNoteEvent(Page page, string noteType, string title, string subTitle, string content,bool enabled)
        {
            // The note content travels only through the session; the script carries the root,
            // type, titles and flag.
            page.Session["NoteText"] = content;
            string siteRoot = page.ResolveUrl("~/Forms/");
            // The enabled flag is lowercased so that it reads as a JavaScript true or false.
            string output = "script|ShowNote('" + HttpUtility.JavaScriptStringEncode(siteRoot) + "','" + HttpUtility.JavaScriptStringEncode(noteType) +"', '" + HttpUtility.JavaScriptStringEncode(title) + "', '" + HttpUtility.JavaScriptStringEncode(subTitle) + "'," + enabled.ToString().ToLower() + ");";
            return output;
        }

        public static string GetIPAddress(HttpContext context)
        {
            //
            // The remote address returned will be the last proxy that forwarded the request
            // If there was no proxy then it will actually be the user's Internet IP address
            //
            string strIPAddress = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            // The forwarded header may list several comma-separated addresses; the first entry is
            // returned.
            if (!string.IsNullOrEmpty(strIPAddress))
            {
                string[] addresses = strIPAddress.Split(',');
                if (addresses.Length != 0)
                    return addresses[0];
            }
            return context.Request.ServerVariables["REMOTE_ADDR"];
        }

        public static void PerformCallback(object control, CallbackEventArgs e)
        {
            // The three checks are independent. If Cancel returns false, e.Result is left as it
            // was.
            try
            {            
                if (e.Parameter.Equals("close"))
                {
                    // A control that lacks the required interface fails this cast; the catch below
                    // turns that into an "error|" result.
                    bool close = ((IBaseControl)control).Cancel();
                    if (close)
                    {
                        e.Result = "script|closeWindow('close');";
                    }
                }

                if (e.Parameter.Equals("dialogClose"))
                {
                    bool close = ((IBaseControl)control).Cancel();
                    if (close)
                    {
                        e.Result = UIUtilities.FormulatePopupClose("");
                    }
                }

                if (e.Parameter.Equals("dialogSave"))
                {
                    e.Result = ((IUserDialog)control).Commit();
                }
            }
            catch (Exception ex)
            {
                // With no focus control, ShowError returns the "error|" form.
                e.Result = UIUtilities.ShowError("There was an error processing the update", ex,null);
            }
        }

        public static void BuildCombo(ASPxComboBox source, Type enumType, Enum initialValue)
        {
            int index = -1;
            source.Items.Clear();
            // GetValues and GetNames are both ordered by underlying value, so index i refers to
            // the same member in each array.
            Array values = Enum.GetValues(enumType);
            string[] names = Enum.GetNames(enumType);
            for (int i = 0; i < names.Length; i++)
            {
                if (null != initialValue && initialValue.Equals(values.GetValue(i)))
                {
                    index = i;
                }
                // Both the text and the value are the member's name, since Convert.ToString of an
                // enum value gives its name.
                source.Items.Add(new ListEditItem(Convert.ToString(values.GetValue(i)), names[i])); 
            }

            // A null initialValue leaves the selection untouched. A value matching no member
            // clears it; matching the third member selects index 2.
            if (null != initialValue)
            {
                if (-1 == index)
                {
                    source.Value = null;
                }
                else
                {
                    source.SelectedIndex = index;
                }
            }
        }

        public static void AddGridError(Dictionary<GridViewColumn, string> errors, GridViewColumn column, string errorText)
        {
            // Only the first error recorded for a column is kept; later ones are ignored.
            if (errors.ContainsKey(column))
            {
                return;
            }
            else
            {
                errors[column] = errorText;
            }
        }
    }
}
