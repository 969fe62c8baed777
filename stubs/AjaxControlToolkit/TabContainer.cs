// Stand-in for AjaxControlToolkit's TabContainer and TabPanel (no registry serves the toolkit), in plain HTML.
// Every tab panel renders, the inactive ones with display:none, so their controls keep their posted values; a
// header click shows its panel in the browser and writes its index to a hidden field, which the next postback
// reads into ActiveTabIndex.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(typeof(TabPanel))]
    public class TabContainer : Abas
    {
        public int ActiveTabIndex
        {
            get { return Indice; }
            set { Indice = value; }
        }

        public TabPanel ActiveTab
        {
            get { return abas().ElementAtOrDefault(ActiveTabIndex); }
            set { ActiveTabIndex = abas().IndexOf(value); }
        }

        private List<TabPanel> abas()
        {
            return Controls.OfType<TabPanel>().ToList();
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            List<TabPanel> lista = abas();
            int ativa = ActiveTabIndex;
            if (ativa < 0 || ativa >= lista.Count || !lista[ativa].Visible)
                ativa = lista.FindIndex(a => a.Visible);
            campoIndice(writer, ativa);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "ajax__tab_header");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            for (int i = 0; i < lista.Count; i++)
            {
                if (!lista[i].Visible)
                    continue;
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
                cabecalho(writer, i, lista.Count, i == ativa, "ajax__tab_tab", "ajax__tab_active");
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                lista[i].renderCabecalho(writer);
                writer.RenderEndTag();
                writer.Write(" ");
            }
            writer.RenderEndTag();
            for (int i = 0; i < lista.Count; i++)
            {
                if (!lista[i].Visible)
                    continue;
                inicioConteudo(writer, i, i == ativa, "ajax__tab_body");
                lista[i].RenderControl(writer);
                writer.RenderEndTag();
            }
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class TabPanel : WebControl, INamingContainer
    {
        private int fimCabecalho;

        public string HeaderText { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(TabPanel))]
        [TemplateInstance(TemplateInstance.Single)]
        [Browsable(false)]
        public ITemplate HeaderTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(TabPanel))]
        [TemplateInstance(TemplateInstance.Single)]
        [Browsable(false)]
        public ITemplate ContentTemplate { get; set; }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        // Both templates go into this panel: the header's controls first, then the content's.
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Controls.Clear();
            if (HeaderTemplate != null)
                HeaderTemplate.InstantiateIn(this);
            fimCabecalho = Controls.Count;
            if (ContentTemplate != null)
                ContentTemplate.InstantiateIn(this);
        }

        internal void renderCabecalho(HtmlTextWriter writer)
        {
            if (HeaderTemplate == null)
                writer.WriteEncodedText(HeaderText ?? "");
            for (int i = 0; i < fimCabecalho; i++)
                Controls[i].RenderControl(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            for (int i = fimCabecalho; i < Controls.Count; i++)
                Controls[i].RenderControl(writer);
        }
    }

    // What TabContainer and Accordion share: the index of the shown part, kept in view state and posted back in a
    // hidden field, the one client function that shows a part, and the HTML of headers and parts.
    public abstract class Abas : WebControl, INamingContainer, IPostBackDataHandler
    {
        private const string SCRIPT = "function ajaxToolkitMostra(id,i,n,c1,c2){document.getElementById(id+'_indice').value=i;" +
            "for(var k=0;k<n;k++){var p=document.getElementById(id+'_'+k);if(p)p.style.display=k==i?'':'none';" +
            "var h=document.getElementById(id+'_cab'+k);if(h&&c2)h.className=k==i?c2:c1;}return false;}";

        internal Abas()
        {
        }

        protected int Indice
        {
            get { return ViewState["Indice"] == null ? 0 : (int)ViewState["Indice"]; }
            set { ViewState["Indice"] = value; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        /// <summary>
        /// LoadPostData always returns false, so the page never calls RaisePostDataChangedEvent and
        /// a tab switch on postback raises no event. The toolkit's TabContainer reports a changed
        /// tab through its ActiveTabChanged event, which this stub does not declare.
        /// </summary>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int indice;
            if (int.TryParse(postCollection[postDataKey], out indice))
                Indice = indice;
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Through ScriptManager, so that an UpdatePanel's partial postback also carries it.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(Abas), "mostra", SCRIPT, true);
        }

        // The hidden field is named after the control, so the postback hands its value to LoadPostData.
        protected void campoIndice(HtmlTextWriter writer, int indice)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_indice");
            writer.AddAttribute(HtmlTextWriterAttribute.Value, indice.ToString());
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }

        protected void cabecalho(HtmlTextWriter writer, int i, int n, bool ativo, string classe, string classeAtivo)
        {
            string css = ativo && !string.IsNullOrEmpty(classeAtivo) ? classeAtivo : classe;
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_cab" + i);
            if (!string.IsNullOrEmpty(css))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, css);
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "ajaxToolkitMostra('" + ClientID + "'," + i + "," + n + ",'" + classe + "','" + classeAtivo + "');return false;");
        }

        protected void inicioConteudo(HtmlTextWriter writer, int i, bool ativo, string classe)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_" + i);
            if (!string.IsNullOrEmpty(classe))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, classe);
            if (!ativo)
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
        }
    }
}
