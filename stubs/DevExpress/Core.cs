// Stand-in for the DevExpress ASP.NET controls (shared part): the callback event arguments, the client-side
// event names of the markup, and the base control that registers the client script (dx.js), writes the
// control's client object with its JSProperties, and answers ASP.NET client callbacks with its re-rendered HTML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

// Namespaces the pages name only in using lines.
namespace DevExpress.Web.ASPxCallback { }
namespace DevExpress.Web.ASPxHiddenField { }
namespace DevExpress.Web.ASPxTreeList { }
namespace DevExpress.Data { }
namespace DevExpress.Web.ASPxGridView.Export { }

namespace DevExpress.Web.ASPxClasses
{
    public class CallbackEventArgsBase : EventArgs
    {
        public CallbackEventArgsBase(string parameter) { Parameter = parameter; }
        public string Parameter { get; private set; }
    }

    public delegate void CallbackEventHandlerBase(object source, CallbackEventArgsBase e);

    /// <summary>Client handlers named in the markup (&lt;ClientSideEvents X="function(s,e){..}"/&gt;).</summary>
    public class ClientSideEvents
    {
        public string Click { get; set; }
        public string TextChanged { get; set; }
        public string SelectedIndexChanged { get; set; }
        public string EndCallback { get; set; }
        public string RowClick { get; set; }
    }

    /// <summary>Client script and client object of a control.</summary>
    public static class DxClient
    {
        static string script;
        internal static readonly JavaScriptSerializer Json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

        public static void Register(Page page)
        {
            if (page == null) return;
            if (script == null)
            {
                var asm = typeof(DxClient).Assembly;
                string name = asm.GetManifestResourceNames().First(n => n.EndsWith("dx.js", StringComparison.OrdinalIgnoreCase));
                using (var r = new StreamReader(asm.GetManifestResourceStream(name))) script = r.ReadToEnd();
            }
            page.ClientScript.RegisterClientScriptBlock(typeof(DxClient), "dx", script, true);
        }

        /// <summary>Writes &lt;script&gt;dx.init({...})&lt;/script&gt;: the client object named
        /// ClientInstanceName (or ID), its cp… properties, its handlers and its callback function.</summary>
        public static void WriteInit(HtmlTextWriter w, Control c, string clientName, string type, ClientSideEvents ev,
            IDictionary<string, object> props, object extra, string callbackRef)
        {
            var sb = new StringBuilder("dx.init({id:").Append(Json.Serialize(c.ClientID))
                .Append(",name:").Append(Json.Serialize(string.IsNullOrEmpty(clientName) ? c.ID : clientName))
                .Append(",t:").Append(Json.Serialize(type))
                .Append(",cp:").Append(Json.Serialize(props ?? new Dictionary<string, object>()))
                .Append(",x:").Append(Json.Serialize(extra ?? new object()))
                .Append(",ev:{");
            if (ev != null)
                sb.Append(string.Join(",", typeof(ClientSideEvents).GetProperties()
                    .Where(p => !string.IsNullOrWhiteSpace((string)p.GetValue(ev)))
                    .Select(p => p.Name + ":function(s,e){var h=(" + p.GetValue(ev) + ");return h(s,e);}")));
            sb.Append("}");
            if (callbackRef != null) sb.Append(",cb:function(a,c){").Append(callbackRef).Append(";}");
            sb.Append("});");
            w.Write("<script type=\"text/javascript\">" + sb.ToString().Replace("</", "<\\/") + "</script>");
        }

        /// <summary>The table behind a data source: a DataSet's first table, a DataTable or a DataView.</summary>
        public static DataTable ToTable(object source)
        {
            var ds = source as DataSet;
            if (ds != null) return ds.Tables.Count > 0 ? ds.Tables[0] : null;
            var dv = source as DataView;
            return dv != null ? dv.ToTable() : source as DataTable;
        }
    }

    /// <summary>Base of the stand-in controls: client instance name, JSProperties, client events, and
    /// ICallbackEventHandler (the reply to a callback is the control's re-rendered HTML).</summary>
    [ParseChildren(true), PersistChildren(false)]
    public abstract class ASPxWebControl : WebControl, ICallbackEventHandler
    {
        string callbackRef;

        protected ASPxWebControl(HtmlTextWriterTag tag) : base(tag) { }

        public string ClientInstanceName { get; set; }
        public Dictionary<string, object> JSProperties { get; } = new Dictionary<string, object>();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientSideEvents ClientSideEvents { get; set; } = new ClientSideEvents();

        protected abstract string ClientType { get; }
        protected virtual bool HasCallback { get { return false; } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            DxClient.Register(Page);
            if (HasCallback) callbackRef = CallbackReference();
        }

        string CallbackReference()
        {
            return Page.ClientScript.GetCallbackEventReference(this, "a", "dx.done", "c", "dx.err", true);
        }

        protected void WriteInit(HtmlTextWriter w, object extra)
        {
            DxClient.WriteInit(w, this, ClientInstanceName, ClientType, ClientSideEvents, JSProperties, extra,
                HasCallback ? (callbackRef ?? CallbackReference()) : null);
        }

        /// <summary>Runs the callback the client asked for (PerformCallback or a grid command).</summary>
        protected virtual void OnClientCallback(string argument) { }

        void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument) { OnClientCallback(eventArgument); }

        string ICallbackEventHandler.GetCallbackResult()
        {
            var sw = new StringWriter();
            RenderControl(new HtmlTextWriter(sw));
            return sw.ToString();
        }
    }
}
