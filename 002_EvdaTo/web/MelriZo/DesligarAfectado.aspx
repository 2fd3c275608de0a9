<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelriZo.DesligarAfectado" MasterPageFile="~/Principal.Master" Title="Desligar afectado" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Desligar el afectado de una petición</h3>
    <asp:Panel ID="Panel2" runat="server">
        Código de la petición: <asp:TextBox ID="txt_CodigoCaso" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txt_CodigoCaso" ErrorMessage="Ingrese el código de la petición" Text="*" />
        Quién lo solicita: <asp:TextBox ID="txt_QuienSolicita" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="Desligar" OnClick="Button1_Click" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </asp:Panel>
    <asp:Label ID="Label2" runat="server" />
    <asp:HiddenField ID="HiddenField2" runat="server" />
    <asp:HiddenField ID="HiddenField3" runat="server" />
    <cc1:MsgBox ID="MsgBox1" runat="server" OnYesChosen="MsgBox1_YesChosen" OnNoChosen="MsgBox1_NOChosen" />
</asp:Content>
