/*
 * Produces the static HTML the visual designer shows for a ComboBox. A nested template of {Token}
 * placeholders is expanded by successive StringBuilder.Replace calls and filled from the control's
 * properties. Only the main select, with its SelectedText option, and the show image are drawn.
 * The second panel's search pieces are replaced with nothing, and that panel stays hidden.
 */
using System;
using System.Text;
using System.Web.UI.Design;
using Cooperator.Framework.Web.Controls;

namespace Cooperator.Framework.Web.Controls {
  public class ComboBoxDesigner : ControlDesigner {

    public override string GetDesignTimeHtml()
    {
      ComboBox control = (ComboBox)Component;

      StringBuilder sb = new StringBuilder("<div id=\"{Id}\" style=\"display:inline;\"> {Enter}<div id=\"{Id}SubDiv1\" style=\"display:inline\"><table cellspacing=\"0\" cellpadding=\"0\" border=\"0\"><tr><td>{PrincipalCombo}</td><td onclick=\"ComboCtrlButton1('{Id}');\">{ImageShow}</td></tr></table></div>{Enter}<div id=\"{Id}SubDiv2\" style=\"display:none\"><table cellspacing=\"0\" cellpadding=\"0\" border=\"0\"><tr><td>{SearchCombo}</td><td>{InputBox}</td><td onclick=\"ComboCtrlButton2('{Id}');\">{ImageOk}</td><td onclick=\"ComboCtrlButton3('{Id}');\" >{ImageCancel}</td></tr></table>{HiddenBoxTemplate}{HiddenBoxMustRaiseQueryTemplate}</div>{Enter}</div>");

      // The inserted fragments carry tokens of their own ({Id}, {Enter}, {ImageShowUrl}, and class
      // and style tokens), so these inserts must run before the generic replacements below;
      // replacing {Id} or {Enter} earlier would leave raw tokens in the output.
      sb.Replace("{PrincipalCombo}", "<div id=\"{Id}Principal\">{Enter}<?xml version=\"1.0\" encoding=\"utf-8\" ?>{Enter}<select id=\"{Id}Choice\" {ClassPrincipalCombo} {PrincipalComboStyle} tabindex=\"{TabIndex}\">{Enter}<option value=\"-1\">{InitialText}</option>{Enter}</select>{Enter}</div>");
      sb.Replace("{InitialText}", control.SelectedText);
      sb.Replace("{ImageShow}", "<img {ClassImageShow} alt=\"{ImageShowAltText}\" src=\"{ImageShowUrl}\" style=\"cursor: hand;\"/>{Enter}");
      sb.Replace("{ImageShowUrl}", control.GetImageShowUrl());
      sb.Replace("{ImageShowAltText}", "Consultar");
      sb.Replace("{HiddenBoxTemplate}", "");
      sb.Replace("{HiddenBoxMustRaiseQueryTemplate}", "");
      sb.Replace("{SearchCombo}", "");
      sb.Replace("{InputBox}", "");
      sb.Replace("{ImageOk}", "");
      sb.Replace("{ImageCancel}","");

      sb.Replace("{PrincipalComboStyle}", control.GetSkinnedStyle(control.Width));
      sb.Replace("{SearchComboStyle}", control.GetSkinnedStyle(control.SearchComboWidth));
      sb.Replace("{TextToSearchTextBoxStyle}", control.GetSkinnedStyle(control.TextBoxWidth));

      sb.Replace("{CssClass}", "");
      // Empties the token, leaving tabindex="" in the design-time markup.
      sb.Replace("{TabIndex}", "");
      sb.Replace("{Id}", control.ClientID);
      sb.Replace("{Enter}", "\r\n");

      // A null class yields no attribute at all, while an empty string still yields class="".
      if (control.CssClassImageShow == null) { sb.Replace("{ClassImageShow}", ""); }
      else { sb.Replace("{ClassImageShow}", string.Format("class=\"{0}\"", control.CssClassImageShow)); }

      if (control.CssClass == null) { sb.Replace("{ClassPrincipalCombo}", ""); }
      else { sb.Replace("{ClassPrincipalCombo}", string.Format("class=\"{0}\"", control.CssClass)); }

      return sb.ToString();
    }
    /// <summary>
    /// Turns off the design-time size handles.
    /// </summary>
    public override bool AllowResize
    {
      get { return false; }
    }
  }
}
