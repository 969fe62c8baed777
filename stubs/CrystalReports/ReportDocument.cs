// Stand-in for the Crystal Reports runtime (a report renderer that no registry serves).
// It holds only the members the project calls. Load checks that the .rpt file exists and keeps its path;
// the .rpt layout is not read. An export writes what the code gave the report: parameter values,
// formula texts and each table's columns and rows, as a plain text PDF or, for Word and Excel, an HTML table.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.UI.WebControls;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        PortableDocFormat,
        WordForWindows,
        Excel
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private DataSet dados;
        private readonly List<KeyValuePair<string, object>> parametros = new List<KeyValuePair<string, object>>();

        public ReportDocument()
        {
            DataDefinition = new DataDefinition();
            ReportOptions = new ReportOptions();
        }

        public string FileName { get; set; }

        public DataDefinition DataDefinition { get; private set; }

        public ReportOptions ReportOptions { get; private set; }

        public void Load(string filename)
        {
            if (!File.Exists(filename))
                throw new FileNotFoundException("Arquivo de relatório não encontrado: " + filename, filename);
            FileName = filename;
        }

        // The report keeps a copy, as the data is taken in at this call.
        public void SetDataSource(DataSet dataSet)
        {
            dados = dataSet.Copy();
        }

        public void SetParameterValue(string name, object val)
        {
            parametros.RemoveAll(p => p.Key == name);
            parametros.Add(new KeyValuePair<string, object>(name, val));
        }

        public Stream ExportToStream(ExportFormatType formatType)
        {
            return new MemoryStream(formatType == ExportFormatType.PortableDocFormat ? montaPdf() : montaHtml());
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            File.WriteAllBytes(fileName, ((MemoryStream)ExportToStream(formatType)).ToArray());
        }

        // The stand-in holds no engine resources; the data stays for the menus' other exports of the same report.
        public void Dispose()
        {
        }

        // Each section: a title and its rows of cells (a table's first row holds its column names).
        private List<KeyValuePair<string, List<string[]>>> montaSecoes()
        {
            var secoes = new List<KeyValuePair<string, List<string[]>>>();
            var linhas = new List<string[]>();
            foreach (var p in parametros)
                linhas.Add(new[] { p.Key, formata(p.Value) });
            secoes.Add(new KeyValuePair<string, List<string[]>>("Parâmetros", linhas));
            linhas = new List<string[]>();
            foreach (var f in DataDefinition.FormulaFields.campos)
                linhas.Add(new[] { f.Key, f.Value.Text });
            secoes.Add(new KeyValuePair<string, List<string[]>>("Fórmulas", linhas));
            if (dados != null)
            {
                foreach (DataTable tabela in dados.Tables)
                {
                    linhas = new List<string[]>();
                    var colunas = new List<string>();
                    foreach (DataColumn coluna in tabela.Columns)
                        colunas.Add(coluna.ColumnName);
                    linhas.Add(colunas.ToArray());
                    foreach (DataRow linha in tabela.Rows)
                        linhas.Add(Array.ConvertAll(linha.ItemArray, formata));
                    secoes.Add(new KeyValuePair<string, List<string[]>>("Tabela " + tabela.TableName + " (" + tabela.Rows.Count + " linhas)", linhas));
                }
            }
            return secoes;
        }

        private static string formata(object valor)
        {
            if (valor is byte[])
                return "[imagem, " + ((byte[])valor).Length + " bytes]";
            return Convert.ToString(valor, CultureInfo.CurrentCulture);
        }

        private byte[] montaHtml()
        {
            return Encoding.UTF8.GetBytes("<html><head><meta charset=\"utf-8\"></head><body>" + montaCorpoHtml() + "</body></html>");
        }

        // The report's title and sections as HTML tables: the Word and Excel exports, and the viewer's page.
        internal string montaCorpoHtml()
        {
            var html = new StringBuilder("<h1>");
            html.Append(System.Web.HttpUtility.HtmlEncode(Path.GetFileName(FileName))).Append("</h1>");
            foreach (var secao in montaSecoes())
            {
                html.Append("<h2>").Append(System.Web.HttpUtility.HtmlEncode(secao.Key)).Append("</h2><table border=\"1\">");
                foreach (var linha in secao.Value)
                {
                    html.Append("<tr>");
                    foreach (var celula in linha)
                        html.Append("<td>").Append(System.Web.HttpUtility.HtmlEncode(celula)).Append("</td>");
                    html.Append("</tr>");
                }
                html.Append("</table>");
            }
            return html.ToString();
        }

        // A plain PDF 1.4: Helvetica text, A4 pages of 66 lines, long lines wrapped at 130 characters.
        private byte[] montaPdf()
        {
            var texto = new List<string> { Path.GetFileName(FileName) };
            foreach (var secao in montaSecoes())
            {
                texto.Add("");
                texto.Add(secao.Key);
                foreach (var linha in secao.Value)
                {
                    string s = string.Join(" | ", linha).Replace("\r", " ").Replace("\n", " ");
                    for (int i = 0; i == 0 || i < s.Length; i += 130)
                        texto.Add(s.Substring(i, Math.Min(130, s.Length - i)));
                }
            }
            var objetos = new List<string> { "<</Type/Catalog/Pages 2 0 R>>", null, "<</Type/Font/Subtype/Type1/BaseFont/Helvetica/Encoding/WinAnsiEncoding>>" };
            var paginas = new StringBuilder();
            for (int inicio = 0; inicio < texto.Count; inicio += 66)
            {
                var conteudo = new StringBuilder("BT /F1 8 Tf 30 810 Td 12 TL\n");
                for (int i = inicio; i < Math.Min(inicio + 66, texto.Count); i++)
                    conteudo.Append('(').Append(texto[i].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(")'\n");
                conteudo.Append("ET");
                objetos.Add("<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]/Resources<</Font<</F1 3 0 R>>>>/Contents " + (objetos.Count + 2) + " 0 R>>");
                paginas.Append(objetos.Count).Append(" 0 R ");
                objetos.Add("<</Length " + conteudo.Length + ">>stream\n" + conteudo + "\nendstream");
            }
            objetos[1] = "<</Type/Pages/Kids[" + paginas + "]/Count " + (objetos.Count - 3) / 2 + ">>";
            var pdf = new StringBuilder("%PDF-1.4\n");
            var posicoes = new List<int>();
            for (int i = 0; i < objetos.Count; i++)
            {
                posicoes.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objetos[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objetos.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int posicao in posicoes)
                pdf.Append(posicao.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<</Size ").Append(objetos.Count + 1).Append("/Root 1 0 R>>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            // One byte a character (Latin-1, which WinAnsiEncoding matches for accented letters), so the offsets hold.
            return Encoding.GetEncoding(28591).GetBytes(pdf.ToString());
        }
    }

    public class DataDefinition
    {
        public DataDefinition()
        {
            FormulaFields = new FormulaFieldDefinitions();
        }

        public FormulaFieldDefinitions FormulaFields { get; private set; }
    }

    public class FormulaFieldDefinitions
    {
        internal readonly SortedDictionary<string, FormulaFieldDefinition> campos = new SortedDictionary<string, FormulaFieldDefinition>();

        // The .rpt layout is not read, so a formula is made the first time the code names it.
        public FormulaFieldDefinition this[string fieldName]
        {
            get
            {
                FormulaFieldDefinition campo;
                if (!campos.TryGetValue(fieldName, out campo))
                    campos[fieldName] = campo = new FormulaFieldDefinition();
                return campo;
            }
        }
    }

    public class FormulaFieldDefinition
    {
        public string Text { get; set; }
    }

    public class ReportOptions
    {
        public bool EnableSaveDataWithReport { get; set; }
    }
}

namespace CrystalDecisions.Web
{
    public delegate void NavigateEventHandler(object source, NavigateEventArgs e);

    public class NavigateEventArgs : EventArgs
    {
    }

    // The viewer the report pages declare: it renders the report handed to it as the HTML of its Word export.
    public class CrystalReportViewer : WebControl
    {
        public event NavigateEventHandler Navigate;

        public object ReportSource { get; set; }

        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            var relatorio = ReportSource as CrystalDecisions.CrystalReports.Engine.ReportDocument;
            if (relatorio != null)
                writer.Write(relatorio.montaCorpoHtml());
        }
    }
}
