<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.CALMEVIAControles.CambioFechapeticion" MasterPageFile="~/Principal.Master" Title="Cambio de fecha de petición" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Cambio de la fecha de registro de una petición</h3>
    <asp:Panel ID="PnInicio" runat="server">
        Número de petición: <cc1:TextBox ID="TxtNumPeticion" runat="server" />
        Tipo de documento: <asp:DropDownList ID="LstTipoDoc" runat="server" OnInit="LstTipoDoc_OnInit" />
        Número de documento: <asp:TextBox ID="TxtNumDocumento" runat="server" />
    </asp:Panel>
    <asp:Button ID="Button1" runat="server" Text="Buscar" OnClick="Button1_Click" />
    <asp:Panel ID="PnDatosIngreso" runat="server" Visible="false">
        <table>
            <tr><td>Petición</td><td><asp:TextBox ID="TxtPeticion" runat="server" ReadOnly="true" /></td>
                <td>Fecha de registro</td><td><asp:TextBox ID="TxtFechaPet" runat="server" ReadOnly="true" /></td></tr>
            <tr><td>Tipo</td><td><asp:TextBox ID="TxtTipoPet" runat="server" ReadOnly="true" /></td>
                <td>Estado</td><td><asp:TextBox ID="TxtEstadoPet" runat="server" ReadOnly="true" /></td></tr>
            <tr><td>Documento</td><td><asp:TextBox ID="TxtDocBen" runat="server" ReadOnly="true" /></td>
                <td>Historia</td><td><asp:TextBox ID="txtNumHistoria" runat="server" ReadOnly="true" /></td></tr>
            <tr><td>Beneficiario</td><td><asp:TextBox ID="TxtNombreBen" runat="server" ReadOnly="true" /></td>
                <td>Fecha de nacimiento</td><td><asp:TextBox ID="txtFechaNac" runat="server" ReadOnly="true" /></td></tr>
            <tr><td>Fecha de creación</td><td><asp:TextBox ID="TxtFechaBen" runat="server" ReadOnly="true" /></td>
                <td>Centro zonal</td><td><asp:TextBox ID="TxtSucursalBen" runat="server" ReadOnly="true" /></td></tr>
            <tr><td>Nueva fecha de registro</td><td><cc1:DateBox ID="DateBox1" runat="server" AllowNull="true" OnTextChanged="DateBox1_TextChanged" /></td>
                <td>Id de migración</td><td><asp:TextBox ID="TxtId1" runat="server" />
                    <asp:ImageButton ID="BtGeneral" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_excel.gif" AlternateText="Ids de todas las regionales" ToolTip="Ids de todas las regionales" OnClick="BtGeneral_Click" />
                    <asp:ImageButton ID="BtRegional" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_excel.gif" AlternateText="Ids de su regional" ToolTip="Ids de su regional" OnClick="BtRegional_Click" /></td></tr>
        </table>
        <asp:Button ID="Button2" runat="server" Text="Cambiar fecha" OnClick="Button2_Click" />
    </asp:Panel>
    <asp:Panel ID="PnIdMigracion" runat="server" Visible="false">
        Id de migración de la modificación: <asp:TextBox ID="TxtIdMigracion" runat="server" />
        <asp:Button ID="BtnGuardarID" runat="server" Text="Guardar Id" OnClick="BtnGuardarID_Click" />
    </asp:Panel>
    <asp:Panel ID="PnGenerarId" runat="server" Visible="false">
        <h4>Generar un Id de migración</h4>
        Motivo: <asp:TextBox ID="TxtMotivo" runat="server" Width="300" />
        Número de petición: <asp:TextBox ID="TxtPeticionx" runat="server" />
        <asp:Button ID="BtGenerarId" runat="server" Text="Generar Id" OnClick="BtGenerarId_Click" />
        Id generado: <asp:TextBox ID="TxtIdGenerado" runat="server" ReadOnly="true" />
    </asp:Panel>
    <cc1:MsgBox ID="MsgBox1" runat="server" OnYesChosen="MsgBox1_YesChosen" />
</asp:Content>
