/*
 * Checks the UIUtilities helpers that build client-script strings, format errors, fill combo
 * boxes, collect grid errors and dispatch dialog callbacks. Dialog implements both dialog
 * interfaces with fixed answers: Cancel returns CanClose and Commit returns a known script, so the
 * callback tests can tell which path ran. Fail throws from its own frame, so caught exceptions
 * carry a real stack trace.
 */
using System;
using System.Collections.Generic;
using DevExpress.Web.ASPxCallback;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using Xunit;
using ZALLAFEN.DXWebForm.Engine.Interfaces;
using ZALLAFEN.DXWebForm.Engine.Utilities;

namespace ZALLAFEN.DXWebForm.Engine.Tests
{
    public class UIUtilitiesTests
    {
        /// <summary>
        /// Three members with known declaration order, used to check the order and text of the
        /// combo items.
        /// </summary>
        private enum Shade
        {
            Light,
            Dark,
            Gray
        }

        private class Dialog : IBaseControl, IUserDialog
        {
            /// <summary>
            /// Decides Cancel's answer, which the callback tests use to allow or block a close.
            /// </summary>
            public bool CanClose;

            public void ShowUI()
            {
            }

            public bool Cancel()
            {
                return CanClose;
            }

            public object[] CreateButtonPanel()
            {
                return new object[0];
            }

            public void Callback(CallbackEventArgs e)
            {
            }

            public string Commit()
            {
                return "script|saved();";
            }
        }

        private static void Fail(string message, Exception inner)
        {
            throw new InvalidOperationException(message, inner);
        }

        [Fact]
        public void ShowErrorJoinsMessageStackTraceAndInnerException()
        {
            Exception exc = null;
            try
            {
                Fail("outer", new Exception("inner"));
            }
            catch (Exception caught)
            {
                exc = caught;
            }

            // Stack-trace newlines become the two characters \n. The inner exception was never
            // thrown, so its "StackTrace:" section ends empty.
            Assert.Equal("error|Saving - outer\\nStack Trace\\n" + exc.StackTrace.Replace(Environment.NewLine, "\\n")
                + "\\nInner Exception:\\ninner\\nStackTrace:\\n", UIUtilities.ShowError("Saving", exc, null));
            // With no exception, the result is just "error|" plus the title.
            Assert.Equal("error|Saving", UIUtilities.ShowError("Saving", null, null));
        }

        [Fact]
        public void ShowErrorAlertsAndFocusesOnlyANamedControl()
        {
            ASPxEditBase named = new ASPxEditBase { ClientInstanceName = "txtName" };

            // A control with a client name turns the error into an alert followed by a Focus call
            // on that name. The exception was never thrown, so the stack-trace section is empty.
            Assert.Equal("script|alert('Name - it\\u0027s empty\\nStack Trace\\n');txtName.Focus()",
                UIUtilities.ShowError("Name", new Exception("it's empty"), named));
            // An empty client name counts as no control, so the plain error form is used.
            Assert.Equal("error|Name", UIUtilities.ShowError("Name", null, new ASPxEditBase { ClientInstanceName = "" }));
        }

        [Fact]
        public void FormulateScriptsEncodeTheirArguments()
        {
            Assert.Equal("function(s, e){e.processOnServer = false; cbPanel.PerformCallback('it\\u0027s');}",
                UIUtilities.FormulateButtonEvent("it's"));
            Assert.Equal("script|window.parent.hdnField.Set('PopupResult', 'it\\u0027s');window.parent.popupWin.Hide();",
                UIUtilities.FormulatePopupClose("it's"));
            Assert.Equal("function(s, e){e.processOnServer = false;}", UIUtilities.FormulateReAssignEvent());
            // The file name is URL-encoded: ' becomes %27, a space becomes +, & becomes %26 and #
            // becomes %23.
            Assert.Equal("script|showWindow('Files.aspx?type=downloadDirect&filename=O%27Neil+%26+Co+%231.pdf&mapName=docs');",
                UIUtilities.FormulateViewAttachEvent("Files.aspx", "O'Neil & Co #1.pdf", "docs"));
        }

        [Fact]
        public void PerformCallbackClosesOnlyWhenCancelAllows()
        {
            CallbackEventArgs close = new CallbackEventArgs("close");
            // When Cancel returns true, "close" produces a closeWindow script and "dialogClose"
            // produces the popup close with an empty value.
            UIUtilities.PerformCallback(new Dialog { CanClose = true }, close);
            Assert.Equal("script|closeWindow('close');", close.Result);

            CallbackEventArgs dialogClose = new CallbackEventArgs("dialogClose");
            UIUtilities.PerformCallback(new Dialog { CanClose = true }, dialogClose);
            Assert.Equal(UIUtilities.FormulatePopupClose(""), dialogClose.Result);

            CallbackEventArgs kept = new CallbackEventArgs("close") { Result = "before" };
            // When Cancel returns false, Result keeps whatever it held before.
            UIUtilities.PerformCallback(new Dialog(), kept);
            Assert.Equal("before", kept.Result);
        }

        [Fact]
        public void PerformCallbackSavesOrReportsAMissingInterface()
        {
            CallbackEventArgs save = new CallbackEventArgs("dialogSave");
            UIUtilities.PerformCallback(new Dialog(), save);
            Assert.Equal("script|saved();", save.Result);

            CallbackEventArgs failed = new CallbackEventArgs("dialogSave");
            // An object that implements neither interface yields the update error rather than an
            // exception.
            UIUtilities.PerformCallback(new object(), failed);
            Assert.StartsWith("error|There was an error processing the update - ", failed.Result);
        }

        [Fact]
        public void BuildComboListsTheEnumAndSelectsTheInitialValue()
        {
            ASPxComboBox combo = new ASPxComboBox();
            // Each item's text and value are the enum member names in declaration order, and the
            // initial Dark selects index 1.
            UIUtilities.BuildCombo(combo, typeof(Shade), Shade.Dark);

            Assert.Equal(new[] { "Light", "Dark", "Gray" }, combo.Items.ConvertAll(item => item.Text));
            Assert.Equal(new object[] { "Light", "Dark", "Gray" }, combo.Items.ConvertAll(item => item.Value));
            Assert.Equal(1, combo.SelectedIndex);

            // A null initial value leaves the previous selection "Dark" in place.
            UIUtilities.BuildCombo(combo, typeof(Shade), null);
            Assert.Equal("Dark", combo.Value);

            // A value of a different enum type selects no item.
            UIUtilities.BuildCombo(combo, typeof(Shade), DayOfWeek.Monday);
            Assert.Null(combo.Value);
        }

        [Fact]
        public void AddGridErrorKeepsTheFirstErrorOfAColumn()
        {
            GridViewColumn column = new GridViewColumn();
            Dictionary<GridViewColumn, string> errors = new Dictionary<GridViewColumn, string>();

            UIUtilities.AddGridError(errors, column, "Required");
            // A second error for the same column does not replace the first.
            UIUtilities.AddGridError(errors, column, "Too long");

            Assert.Equal("Required", errors[column]);
        }
    }
}
