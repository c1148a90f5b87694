using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Npgsql;

namespace KRA.Tests
{
    /// <summary>
    /// A signed-in browser on the started site: GETs a page, keeps its form fields and sends the
    /// page's callbacks and postbacks with them, as the browser's script does.
    /// </summary>
    public class Site
    {
        public static readonly string Root = Environment.GetEnvironmentVariable("KRA_URL") ?? "http://127.0.0.1:8080";
        /// <summary>The site's root folder, found from this source file (the tests run where they were built).</summary>
        public static readonly string SiteFolder = Path.GetFullPath(Path.Combine(Here(), "..", "..", "site"));
        public static readonly string KraDoc = Path.Combine(SiteFolder, "KRA", "KRADoc");
        static string Here([CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }
        public const string Db = "Host=127.0.0.1;Port=5432;Database=kra;Username=kra;Password=kra";
        readonly HttpClient http;
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        public string Url, Html;

        public Site(string login = "admin")
        {
            http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(3) };
            Open("/SignIn/Login.aspx");
            Post(null, null, new Dictionary<string, string> { { "txtLoginId", login }, { "btnSignIn", "Sign in" } });
        }

        public string Open(string path)
        {
            Url = Root + path;
            Html = Send(http.GetAsync(Url).Result);
            ReadFields();
            return Html;
        }

        /// <summary>Sends a callback of the control with this unique id and returns its reply.</summary>
        public string Callback(string controlId, string param, Dictionary<string, string> values = null)
        {
            var form = new Dictionary<string, string>(Fields);
            if (values != null) foreach (var kv in values) form[kv.Key] = kv.Value;
            form["__CALLBACKID"] = controlId;
            form["__CALLBACKPARAM"] = param;
            string reply = Send(http.PostAsync(Url, new FormUrlEncodedContent(form)).Result);
            if (reply.StartsWith("e")) throw new Exception("callback error: " + reply);
            reply = reply.Substring(1);
            var m = Regex.Match(reply, @"^(\d+)\|");
            return m.Success ? reply.Substring(m.Length + int.Parse(m.Groups[1].Value)) : reply;
        }

        /// <summary>Posts the page back as the named control's event (none: a submit button among the values).</summary>
        public string Post(string eventTarget, string eventArgument, Dictionary<string, string> values = null)
        {
            var form = new Dictionary<string, string>(Fields);
            if (values != null) foreach (var kv in values) form[kv.Key] = kv.Value;
            if (eventTarget != null) { form["__EVENTTARGET"] = eventTarget; form["__EVENTARGUMENT"] = eventArgument; }
            var r = http.PostAsync(Url, new FormUrlEncodedContent(form)).Result;
            Html = Send(r);
            Url = r.RequestMessage.RequestUri.ToString();
            ReadFields();
            return Html;
        }

        /// <summary>Posts form values to another address of the site (as the page's script does), keeping the page.</summary>
        public string PostTo(string path, Dictionary<string, string> values)
        {
            return Send(http.PostAsync(Root + path, new FormUrlEncodedContent(values)).Result);
        }

        static string Send(HttpResponseMessage r)
        {
            string body = r.Content.ReadAsStringAsync().Result;
            if (r.StatusCode == HttpStatusCode.InternalServerError) throw new Exception("server error: " + body);
            return body;
        }

        void ReadFields()
        {
            Fields.Clear();
            foreach (Match m in Regex.Matches(Html, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
            {
                string tag = m.Value;
                string name = Attr(tag, "name"), type = (Attr(tag, "type") ?? "text").ToLower();
                if (name == null || type == "submit" || type == "button" || type == "image") continue;
                if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(tag, @"\bchecked\b", RegexOptions.IgnoreCase)) continue;
                Fields[name] = WebUtility.HtmlDecode(Attr(tag, "value") ?? "");
            }
        }

        static string Attr(string tag, string name)
        {
            var m = Regex.Match(tag, @"\b" + name + @"\s*=\s*(""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
            return m.Success ? (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) : null;
        }

        /// <summary>Runs SQL on the site's database and returns the first column of the first row.</summary>
        public static object Sql(string sql, params object[] args)
        {
            using (var c = new NpgsqlConnection(Db))
            {
                c.Open();
                var cmd = new NpgsqlCommand(sql, c);
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("p" + i, args[i]);
                return cmd.ExecuteScalar();
            }
        }
    }
}
