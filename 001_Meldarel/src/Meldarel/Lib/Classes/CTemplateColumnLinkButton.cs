/*
 * Builds GridView template cells in code, one instance for each column and template type. A header
 * cell gets a Label showing the column name; an item cell gets a LinkButton whose text,
 * CommandName and CommandArgument are filled at data-binding time from two fields of the row's
 * data item. Footer and all other template types add nothing.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Meldarel.Lib.Classes
{
    public class CTemplateColumnLinkButton : ITemplate
    {
        private ListItemType _templateType;
        private string _idTemplateObject;
        private string _columnName;
        private string _fieldArgument;
        private string _commandName;

        /// <summary>
        /// columnName serves as both the header text and the data field read for the link text;
        /// fieldArgument names the field that becomes the CommandArgument.
        /// </summary>
        public CTemplateColumnLinkButton(ListItemType type, string idTemplateObject, string columnName, string fieldArgument, string commandName)
        {
            this._idTemplateObject = idTemplateObject;
            this._templateType = type;
            this._columnName = columnName;
            this._fieldArgument = fieldArgument;
            this._commandName = commandName;
        }

        // The ITemplate interface requires that you implement InstantiateIn.
        public void InstantiateIn(System.Web.UI.Control container)
        {
            switch (_templateType)
            {

                case ListItemType.Header:
                    Label lblTitulo = new Label();
                    lblTitulo.Text = _columnName;
                    container.Controls.Add(lblTitulo);
                    break;

                case ListItemType.Item:
                    LinkButton lkbSelecionado = new LinkButton();
                    // Every item row gets this same ID; the controls stay distinct on the page
                    // because each GridViewRow is its own naming container.
                    lkbSelecionado.ID = this._idTemplateObject;
                    // The handler runs once per row when that row is bound, which is the first
                    // point where the row's data item can be read.
                    lkbSelecionado.DataBinding += new EventHandler(this.lkbSelecionadoDataBinding);
                    lkbSelecionado.Font.Underline = false;
                    lkbSelecionado.ForeColor = Color.FromArgb(51, 100, 202);
                    container.Controls.Add(lkbSelecionado);
                    break;
                case ListItemType.Footer:
                default:
                    //NADA
                    break;
            }
        }

        // When DataBinding occurs, fills the link button's text and command from the row's data item.
        private void lkbSelecionadoDataBinding(Object sender, EventArgs e)
        {
            LinkButton lkbSelecionado = (LinkButton)sender;

            // The link button lives inside a GridViewRow, its naming container.
            System.Web.UI.WebControls.GridViewRow container = (System.Web.UI.WebControls.GridViewRow)lkbSelecionado.NamingContainer;
            // DataBinder.Eval looks the field up by name at run time, so a name missing from the
            // data item throws during binding rather than at compile time.
            Object valorCampo = DataBinder.Eval(container.DataItem, this._columnName);
            Object valorCommCdArg = DataBinder.Eval(container.DataItem, this._fieldArgument);

            // When the argument field is DBNull, the button keeps its empty text and no command,
            // so that cell shows nothing clickable.
            if (valorCommCdArg != System.DBNull.Value)
            {
                lkbSelecionado.Text = valorCampo.ToString();
                lkbSelecionado.CommandName = this._commandName;
                lkbSelecionado.CommandArgument = valorCommCdArg.ToString();
            }
        }
    }
}
