// Stand-in for AjaxControlToolkit (no registry serves it): the extenders the project declares, in plain HTML
// with a line of inline script each, no client library. A ModalPopupExtender hides its popup until Show() is
// called in that request (every postback hides it again) or its target control is clicked; a
// ConfirmButtonExtender asks confirm() before its button posts; a CalendarExtender renders nothing.
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public abstract class ExtenderControlBase : Control
    {
        public string TargetControlID { get; set; }

        public bool Enabled
        {
            get { return ViewState["Enabled"] == null || (bool)ViewState["Enabled"]; }
            set { ViewState["Enabled"] = value; }
        }

        // Looks the ID up in this control's naming containers, nearest first.
        protected Control achaControle(string id)
        {
            for (Control c = NamingContainer; c != null && !string.IsNullOrEmpty(id); c = c.NamingContainer)
            {
                Control achado = c.FindControl(id);
                if (achado != null)
                    return achado;
            }
            return null;
        }

        protected static AttributeCollection atributos(Control c)
        {
            if (c is WebControl)
                return ((WebControl)c).Attributes;
            return c is HtmlControl ? ((HtmlControl)c).Attributes : null;
        }

        // Attributes are kept in view state, so the script is taken out before it is put back.
        protected static void acrescentaOnClick(Control c, string script, bool incluir = true)
        {
            AttributeCollection a = atributos(c);
            if (a != null)
                a["onclick"] = (incluir ? script : "") + (a["onclick"] ?? "").Replace(script, "");
        }
    }

    public class ModalPopupExtender : ExtenderControlBase
    {
        private static readonly string[] CHAVES_ESTILO = { "position", "left", "top", "transform", "z-index", "display" };
        private bool exibir;

        public string PopupControlID { get; set; }
        public string OkControlID { get; set; }
        public string CancelControlID { get; set; }

        public void Show()
        {
            exibir = true;
        }

        public void Hide()
        {
            exibir = false;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control popup = achaControle(PopupControlID);
            if (!Enabled || popup == null || atributos(popup) == null)
                return;
            // The whole style is written at once: Mono's CssStyleCollection runs keys together when one is set after
            // view state tracking starts.
            string estilo = "";
            foreach (string chave in atributos(popup).CssStyle.Keys)
                if (Array.IndexOf(CHAVES_ESTILO, chave.ToLower()) < 0)
                    estilo += chave + ":" + atributos(popup).CssStyle[chave] + ";";
            atributos(popup)["style"] = estilo + "position:fixed;left:50%;top:50%;transform:translate(-50%,-50%);z-index:10001;display:" + (exibir ? "block" : "none");
            string mostra = "document.getElementById('" + popup.ClientID + "').style.display=document.getElementById('" + ClientID + "').style.display=";
            // The script also shows it when a partial postback leaves the popup outside the panels it refreshes.
            if (exibir && popup.Visible)
                ScriptManager.RegisterStartupScript(Page, typeof(ModalPopupExtender), ClientID, mostra + "'block';", true);
            acrescentaOnClick(achaControle(TargetControlID), mostra + "'block';return false;");
            acrescentaOnClick(achaControle(OkControlID), mostra + "'none';return false;");
            acrescentaOnClick(achaControle(CancelControlID), mostra + "'none';return false;");
        }

        // The background that covers the page while the popup shows.
        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Style, "position:fixed;left:0;top:0;width:100%;height:100%;z-index:10000;background:rgba(0,0,0,0.4);display:" + (exibir && Enabled ? "block" : "none"));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.RenderEndTag();
        }
    }

    public class ConfirmButtonExtender : ExtenderControlBase
    {
        public string ConfirmText { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            acrescentaOnClick(achaControle(TargetControlID), "if(!confirm('" + (ConfirmText ?? "").Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "").Replace("\n", "\\n") + "'))return false;", Enabled);
        }
    }

    // The browser's own text box takes the date; the page reads it in the format it expects.
    public class CalendarExtender : ExtenderControlBase
    {
        public string Format { get; set; }
    }
}
