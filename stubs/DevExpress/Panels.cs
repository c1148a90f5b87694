// Stand-in for the DevExpress callback panel (DevExpress.Web.ASPxCallbackPanel) and popup control
// (DevExpress.Web.ASPxPopupControl): a panel whose children are rendered again in the reply to its callback,
// and a hidden floating window with header and content that the client shows and hides.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Web;
using System.Web.UI;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxCallbackPanel
{
    /// <summary>Lets &lt;ClientSideEvents .../&gt; sit among the panel's child controls.</summary>
    public class ASPxCallbackPanelBuilder : ControlBuilder
    {
        public override Type GetChildControlType(string tagName, IDictionary attribs)
        {
            return string.Equals(tagName, "ClientSideEvents", StringComparison.OrdinalIgnoreCase)
                ? typeof(ClientSideEvents) : base.GetChildControlType(tagName, attribs);
        }
    }

    /// <summary>A &lt;div&gt; of child controls; PerformCallback(p) raises Callback, and the reply carries the
    /// panel re-rendered with the values the handler set.</summary>
    [ParseChildren(false), PersistChildren(true), ControlBuilder(typeof(ASPxCallbackPanelBuilder))]
    public class ASPxCallbackPanel : ASPxWebControl
    {
        public ASPxCallbackPanel() : base(HtmlTextWriterTag.Div) { }
        public event CallbackEventHandlerBase Callback;
        protected override string ClientType { get { return "panel"; } }
        protected override bool HasCallback { get { return true; } }
        protected override void OnClientCallback(string argument) { if (Callback != null) Callback(this, new CallbackEventArgsBase(argument)); }

        protected override void AddParsedSubObject(object obj)
        {
            var ev = obj as ClientSideEvents;
            if (ev != null) ClientSideEvents = ev; else base.AddParsedSubObject(obj);
        }

        protected override void Render(HtmlTextWriter w)
        {
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Div);
            RenderChildren(w);
            WriteInit(w, null);
            w.RenderEndTag();
        }
    }
}

namespace DevExpress.Web.ASPxPopupControl
{
    /// <summary>One content part of a popup (its child controls).</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class PopupControlContentControl : Control { }

    public class ContentControlCollection : Collection<PopupControlContentControl>
    {
        readonly Control owner;
        public ContentControlCollection(Control owner) { this.owner = owner; }
        protected override void InsertItem(int index, PopupControlContentControl item)
        {
            base.InsertItem(index, item);
            owner.Controls.Add(item);
        }
    }

    /// <summary>A hidden fixed &lt;div&gt; (header with close button, content) that Show() centres on the window;
    /// Modal adds an overlay.</summary>
    public class ASPxPopupControl : ASPxWebControl
    {
        public ASPxPopupControl() : base(HtmlTextWriterTag.Div) { ContentCollection = new ContentControlCollection(this); }
        protected override string ClientType { get { return "popup"; } }

        public string HeaderText { get; set; }
        public bool Modal { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ContentControlCollection ContentCollection { get; private set; }

        protected override void Render(HtmlTextWriter w)
        {
            w.AddStyleAttribute("display", "none");
            w.AddStyleAttribute("position", "fixed");
            w.AddStyleAttribute("z-index", "10001");
            w.AddStyleAttribute("background-color", "#fff");
            w.AddStyleAttribute("border", "1px solid #808080");
            w.AddStyleAttribute("overflow", "auto");
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Div);
            w.Write("<div class=\"dxpcHeader\" style=\"padding:4px;background-color:#dde;font-weight:bold\">" +
                "<a href=\"javascript:void(0)\" style=\"float:right;text-decoration:none\" onclick=\"dx.get('" + ClientID + "').Hide()\">&#215;</a>" +
                HttpUtility.HtmlEncode(HeaderText) + "</div><div class=\"dxpcContent\" style=\"padding:4px\">");
            RenderChildren(w);
            w.Write("</div>");
            WriteInit(w, new { modal = Modal });
            w.RenderEndTag();
        }
    }
}
