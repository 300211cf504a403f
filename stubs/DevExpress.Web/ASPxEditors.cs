// Stand-in for DevExpress's editors: only the members this library and its pages call.
using System.Collections.Generic;

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxEditBase
    {
        public string ClientInstanceName { get; set; }
    }

    public class ListEditItem
    {
        public ListEditItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; private set; }

        public object Value { get; private set; }
    }

    public class ASPxComboBox : ASPxEditBase
    {
        private readonly List<ListEditItem> items = new List<ListEditItem>();

        public List<ListEditItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// The selection is held by value: setting it selects the item that holds the value, or none.
        /// </summary>
        public object Value { get; set; }

        public int SelectedIndex
        {
            get { return items.FindIndex(item => Equals(item.Value, Value)); }
            set { Value = (0 <= value && value < items.Count) ? items[value].Value : null; }
        }
    }
}
