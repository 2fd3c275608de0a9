<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.WebDirectorio.GenerarBenSociofamiliar" MasterPageFile="~/Principal.Master" Title="Generar BenSocioFamiliar" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Crear el registro socio-familiar de un beneficiario</h3>
    Tipo de documento: <asp:DropDownList ID="LstTipoDoc" runat="server" OnInit="LstTipoDoc_OnInit" />
    Número de documento: <asp:TextBox ID="TxtNumDocumento" runat="server" />
    <asp:Button ID="Button1" runat="server" Text="Buscar" OnClick="Button1_Click" />
    <asp:Panel ID="PnDatosIngreso" runat="server" Visible="false">
        <table>
            <tr><td>Id beneficiario</td><td><asp:TextBox ID="TxtIdBen" runat="server" ReadOnly="true" /></td>
                <td>Id persona</td><td><asp:TextBox ID="TxtIdGenP" runat="server" ReadOnly="true" /></td></tr>
            <tr><td>Documento</td><td><asp:TextBox ID="TxtDocBen" runat="server" ReadOnly="true" /></td>
                <td>Historia</td><td><asp:TextBox ID="txtNumHistoria" runat="server" ReadOnly="true" /></td></tr>
            <tr><td>Nombre</td><td><asp:TextBox ID="TxtNombreBen" runat="server" ReadOnly="true" /></td>
                <td>Fecha de nacimiento</td><td><asp:TextBox ID="txtFechaNac" runat="server" ReadOnly="true" /></td></tr>
            <tr><td>Fecha de creación</td><td><asp:TextBox ID="TxtFechaBen" runat="server" ReadOnly="true" /></td>
                <td>Centro zonal</td><td><asp:TextBox ID="TxtSucursalBen" runat="server" ReadOnly="true" /></td></tr>
        </table>
        <asp:Button ID="Button2" runat="server" Text="Crear registro BenSocioFamiliar" OnClick="Button2_Click" />
    </asp:Panel>
    <cc1:MsgBox ID="MsgBox1" runat="server" OnOkChosen="MsgBox1_OkChosen" />
</asp:Content>
