/*
 * Shows a browser alert or confirm dialog and sends the user's answer back to the server as a
 * postback event. ShowAlert and ShowConfirm only build a script and keep it in _script for the
 * current request. OnPreRender registers that script with the ScriptManager during an asynchronous
 * postback, and Render writes it into the page otherwise. A button that posts back calls
 * __doPostBack with "Button:key", which RaisePostBackEvent splits to raise OkChosen, YesChosen or
 * NoChosen with the key. A later Show call in the same request replaces the earlier script.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Cooperator.Framework.Web.Controls
{
    public class MsgBoxEventArgs : EventArgs
    {
        private string _key;

        public MsgBoxEventArgs(string key)
        {
            _key = key;
        }

        public string Key
        {
            get { return _key; }
        }
    }

    /// <summary>
    /// Muestra un mensaje (alerta o confirmación) en el navegador y devuelve al servidor el botón elegido.
    /// </summary>
    [ToolboxData("<{0}:MsgBox runat=server></{0}:MsgBox>")]
    public class MsgBox : WebControl, IPostBackEventHandler
    {
        public event EventHandler<MsgBoxEventArgs> OkChosen;
        public event EventHandler<MsgBoxEventArgs> YesChosen;
        public event EventHandler<MsgBoxEventArgs> NoChosen;

        private string _script;

        public void ShowAlert(string message, string key, AlertOption option, AlertType type)
        {
            // NoAction leaves only the alert, with no postback once it is closed.
            string ok = option == AlertOption.NoAction ? "" : PostBack("Ok", key);
            _script = "alert(" + HttpUtility.JavaScriptStringEncode(message, true) + ");" + ok;
        }

        public void ShowConfirm(string message, string key, ConfirmOption option)
        {
            ShowConfirm(message, key, option, DefaultButton.Yes);
        }

        public void ShowConfirm(string message, string key, ConfirmOption option, DefaultButton defaultButton)
        {
            string name = option.ToString();
            string yes = name.StartsWith("NoAction") ? "" : PostBack("Yes", key);
            // Options are matched by name: a name starting with NoAction sends nothing on Yes, and
            // one ending in NoAction or NoActionOnNo sends nothing on No. A name such as NoAction
            // leaves both buttons in the browser only.
            string no = name.EndsWith("NoAction") || name.EndsWith("NoActionOnNo") ? "" : PostBack("No", key);
            _script = "if (confirm(" + HttpUtility.JavaScriptStringEncode(message, true) + ")) {" + yes + "} else {" + no + "}";
        }

        private string PostBack(string button, string key)
        {
            return "__doPostBack('" + UniqueID + "', " + HttpUtility.JavaScriptStringEncode(button + ":" + key, true) + ");";
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            int colon = eventArgument.IndexOf(':');
            // The key is everything after the first colon, so a key may itself contain colons:
            // "Yes:a:b" gives the key "a:b".
            MsgBoxEventArgs e = new MsgBoxEventArgs(eventArgument.Substring(colon + 1));
            EventHandler<MsgBoxEventArgs> handler;
            switch (eventArgument.Substring(0, colon))
            {
                case "Yes": handler = YesChosen; break;
                case "No": handler = NoChosen; break;
                default: handler = OkChosen; break;
            }
            if (handler != null)
                handler(this, e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (_script == null)
                return;
            // Makes ASP.NET emit __doPostBack, which the generated script calls.
            Page.ClientScript.GetPostBackEventReference(this, "");
            ScriptManager manager = ScriptManager.GetCurrent(Page);
            if (manager != null && manager.IsInAsyncPostBack)
                ScriptManager.RegisterStartupScript(this, typeof(MsgBox), UniqueID, Script, true);
        }

        private string Script
        {
            get { return "window.setTimeout(function () { " + _script + " }, 0);"; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // A full page: the message waits until the page and its scripts have loaded, so that the answer posts the whole form.
            if (_script != null)
                writer.Write("<script type=\"text/javascript\">window.addEventListener('load', function () { " + Script + " });</script>");
        }
    }
}
