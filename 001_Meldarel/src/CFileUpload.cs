using System.Drawing;
using System.Web.UI.WebControls;

/// <summary>
/// Desabilita o envio de arquivos: o estado e a cor mudam juntos, como em CTextBox.
/// </summary>
public class CFileUpload
{
    public CFileUpload()
    {}

    public static void desabilitaFileUpload(FileUpload _upload)
    {
        _upload.Enabled = false;
        _upload.BackColor = ColorTranslator.FromHtml("#f8f8f8");
        _upload.ForeColor = ColorTranslator.FromHtml("#5f5f5f");
    }
}
