/* Stand-in for the DevExpress client scripts: the client objects of the stand-in controls
   (window[ClientInstanceName || ID]), their callbacks through ASP.NET's WebForm_DoCallback, and the grid's
   selection, editing and paging on the client. */
var dx = (function () {
    var reg = {};
    var domEvents = { TextChanged: 'change', SelectedIndexChanged: 'change' };

    function $(id) { return document.getElementById(id); }
    function fire(o, name, e) { e = e || {}; if (o.ev[name]) o.ev[name](o, e); return e; }
    function each(list, f) { for (var i = 0; i < list.length; i++) f(list[i], i); }
    function enc(s) { return encodeURIComponent(s); }

    // The form's current fields as a postback would send them (WebForm_DoCallback posts __theFormPostData).
    function formData() {
        var f = window.theForm || document.forms[0], s = '';
        each(f.elements, function (el) {
            var t = (el.type || '').toLowerCase();
            if (!el.name || el.disabled || el.name == '__EVENTVALIDATION' || /^(button|submit|reset|file|image)$/.test(t)) return;
            if ((t == 'checkbox' || t == 'radio') && !el.checked) return;
            if (el.tagName.toLowerCase() == 'select') {
                each(el.options, function (op) { if (op.selected) s += enc(el.name) + '=' + enc(op.value) + '&'; });
                return;
            }
            s += enc(el.name) + '=' + enc(el.value) + '&';
        });
        return s;
    }

    // Started on the next tick: WebForm_DoCallback run from inside another callback's completion (an EndCallback
    // that performs a callback) would make ASP.NET's script complete that first callback again, without end.
    function callback(o, arg) {
        setTimeout(function () { window.__theFormPostData = formData(); o.cb(arg, o.id); }, 0);
    }

    // The reply is the control's new HTML: put it in place, run its scripts (dx.init sets the cp… values), then EndCallback.
    function done(html, id) {
        var old = $(id), o = reg[id], box = document.createElement('div');
        box.innerHTML = html;
        var el = box.firstElementChild;
        if (old && el) {
            old.parentNode.replaceChild(el, old);
            var code = [];
            each(el.getElementsByTagName('script'), function (s) { if (!s.src) code.push(s.text); });
            each(code, function (c) { (0, eval)(c); });
        }
        if (o) fire(o, 'EndCallback');
    }

    function err(message) { alert(message.replace(/\d+\|[\s\S]*$/, '')); }

    var base = {
        PerformCallback: function (p) { callback(this, p == null ? '' : '' + p); },
        GetText: function () { return this.inp.value; },
        SetText: function (t) { this.inp.value = t == null ? '' : t; }
    };

    var types = {
        combo: {
            bind: function () {
                var o = this;
                if (o.x.si < 0) o.inp.selectedIndex = -1;
                o.inp.addEventListener('change', function () { o.sync(); });
            },
            sync: function () {
                var op = this.inp.options[this.inp.selectedIndex];
                this.hid.value = op ? op.value : '';
                this.txt.value = op ? op.text : '';
            },
            GetValue: function () { var op = this.inp.options[this.inp.selectedIndex]; return op ? op.value : null; },
            SetValue: function (v) { this.find(function (op) { return v != null && op.value == '' + v; }); },
            GetText: function () { var op = this.inp.options[this.inp.selectedIndex]; return op ? op.text : ''; },
            find: function (f) {
                var idx = -1;
                each(this.inp.options, function (op, i) { if (idx < 0 && f(op)) idx = i; });
                this.SetSelectedIndex(idx);
            },
            SetSelectedIndex: function (i) { this.inp.selectedIndex = i; this.sync(); },
        },
        list: {
            radios: function () { return this.el.querySelectorAll('input[type=radio]'); },
            bind: function () { var o = this; o.el.addEventListener('click', function () { o.hid.value = o.GetValue() || ''; }); },
            GetValue: function () { var v = null; each(this.radios(), function (r) { if (r.checked) v = r.value; }); return v; }
        },
        check: {
            bind: function () { var o = this; o.inp.addEventListener('click', function () { o.sync(); }); },
            sync: function () {
                var inp = this.inp, group = inp.type == 'radio' ? document.getElementsByName(inp.name) : [inp];
                each(group, function (r) { var h = $(r.id.replace(/_I$/, '_V')); if (h) h.value = r.checked ? '1' : '0'; });
            },
            SetChecked: function (b) { this.inp.checked = !!b; this.sync(); }
        },
        button: {
            bind: function () {
                var o = this;
                o.inp.addEventListener('click', function (h) {
                    var e = fire(o, 'Click', { processOnServer: !!o.x.apb, htmlEvent: h });
                    if (!e.processOnServer) h.preventDefault();
                });
            }
        },
        popup: {
            Show: function () {
                var o = this, el = o.el;
                if (o.x.modal && !o.cover) {
                    o.cover = document.createElement('div');
                    o.cover.style.cssText = 'position:fixed;left:0;top:0;right:0;bottom:0;z-index:10000;background:#000;opacity:0.3';
                    document.body.appendChild(o.cover);
                }
                el.style.display = 'block';
                el.style.left = Math.max(0, (window.innerWidth - el.offsetWidth) / 2) + 'px';
                el.style.top = Math.max(0, (window.innerHeight - el.offsetHeight) / 2) + 'px';
            },
            Hide: function () {
                this.el.style.display = 'none';
                if (this.cover) { this.cover.parentNode.removeChild(this.cover); this.cover = null; }
            },
        },
        grid: {
            bind: function () {
                var o = this;
                o.keys = JSON.parse($(o.id + '_K').value || '[]');
                each(o.rows(), function (tr) {
                    tr.addEventListener('click', function (h) { fire(o, 'RowClick', { visibleIndex: +tr.getAttribute('data-vi'), htmlEvent: h }); });
                });
            },
            rows: function () {
                var o = this, list = [];
                each(o.el.querySelectorAll('tr[data-vi]'), function (tr) { if (tr.parentNode.closest('[data-dxgv]') == o.el) list.push(tr); });
                return list;
            },
            cmd: function (a) { callback(this, a); },
            PerformCallback: function (p) { callback(this, 'C|' + (p == null ? '' : p)); },
            // Selection: the keys live in a hidden input that goes back with every callback and postback.
            select: function (tr, b) {
                var k = tr.getAttribute('data-key'), at = this.keys.indexOf(k), box = tr.querySelector('input[type=checkbox]');
                if (b && at < 0) this.keys.push(k);
                if (!b && at >= 0) this.keys.splice(at, 1);
                if (box) box.checked = b;
                $(this.id + '_K').value = JSON.stringify(this.keys);
            },
            selectable: function () { return this.rows().filter(function (tr) { return tr.querySelector('input[type=checkbox]'); }); },
            UnselectRows: function () {
                var o = this;
                o.keys = [];
                each(o.selectable(), function (tr) { o.select(tr, false); });
            },
            GetSelectedRowCount: function () { return this.keys.length; },
            StartEditRow: function (i) { this.cmd('E|' + i); },
            CancelEdit: function () { this.cmd('X|'); },
            DeleteRow: function (i) { this.cmd('D|' + i); }
        }
    };

    function init(c) {
        var o = reg[c.id] || (reg[c.id] = {}), k, m = types[c.t] || {};
        for (k in base) o[k] = base[k];
        for (k in m) o[k] = m[k];
        o.id = c.id; o.t = c.t; o.x = c.x || {}; o.ev = c.ev || {}; o.cb = c.cb;
        o.el = $(c.id); o.inp = $(c.id + '_I') || o.el; o.hid = $(c.id + '_V'); o.txt = $(c.id + '_T');
        for (k in c.cp) o[k] = c.cp[k];
        window[c.name] = o;
        if (o.bind) o.bind();
        for (k in domEvents)
            if (o.ev[k]) (function (n) {
                o.inp.addEventListener(domEvents[n], function (h) { fire(o, n, { htmlEvent: h }); });
            })(k);
        return o;
    }

    // Grid selection check box clicked.
    function sel(box, id) {
        reg[id].select(box.closest('tr'), box.checked);
    }

    return { init: init, done: done, err: err, sel: sel, get: function (id) { return reg[id]; } };
})();
