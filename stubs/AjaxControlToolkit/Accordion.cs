// Stand-in for AjaxControlToolkit's Accordion and AccordionPane (no registry serves the toolkit), in plain HTML:
// each pane renders its header and its content, only the selected pane's content shown; a header click shows
// its pane in the browser and the next postback reads it into SelectedIndex. The panes are no naming
// containers, so Accordion.FindControl reaches the controls in them.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class Accordion : Abas
    {
        private AccordionPaneCollection panes;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public AccordionPaneCollection Panes
        {
            get { return panes ?? (panes = new AccordionPaneCollection(this)); }
        }

        public int SelectedIndex
        {
            get { return Indice; }
            set { Indice = value; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            campoIndice(writer, SelectedIndex);
            for (int i = 0; i < Panes.Count; i++)
            {
                if (!Panes[i].Visible)
                    continue;
                cabecalho(writer, i, Panes.Count, i == SelectedIndex, null, null);
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                Panes[i].renderParte(writer, true);
                writer.RenderEndTag();
                inicioConteudo(writer, i, i == SelectedIndex, null);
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
