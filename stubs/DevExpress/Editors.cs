// Stand-in for the DevExpress ASP.NET editors (DevExpress.Web.ASPxEditors): text box, combo box, date edit,
// button, check box, radio button and radio button list. Each renders plain HTML inputs plus its client
// object (dx.js) and takes its posted value back on postbacks and callbacks.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxEditors
{
    public enum EditFormat { Date, DateTime, Time, Custom }

    public class ListEditItem
    {
        public ListEditItem() { }
        public ListEditItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.StringConverter))]
        public object Value { get; set; }
    }

    public class ListEditItemCollection : Collection<ListEditItem>
    {
        public ListEditItem Add(string text, object value)
        {
            var item = new ListEditItem(text, value);
            Add(item);
            return item;
        }
        public ListEditItem FindByValue(object value)
        {
            return value == null ? null : this.FirstOrDefault(i => Convert.ToString(i.Value) == Convert.ToString(value));
        }
        public ListEditItem FindByText(string text) { return this.FirstOrDefault(i => i.Text == text); }
    }

    /// <summary>Text box: an &lt;input&gt; (it is a TextBox, so the pages can pass it where a TextBox is expected).</summary>
    [ParseChildren(true), PersistChildren(false), ControlBuilder(typeof(ControlBuilder))]
    public class ASPxTextBox : TextBox
    {
        public string ClientInstanceName { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; set; } = new ClientSideEvents();
        public object Value { get { return Text; } set { Text = Convert.ToString(value); } }

        protected override void OnPreRender(EventArgs e) { base.OnPreRender(e); DxClient.Register(Page); }

        protected override void Render(HtmlTextWriter w)
        {
            base.Render(w);
            DxClient.WriteInit(w, this, ClientInstanceName, "text", ClientSideEvents, null, null, null);
        }
    }

    /// <summary>Base of the list editors: items (from markup or code), the selected value kept in
    /// view state and posted back through a hidden input named by the control's UniqueID.</summary>
    public abstract class ASPxListEdit : ASPxWebControl, IPostBackDataHandler
    {
        object value;
        string postedText;
        int markupIndex = -1;

        protected ASPxListEdit() : base(HtmlTextWriterTag.Span) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ListEditItemCollection Items { get; } = new ListEditItemCollection();
        /// <summary>Type name of the values (e.g. System.String or System.Int32).</summary>
        public string ValueType { get; set; }

        public object Value
        {
            get
            {
                if (value == null) return null;
                var item = Items.FindByValue(value);
                if (item != null) return item.Value;
                var t = string.IsNullOrEmpty(ValueType) ? null : Type.GetType(ValueType);
                return t == null || !(value is string) ? value : Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
            }
            set
            {
                object v = value is DBNull ? null : value;
                // The posted text stays with the posted value (items filled on an earlier callback are not posted).
                if (Convert.ToString(v) != Convert.ToString(this.value)) postedText = null;
                this.value = v;
            }
        }

        /// <summary>The selected item; a value that is not among the items (e.g. items filled on the client's
        /// last callback) still gives an item with the text the client posted.</summary>
        public ListEditItem SelectedItem
        {
            get { return value == null ? null : Items.FindByValue(value) ?? new ListEditItem(postedText ?? Convert.ToString(value), value); }
            set { Value = value == null ? null : value.Value; }
        }

        public int SelectedIndex
        {
            get { return Items.IndexOf(Items.FindByValue(value)); }
            set { Value = value >= 0 && value < Items.Count ? Items[value].Value : null; markupIndex = value; }
        }

        protected override void OnInit(EventArgs e)
        {
            // SelectedIndex in the markup is set before the markup's items are added.
            if (value == null && markupIndex >= 0) SelectedIndex = markupIndex;
            base.OnInit(e);
        }

        public string Text
        {
            get { var item = SelectedItem; return item == null ? "" : item.Text ?? ""; }
            set { var item = Items.FindByText(value); Value = item == null ? null : item.Value; }
        }

        protected override object SaveViewState()
        {
            return new object[] { base.SaveViewState(), Items.Select(i => new Pair(i.Text, i.Value)).ToArray(), value, postedText };
        }

        protected override void LoadViewState(object state)
        {
            var s = (object[])state;
            base.LoadViewState(s[0]);
            // Items the markup gave and the code did not replace stay the markup's own (their values are the markup's strings).
            var saved = (object[])s[1];
            if (saved.Length != Items.Count || saved.Cast<Pair>().Where((p, i) => (string)p.First != Items[i].Text || Convert.ToString(p.Second) != Convert.ToString(Items[i].Value)).Any())
            {
                Items.Clear();
                foreach (Pair p in saved) Items.Add((string)p.First, p.Second);
            }
            value = s[2];
            postedText = (string)s[3];
        }

        public virtual bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string v = postCollection[UniqueID];
            value = v == "" && Items.FindByValue("") == null ? null : v;
            postedText = postCollection[UniqueID + "$T"];
            return false;
        }

        public virtual void RaisePostDataChangedEvent() { }

        protected void WriteHidden(HtmlTextWriter w, string suffix, string idSuffix, string v)
        {
            w.Write("<input type=\"hidden\" name=\"" + UniqueID + suffix + "\" id=\"" + ClientID + idSuffix + "\" value=\"" + HttpUtility.HtmlAttributeEncode(v) + "\" />");
        }

        /// <summary>Items to render: the list, plus the current value when it is not among them.</summary>
        protected List<ListEditItem> RenderItems()
        {
            var list = Items.ToList();
            if (value != null && Items.FindByValue(value) == null) list.Add(SelectedItem);
            return list;
        }
    }

    /// <summary>Combo box: a &lt;select&gt;; PerformCallback(p) on the client raises Callback here and the combo
    /// is rendered again (with its new items) in the reply.</summary>
    public class ASPxComboBox : ASPxListEdit
    {
        public event CallbackEventHandlerBase Callback;
        protected override string ClientType { get { return "combo"; } }
        protected override bool HasCallback { get { return true; } }
        protected override void OnClientCallback(string argument) { if (Callback != null) Callback(this, new CallbackEventArgsBase(argument)); }

        protected override void Render(HtmlTextWriter w)
        {
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Span);
            var items = RenderItems();
            var sel = SelectedItem;
            w.Write("<select id=\"" + ClientID + "_I\" style=\"width:100%\"" + (IsEnabled ? "" : " disabled=\"disabled\"") + ">");
            foreach (var i in items)
                w.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(i.Value)) + "\"" + (i == sel || (sel != null && Convert.ToString(i.Value) == Convert.ToString(sel.Value)) ? " selected=\"selected\"" : "") + ">" + HttpUtility.HtmlEncode(i.Text) + "</option>");
            w.Write("</select>");
            WriteHidden(w, "", "_V", sel == null ? "" : Convert.ToString(sel.Value));
            WriteHidden(w, "$T", "_T", Text);
            WriteInit(w, new { si = sel == null ? -1 : 0 });
            w.RenderEndTag();
        }
    }

    /// <summary>Radio button list: one radio per item; the chosen value goes back in a hidden input.</summary>
    public class ASPxRadioButtonList : ASPxListEdit
    {
        public RepeatDirection RepeatDirection { get; set; } = RepeatDirection.Vertical;
        protected override string ClientType { get { return "list"; } }

        protected override void Render(HtmlTextWriter w)
        {
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Span);
            var sel = SelectedItem;
            int n = 0;
            foreach (var i in RenderItems())
            {
                string id = ClientID + "_R" + n;
                if (n++ > 0 && RepeatDirection == RepeatDirection.Vertical) w.Write("<br />");
                w.Write("<input type=\"radio\" name=\"" + UniqueID + "$R\" id=\"" + id + "\" value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(i.Value)) + "\"" +
                    (sel != null && Convert.ToString(i.Value) == Convert.ToString(sel.Value) ? " checked=\"checked\"" : "") + (IsEnabled ? "" : " disabled=\"disabled\"") +
                    " /><label for=\"" + id + "\">" + HttpUtility.HtmlEncode(i.Text) + "</label> ");
            }
            WriteHidden(w, "", "_V", sel == null ? "" : Convert.ToString(sel.Value));
            WriteInit(w, null);
            w.RenderEndTag();
        }
    }

    /// <summary>Date edit: a text input in EditFormatString (dd-MM-yyyy by default).</summary>
    public class ASPxDateEdit : ASPxWebControl, IPostBackDataHandler
    {
        public ASPxDateEdit() : base(HtmlTextWriterTag.Input) { }
        protected override string ClientType { get { return "date"; } }

        public EditFormat EditFormat { get; set; }
        public string EditFormatString { get; set; }
        string Format { get { return EditFormat == EditFormat.Custom && !string.IsNullOrEmpty(EditFormatString) ? EditFormatString : "dd-MM-yyyy"; } }

        /// <summary>The date, DateTime.MinValue when empty.</summary>
        public DateTime Date { get { return (DateTime)(ViewState["Date"] ?? DateTime.MinValue); } set { ViewState["Date"] = value; } }
        public object Value
        {
            get { return Date == DateTime.MinValue ? (object)null : Date; }
            set { Date = value == null || value is DBNull || "".Equals(value) ? DateTime.MinValue : Convert.ToDateTime(value); }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string s = (postCollection[UniqueID] ?? "").Trim();
            DateTime d;
            if (s == "") Date = DateTime.MinValue;
            else if (DateTime.TryParseExact(s, Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) || DateTime.TryParse(s, out d)) Date = d;
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void Render(HtmlTextWriter w)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            w.AddAttribute(HtmlTextWriterAttribute.Value, Date == DateTime.MinValue ? "" : Date.ToString(Format, CultureInfo.InvariantCulture));
            w.AddAttribute("placeholder", Format.ToLowerInvariant());
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Input);
            w.RenderEndTag();
        }
    }

    /// <summary>Button: an &lt;input type="button"&gt;, or a submit button when AutoPostBack (the default).</summary>
    public class ASPxButton : ASPxWebControl
    {
        public ASPxButton() : base(HtmlTextWriterTag.Input) { }
        protected override string ClientType { get { return "button"; } }
        public string Text { get; set; }
        public bool AutoPostBack { get; set; } = true;

        protected override void Render(HtmlTextWriter w)
        {
            w.AddAttribute(HtmlTextWriterAttribute.Type, AutoPostBack ? "submit" : "button");
            w.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            w.AddAttribute(HtmlTextWriterAttribute.Value, Text ?? "");
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Input);
            w.RenderEndTag();
            WriteInit(w, new { apb = AutoPostBack });
        }
    }

    /// <summary>Check box: the visible box plus a hidden input ("1"/"0") named by UniqueID that is always posted.</summary>
    public class ASPxCheckBox : ASPxWebControl, IPostBackDataHandler
    {
        public ASPxCheckBox() : base(HtmlTextWriterTag.Span) { }
        protected override string ClientType { get { return "check"; } }
        protected virtual string InputType { get { return "checkbox"; } }
        protected virtual string InputName { get { return null; } }

        public event EventHandler CheckedChanged;
        public string Text { get; set; }
        public bool Checked { get { return (bool)(ViewState["Checked"] ?? false); } set { ViewState["Checked"] = value; } }
        public object Value { get { return Checked; } set { Checked = value != null && Convert.ToBoolean(value); } }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string v = postCollection[UniqueID];
            if (v == null || (v == "1") == Checked) return false;
            Checked = v == "1";
            return true;
        }

        public void RaisePostDataChangedEvent() { if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty); }

        protected override void Render(HtmlTextWriter w)
        {
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Span);
            w.Write("<input type=\"" + InputType + "\" id=\"" + ClientID + "_I\"" + (InputName == null ? "" : " name=\"" + InputName + "\"") +
                (Checked ? " checked=\"checked\"" : "") + (IsEnabled ? "" : " disabled=\"disabled\"") + " />");
            if (!string.IsNullOrEmpty(Text)) w.Write("<label for=\"" + ClientID + "_I\">" + HttpUtility.HtmlEncode(Text) + "</label>");
            w.Write("<input type=\"hidden\" name=\"" + UniqueID + "\" id=\"" + ClientID + "_V\" value=\"" + (Checked ? "1" : "0") + "\" />");
            WriteInit(w, null);
            w.RenderEndTag();
        }
    }

    /// <summary>Radio button: a check box whose visible input is a radio of its group (GroupName within the
    /// naming container), so the browser keeps one of the group checked.</summary>
    public class ASPxRadioButton : ASPxCheckBox
    {
        public string GroupName { get; set; }
        protected override string InputType { get { return "radio"; } }
        protected override string InputName
        {
            get
            {
                if (string.IsNullOrEmpty(GroupName)) return UniqueID + "$G";
                string uid = UniqueID;
                int i = uid.LastIndexOf(IdSeparator);
                return "dxg$" + (i < 0 ? "" : uid.Substring(0, i + 1)) + GroupName;
            }
        }
    }
}
