<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvdaTo.CALMEVIAControles.CtrConsultaPeticion" %>
<table>
    <tr><th></th><th>Beneficiario que permanece</th><th>Beneficiario que se unifica</th></tr>
    <tr><td>Tipo de documento</td>
        <td><asp:DropDownList ID="LstTipoDoc" runat="server" OnInit="LstTipoDoc_OnInit" /></td>
        <td><asp:DropDownList ID="LstTipoDoc2" runat="server" OnInit="LstTipoDoc2_OnInit" /></td></tr>
    <tr><td>Número de documento</td>
        <td><asp:TextBox ID="TxtNumDocumento" runat="server" /></td>
        <td><asp:TextBox ID="TxtNumDocumento2" runat="server" /></td></tr>
</table>
<asp:Button ID="Button1" runat="server" Text="Buscar" OnClick="Button1_Click" />
<asp:Panel ID="PnDatosIngreso" runat="server" Visible="false">
    <table>
        <tr><td>Id beneficiario</td><td><asp:TextBox ID="TxtIdBen" runat="server" ReadOnly="true" /></td><td><asp:TextBox ID="TxtIdBen2" runat="server" ReadOnly="true" /></td></tr>
        <tr><td>Id persona</td><td><asp:TextBox ID="TxtIdGenP" runat="server" ReadOnly="true" /></td><td><asp:TextBox ID="TxtIdGenP2" runat="server" ReadOnly="true" /></td></tr>
        <tr><td>Documento</td><td><asp:TextBox ID="TxtDocBen" runat="server" ReadOnly="true" /></td><td><asp:TextBox ID="TxtDocBen2" runat="server" ReadOnly="true" /></td></tr>
        <tr><td>Historia</td><td><asp:TextBox ID="txtNumHistoria" runat="server" ReadOnly="true" /></td><td><asp:TextBox ID="TxtNumHistoria2" runat="server" ReadOnly="true" /></td></tr>
        <tr><td>Nombre</td><td><asp:TextBox ID="TxtNombreBen" runat="server" ReadOnly="true" /></td><td><asp:TextBox ID="TxtNombreBen2" runat="server" ReadOnly="true" /></td></tr>
        <tr><td>Fecha de nacimiento</td><td><asp:TextBox ID="txtFechaNac" runat="server" ReadOnly="true" /></td><td><asp:TextBox ID="TxtFechaNac2" runat="server" ReadOnly="true" /></td></tr>
        <tr><td>Fecha de creación</td><td><asp:TextBox ID="TxtFechaBen" runat="server" ReadOnly="true" /></td><td><asp:TextBox ID="TxtFechaBen2" runat="server" ReadOnly="true" /></td></tr>
        <tr><td>Código sucursal</td><td><asp:TextBox ID="TxtCodigoSucursalBen" runat="server" ReadOnly="true" /></td><td><asp:TextBox ID="TxtCodigoSucursalBen2" runat="server" ReadOnly="true" /></td></tr>
        <tr><td>Centro zonal</td><td><asp:TextBox ID="TxtSucursalBen" runat="server" ReadOnly="true" /></td><td><asp:TextBox ID="TxtSucursalBen2" runat="server" ReadOnly="true" /></td></tr>
        <tr><td>Regional</td><td><asp:TextBox ID="TxtRegionalBen" runat="server" ReadOnly="true" /></td><td><asp:TextBox ID="TxtRegionalBen2" runat="server" ReadOnly="true" /></td></tr>
    </table>
    <asp:Button ID="Button2" runat="server" Text="Unificar" OnClick="Button2_Click1" />
</asp:Panel>
<cc1:MsgBox ID="MsgBox1" runat="server" />
