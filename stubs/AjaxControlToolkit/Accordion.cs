// Stand-in for AjaxControlToolkit's Accordion and AccordionPane (no registry serves the toolkit), in plain HTML:
// each pane renders its header and its content, only the selected pane's content shown; a header click shows
// its pane in the browser and the next postback reads it into SelectedIndex. The panes are no naming
// containers, so Accordion.FindControl reaches the controls in them.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class Accordion : WebControl, INamingContainer, IPostBackDataHandler
    {
        private AccordionPaneCollection panes;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public AccordionPaneCollection Panes
        {
            get { return panes ?? (panes = new AccordionPaneCollection(this)); }
        }

        public int SelectedIndex
        {
            get { return ViewState["SelectedIndex"] == null ? 0 : (int)ViewState["SelectedIndex"]; }
            set { ViewState["SelectedIndex"] = value; }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int indice;
            if (int.TryParse(postCollection[postDataKey], out indice))
                SelectedIndex = indice;
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Abas.registra(Page);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            Abas.campoIndice(writer, this, SelectedIndex);
            for (int i = 0; i < Panes.Count; i++)
            {
                if (!Panes[i].Visible)
                    continue;
                Abas.cabecalho(writer, this, i, Panes.Count, i == SelectedIndex, null, null);
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                Panes[i].renderParte(writer, true);
                writer.RenderEndTag();
                Abas.inicioConteudo(writer, this, i, i == SelectedIndex, null);
                Panes[i].renderParte(writer, false);
                writer.RenderEndTag();
            }
        }
    }

    public class AccordionPaneCollection : Collection<AccordionPane>
    {
        private readonly Accordion dono;

        internal AccordionPaneCollection(Accordion dono)
        {
            this.dono = dono;
        }

        protected override void InsertItem(int index, AccordionPane item)
        {
            base.InsertItem(index, item);
            dono.Controls.AddAt(index, item);
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class AccordionPane : WebControl
    {
        private int fimCabecalho;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(Accordion))]
        [TemplateInstance(TemplateInstance.Single)]
        [Browsable(false)]
        public ITemplate Header { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(Accordion))]
        [TemplateInstance(TemplateInstance.Single)]
        [Browsable(false)]
        public ITemplate Content { get; set; }

        // Both templates go into this pane: the header's controls first, then the content's.
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Controls.Clear();
            if (Header != null)
                Header.InstantiateIn(this);
            fimCabecalho = Controls.Count;
            if (Content != null)
                Content.InstantiateIn(this);
        }

        internal void renderParte(HtmlTextWriter writer, bool cabecalho)
        {
            for (int i = cabecalho ? 0 : fimCabecalho; i < (cabecalho ? fimCabecalho : Controls.Count); i++)
                Controls[i].RenderControl(writer);
        }
    }
}
