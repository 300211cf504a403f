// Stand-in for DevExpress's callback event arguments: only the members this library calls.
namespace DevExpress.Web.ASPxCallback
{
    public class CallbackEventArgs
    {
        public CallbackEventArgs(string parameter)
        {
            Parameter = parameter;
        }

        public string Parameter { get; private set; }

        public string Result { get; set; }
    }
}
