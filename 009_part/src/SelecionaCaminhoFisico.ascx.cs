/*
 * Folder and file picker shown in a modal popup. The first request loads the drive list and a C:\
 * root node, and tree nodes fill in only as they expand. Selecting a node copies its value into a
 * browse box, and the select button copies that value into TxtCaminho, which Caminho exposes.
 * Almost every handler calls Show again, so the popup stays open across postbacks.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

public partial class SelecionaCaminhoFisico : System.Web.UI.UserControl
{
    public string Caminho
    {
        get
        {
            return TxtCaminho.Text;
        }
        set
        {
            TxtCaminho.Text = value;
        }
    }

    /// <summary>
    /// Width is in whole pixels: the getter truncates the unit's value, and the setter always
    /// writes a pixel unit.
    /// </summary>
    public int Width
    {
        get
        {
            return (int)TxtCaminho.Width.Value;
        }
        set
        {
            TxtCaminho.Width = System.Web.UI.WebControls.Unit.Pixel(value);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            populaDropDrivers();
            TreeNode root = new TreeNode("C:\\", "C:\\");
            root.PopulateOnDemand = true;
            TreeView1.Nodes.Add(root);
            TreeView1.CollapseAll();
        }
        error.Visible = false;
        // These handlers are attached in code rather than in markup, so they must be added on
        // every request, postbacks included, or expansion and selection would not reach them.
        TreeView1.TreeNodeExpanded += new System.Web.UI.WebControls.TreeNodeEventHandler(TreeView1_TreeNodeExpanded);
        TreeView1.SelectedNodeChanged += new EventHandler(TreeView1_SelectedNodeChanged);
        
    }

    protected void populaDropDrivers()
    {
        foreach (DriveInfo drive in System.IO.DriveInfo.GetDrives())
        {
            DropEscolheUnidade.Items.Add(new ListItem(drive.Name, drive.Name));
        }
        // Pre-selects C:\ to match the root node that the first load adds.
        DropEscolheUnidade.Items.FindByValue("C:\\").Selected = true;
    }

    private void TreeView1_SelectedNodeChanged(Object sender, EventArgs e)
    {
        _browseTextBox.Text = TreeView1.SelectedValue;
        ModalPopupExtender1.Show();
    }

    protected void TreeView1_TreeNodeCollapsed(Object sender, TreeNodeEventArgs e)
    {
        ModalPopupExtender1.Show();
    }

    private void TreeView1_TreeNodeExpanded(Object sender, TreeNodeEventArgs e)
    {
        // Only directory nodes have values ending in a backslash. File values do not, so expanding
        // a file node adds nothing.
        if (e.Node.Value.EndsWith("\\"))
        {
            AddNodes(e.Node.Value, e.Node);
        }
        ModalPopupExtender1.Show();
    }

    private TreeNode AddNodes(String path, TreeNode parentNode)
    {
        Browsing.FileList fileList = new Browsing.FileList(path, "*.*");
        TreeNode baseNode = new TreeNode(path, path);
        TreeNode newNode;
        string newPath;

        for (int i = 0; i < fileList.Directories.Length; i++)
        {
            newPath = fileList.Directories[i];
            // PopulateOnDemand loads each folder's children only when it is expanded. Values
            // repeat the separator: parent "C:\" and folder "Temp" give "C:\\Temp\", and the
            // select button passes the value through Muda2ContraBarrasParaSomente1 before storing
            // it.
            newNode = new TreeNode(newPath, path + "\\" + newPath + "\\");
            newNode.PopulateOnDemand = true;
            newNode.Target = "_blank";
            parentNode.ChildNodes.Add(newNode);
        }

        foreach (String fileName in fileList.Files)
        {
            TreeNode fileNode = new TreeNode(fileName, (path + "\\" + fileName));
            parentNode.ChildNodes.Add(fileNode);
        }
        ModalPopupExtender1.Show();
        return baseNode;
    }

    /// <summary>
    /// Reports whether the browse box names an existing item. An empty box counts as valid. A value
    /// with no dot and no trailing slash gets a separator, a backslash when it starts with \ or
    /// contains :\ and a / otherwise, and is then checked as a directory. A dot after the first
    /// character means a file check, and anything else is accepted. Example: "C:\Temp" becomes
    /// "C:\Temp\" and returns Directory.Exists.
    /// </summary>
    private bool UpdateBrowseTextBoxWithSlash()
    {
        if (_browseTextBox.Text.Length != 0)
        {
            if ((-1 == _browseTextBox.Text.LastIndexOf(".")) &&
               (!_browseTextBox.Text.Substring(_browseTextBox.Text.Length - 1, 1).Equals("/")) &&
               (!_browseTextBox.Text.Substring(_browseTextBox.Text.Length - 1, 1).Equals("\\")))
            {
                if ((_browseTextBox.Text.Substring(0, 1).Equals("\\")) || (-1 != _browseTextBox.Text.IndexOf(":\\")))
                {
                    _browseTextBox.Text += "\\";
                }
                else
                {
                    _browseTextBox.Text += "/";
                }
                return Directory.Exists(_browseTextBox.Text);
            }
            else
            {
                if (_browseTextBox.Text.LastIndexOf(".") > 0)
                {
                    return File.Exists(_browseTextBox.Text);
                }
            }
        }
        ModalPopupExtender1.Show();
        return true;
    }

    protected void BtSelecionarCaminho_Click(object sender, EventArgs e)
    {
        PlSelecionarCaminho.Visible = true;
        ModalPopupExtender1.Show();
    }

    protected void _selectButton_Click(object sender, ImageClickEventArgs e)
    {
        TxtCaminho.Text = Meldarel.Lib.cTelveTro.Muda2ContraBarrasParaSomente1(_browseTextBox.Text);      
    }

    protected void DropEscolheUnidade_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The tree is rebuilt from the chosen drive only if the browse box passes the check.
        // Otherwise the tree stays empty and the error label shows.
        TreeView1.Nodes.Clear();
            if (UpdateBrowseTextBoxWithSlash())
            {
                TreeNode root = new TreeNode(DropEscolheUnidade.SelectedValue, DropEscolheUnidade.SelectedValue);
                root.PopulateOnDemand = true;
                TreeView1.Nodes.Add(root);
                TreeView1.CollapseAll();
            }
            else
            {
                error.Visible = true;
                error.Text = "Please Enter valid path";
            }
        ModalPopupExtender1.Show();

    }
}
