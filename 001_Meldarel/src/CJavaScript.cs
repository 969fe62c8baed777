/*
 * Builds small client-side scripts that show, hide, relabel or disable controls on report pages,
 * depending on a drop-down selection or on checkbox-list state. Each method assembles a JavaScript
 * function in a StringBuilder and embeds the ClientID of each server control so the script can
 * find the rendered element. It then registers the function on the page as a script block and
 * wires it to a client event through the triggering control's Attributes. The functions are named
 * readlist or readlist2 and are registered under the keys Target or Target2, so pages that call
 * more than one of these methods share those names. The scripts run only when their event fires,
 * so what the page shows on first load comes from the server-side markup.
 */
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

public class CJavaScript
{
    /// <summary>
    /// The script reads d2 through its rendered ClientID but reaches the tab container through the
    /// client variable tabContainer1, which must exist on the page when readlist runs. Selected
    /// index 0 hides tab 3 and shows tab 2, index 1 does the reverse, and any other index shows
    /// both tabs, so tabs 2 and 3 are never hidden at the same time.
    /// </summary>
    public void Relatorio3_javascript(System.Web.UI.Page rels, DropDownList d2, AjaxControlToolkit.TabContainer tc)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("function readlist(){");
        sb.Append("var Control=document.getElementById('" + d2.ClientID + "');");     
        sb.Append("var Control2=tabContainer1.control;");      
        sb.Append("if(Control.selectedIndex == '0'){");       
        sb.Append("Control2.get_tabs()[3].set_visible(false);");
        sb.Append("Control2.get_tabs()[2].set_visible(true);");
        sb.Append("} ");
        sb.Append("   else if(Control.selectedIndex == '1'){ ");
        sb.Append("Control2.get_tabs()[2].set_visible(false);");
        sb.Append("Control2.get_tabs()[3].set_visible(true);");
        sb.Append("} ");
        sb.Append("    else{ ");
        sb.Append("Control2.get_tabs()[2].set_visible(true);");
        sb.Append("Control2.get_tabs()[3].set_visible(true);");
        sb.Append("} ");
        sb.Append("} ");
        // With addScriptTags set to true the script is wrapped in script tags. The page emits one
        // block per type and key, so if a second method registers Target on the same page, only
        // the first readlist is kept.
        rels.ClientScript.RegisterClientScriptBlock(this.GetType(), "Target", sb.ToString(), true);
        // The onchange handler runs only when the user changes the selection, so the tabs stay as
        // rendered until that first change.
        d2.Attributes.Add("onchange", "readlist();");
    }

    /// <summary>
    /// Selected index 1 hides l1, t1 and i4 and gives l8 a different caption, and any other index
    /// restores them, so the three controls are always shown or hidden together.
    /// </summary>
    public void Relatorio6_javascript(System.Web.UI.Page rels, DropDownList d1, Label l8, Label l1, TextBox t1, TextBox t2, ImageButton i4)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("function readlist(){");
        sb.Append("var Control=document.getElementById('" + d1.ClientID + "');");
        sb.Append("if(Control.selectedIndex == '1'){");
        sb.Append("document.getElementById('" + l1.ClientID + "').style.visibility='hidden';"); 
        sb.Append("document.getElementById('" + l8.ClientID + "').innerText='Data Limite de Atraso:';");
        sb.Append("document.getElementById('" + t1.ClientID + "').style.visibility='hidden';");
        sb.Append("document.getElementById('" + i4.ClientID + "').style.visibility='hidden';");
        // While t1 is hidden it is given a fixed date, so a value still posts back even though the
        // user cannot see the field. The else branch empties t1 again, and t2 is cleared in both
        // branches, so every switch starts with an empty t2.
        sb.Append("document.getElementById('" + t1.ClientID + "').value='01/01/2000';");
        sb.Append("document.getElementById('" + t2.ClientID + "').value='';");
        sb.Append("} ");
        sb.Append("    else{ ");
        sb.Append("document.getElementById('" + l1.ClientID + "').style.visibility='visible';"); 
        sb.Append("document.getElementById('" + l8.ClientID + "').innerText='Vencimento:';");
        sb.Append("document.getElementById('" + t1.ClientID + "').style.visibility='visible';");
        sb.Append("document.getElementById('" + i4.ClientID + "').style.visibility='visible';");
        sb.Append("document.getElementById('" + t1.ClientID + "').value='';");
        sb.Append("document.getElementById('" + t2.ClientID + "').value='';");
        sb.Append("}  ");
        sb.AppendLine("}");                
        rels.ClientScript.RegisterClientScriptBlock(this.GetType(), "Target", sb.ToString(), true);
        d1.Attributes.Add("onchange", "readlist();");
    }

    /// <summary>
    /// c4 is shown only when index 1 is selected; every other index, including 0, hides it.
    /// </summary>
    public void Relatorio12_javascript(System.Web.UI.Page rels, DropDownList d3, CheckBoxList c4)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("function readlist(){");
        sb.Append("var Control=document.getElementById('" + d3.ClientID + "');");
        sb.Append("if(Control.selectedIndex == '1'){");
        sb.Append("document.getElementById('" + c4.ClientID + "').style.visibility='visible';");
        sb.Append("} ");
        sb.Append("    else{ ");
        sb.Append("document.getElementById('" + c4.ClientID + "').style.visibility='hidden';");        
        sb.Append("}  ");
        sb.AppendLine("}");
        rels.ClientScript.RegisterClientScriptBlock(this.GetType(), "Target", sb.ToString(), true);
        d3.Attributes.Add("onchange", "readlist();");
    }

    /// <summary>
    /// Two independent functions are registered under different keys, Target and Target2, so both
    /// blocks are emitted: readlist runs on clicks in chk and readlist2 on clicks in chk4.
    /// </summary>
    public void Relatorio24_javascript(System.Web.UI.Page rels, CheckBoxList chk, CheckBoxList chk4, DropDownList d1, DropDownList d2, Label l4, Image i4, Image i7)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("function readlist(){");
        sb.Append("var Control=document.getElementById('" + chk.ClientID + "');");
        sb.Append("var NestedLabels;");
        sb.Append("var NestedLabels2;");
        // A CheckBoxList renders each item as an input with its label, so the two collections are
        // indexed by item position. For example, unchecking item 3 hides the box and label of item
        // 4, and checking it shows them again.
        sb.Append("NestedLabels = Control.getElementsByTagName('input');");
        sb.Append("NestedLabels2 = Control.getElementsByTagName('label');");
        sb.Append("if(NestedLabels[3].checked == false){");
        sb.Append("NestedLabels[4].style.visibility='hidden'; ");
        sb.Append("NestedLabels2[4].style.visibility='hidden'; ");
        sb.Append("} ");
        sb.Append("    else{ ");
        sb.Append("NestedLabels[4].style.visibility='visible'; ");
        sb.Append("NestedLabels2[4].style.visibility='visible'; ");
        sb.Append("}  ");
        sb.AppendLine("}");
        rels.ClientScript.RegisterClientScriptBlock(this.GetType(), "Target", sb.ToString(), true);
        // onclick is set on the list container, so it fires for a click on any item because clicks
        // bubble up from the checkboxes.
        chk.Attributes.Add("onclick", "readlist();");

        StringBuilder sb2 = new StringBuilder();
        sb2.AppendLine("function readlist2(){");
        sb2.Append("var Control=document.getElementById('" + chk4.ClientID + "');"); 
        sb2.Append("var NestedLabels;");
        sb2.Append("NestedLabels = Control.getElementsByTagName('input');");
        sb2.Append("var Control2=document.getElementById('" + chk.ClientID + "');"); 
        sb2.Append("NestedLabels2 = Control2.getElementsByTagName('input');");
        sb2.Append("NestedLabels3 = Control2.getElementsByTagName('label');");
        // When chk4's first item is checked, items 3, 4, 6 and 7 of chk are hidden, item 0 gets
        // another label text, d1 is disabled, and d2, l4, i4 and i7 are hidden; unchecking
        // reverses each step. Hiding an item does not change its checked state. readlist runs on
        // any click in chk and sets item 4 from item 3's state, so such a click can show item 4
        // again while this branch has it hidden.
        sb2.Append("if(NestedLabels[0].checked == true){");
        sb2.Append("NestedLabels2[3].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[3].style.visibility='hidden'; ");
        sb2.Append("NestedLabels2[4].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[4].style.visibility='hidden'; ");
        sb2.Append("NestedLabels2[6].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[6].style.visibility='hidden'; ");
        sb2.Append("NestedLabels2[7].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[7].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[0].innerText='Quebra Página por Banco'; ");
        // A disabled select is not submitted with the form, so d1's value does not post back while
        // the first chk4 item is checked.
        sb2.Append("document.getElementById('" + d1.ClientID + "').disabled = true;");
        sb2.Append("document.getElementById('" + d2.ClientID + "').style.visibility='hidden';"); 
        sb2.Append("document.getElementById('" + l4.ClientID + "').style.visibility='hidden';");
        sb2.Append("document.getElementById('" + i4.ClientID + "').style.visibility='hidden';");
        sb2.Append("document.getElementById('" + i7.ClientID + "').style.visibility='hidden';");
        sb2.Append("} ");
        sb2.Append("else{ ");
        sb2.Append("NestedLabels2[3].style.visibility='visible'; ");
        sb2.Append("NestedLabels3[3].style.visibility='visible'; ");
        sb2.Append("NestedLabels2[4].style.visibility='visible'; ");
        sb2.Append("NestedLabels3[4].style.visibility='visible'; ");
        sb2.Append("NestedLabels2[6].style.visibility='visible'; ");
        sb2.Append("NestedLabels3[6].style.visibility='visible'; ");
        sb2.Append("NestedLabels2[7].style.visibility='visible'; ");
        sb2.Append("NestedLabels3[7].style.visibility='visible'; ");
        sb2.Append("NestedLabels3[0].innerText='Lista Comissão = 0'; ");
        sb2.Append("document.getElementById('" + d1.ClientID + "').disabled = false;");
        sb2.Append("document.getElementById('" + d2.ClientID + "').style.visibility='visible';");
        sb2.Append("document.getElementById('" + d2.ClientID + "').style.visibility='visible';"); 
        sb2.Append("document.getElementById('" + l4.ClientID + "').style.visibility='visible';");
        sb2.Append("document.getElementById('" + i4.ClientID + "').style.visibility='visible';");
        sb2.Append("document.getElementById('" + i7.ClientID + "').style.visibility='visible';");
        sb2.Append("}  ");
        sb2.AppendLine("}");
        rels.ClientScript.RegisterClientScriptBlock(this.GetType(), "Target2", sb2.ToString(), true);
        chk4.Attributes.Add("onclick", "readlist2();");
    }

    /// <summary>
    /// This method also defines readlist2 under Target2, so only one of it and
    /// Relatorio24_javascript takes effect on a page. The function runs on blur, when focus leaves
    /// d1, not on every change. Option 1 and option 2 each hide a different set of inputs and
    /// labels, plus d2. No branch shows anything again, so hidden elements stay hidden until the
    /// page is rendered anew, and any other option changes nothing.
    /// </summary>
    public void Relatorio23_javascript(System.Web.UI.Page rels, CheckBoxList chk, CheckBoxList chk4, DropDownList d1, DropDownList d2, Label l4, Image i4, Image i7)
    {
        StringBuilder sb2 = new StringBuilder();
        sb2.AppendLine("function readlist2(){");
        sb2.Append("var Control=document.getElementById('" + d1.ClientID + "');");
        sb2.Append("var NestedLabels;");
        // d1 is a DropDownList, so the indexed checks below read its option elements.
        sb2.Append("NestedLabels = Control.getElementsByTagName('option');");
        sb2.Append("var Control2=document.getElementById('" + chk.ClientID + "');"); 
        sb2.Append("NestedLabels2 = Control2.getElementsByTagName('input');");
        sb2.Append("NestedLabels3 = Control2.getElementsByTagName('label');");
        // The input and label indices are listed separately, so each line hides only the one
        // element it names.
        sb2.Append("if(NestedLabels[1].selected == true){");
        sb2.Append("NestedLabels2[5].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[6].style.visibility='hidden'; ");
        sb2.Append("NestedLabels2[7].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[10].style.visibility='hidden'; ");
        sb2.Append("document.getElementById('" + d2.ClientID + "').style.visibility='hidden';");
        sb2.Append("} else if(NestedLabels[2].selected == true){");
        sb2.Append("NestedLabels2[1].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[2].style.visibility='hidden'; ");
        sb2.Append("NestedLabels2[3].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[5].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[6].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[7].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[9].style.visibility='hidden'; ");
        sb2.Append("NestedLabels3[10].style.visibility='hidden'; ");
        sb2.Append("document.getElementById('" + d2.ClientID + "').style.visibility='hidden';");
        sb2.Append("} ");
        sb2.AppendLine("}");
        rels.ClientScript.RegisterClientScriptBlock(this.GetType(), "Target2", sb2.ToString(), true);
        d1.Attributes.Add("onBlur", "readlist2();");
    }
}
