<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.CambioProfRegPet" MasterPageFile="~/Principal.Master" Title="Profesional que registra" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Cambiar el profesional que registra una petición</h3>
    Petición: <asp:TextBox ID="TxBPeticion" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="TxBPeticion" ErrorMessage="Ingrese la petición" Text="*" ValidationGroup="Peticion" />
    <ajaxToolkit:ValidatorCalloutExtender ID="RequiredFieldValidator3_ValidatorCalloutExtender" runat="server" TargetControlID="RequiredFieldValidator3" />
    Ticket: <asp:TextBox ID="txbticket" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txbticket" ErrorMessage="Ingrese el ticket" Text="*" ValidationGroup="Peticion" />
    <ajaxToolkit:ValidatorCalloutExtender ID="RequiredFieldValidator4_ValidatorCalloutExtender" runat="server" TargetControlID="RequiredFieldValidator4" />
    <asp:ImageButton ID="IbtBuscarPet0" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_buscar.gif" AlternateText="Buscar petición" ToolTip="Buscar petición" ValidationGroup="Peticion" OnClick="IbtBuscarPet_Click" />
    <p><asp:Label ID="Label2" runat="server" ForeColor="Red" /></p>
    <asp:Panel ID="Panel11" runat="server" Visible="false">
        Documento del profesional: <asp:TextBox ID="TxbDocProf" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="TxbDocProf" ErrorMessage="Ingrese el documento del profesional" Text="*" ValidationGroup="Profesional" />
        <ajaxToolkit:ValidatorCalloutExtender ID="RequiredFieldValidator5_ValidatorCalloutExtender" runat="server" TargetControlID="RequiredFieldValidator5" />
        <asp:ImageButton ID="IbtBuscarProfRegPet" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_buscar.gif" AlternateText="Buscar profesional" ToolTip="Buscar profesional" ValidationGroup="Profesional" OnClick="IbtBuscarProfRegPet_Click" />
        <asp:ImageButton ID="IbtGuardarProRegPet" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_guardar.gif" AlternateText="Guardar" ToolTip="Guardar" Visible="false" CausesValidation="false" OnClick="IbtGuardarProRegPet_Click" />
        <asp:ImageButton ID="IbtCancelar" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_cancelar.gif" AlternateText="Cancelar" ToolTip="Cancelar" Visible="false" CausesValidation="false" OnClick="IbtCancelar_Click" />
        <table>
            <tr><td>Profesional</td><td><asp:TextBox ID="TxbProfesional" runat="server" ReadOnly="true" Width="300" /></td></tr>
            <tr><td>Id profesional</td><td><asp:TextBox ID="TxbIdProprofesional" runat="server" ReadOnly="true" /></td></tr>
            <tr><td>Sucursal</td><td><asp:TextBox ID="TxbSucursalPet" runat="server" ReadOnly="true" Width="300" /></td></tr>
            <tr><td>Código sucursal</td><td><asp:TextBox ID="TxbARB_CONT" runat="server" ReadOnly="true" /></td></tr>
        </table>
    </asp:Panel>
    <asp:HiddenField ID="HDFIdbencaso" runat="server" />
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorio %>" />
    <cc1:MsgBox ID="MsgBox1" runat="server" OnOkChosen="MsgBox1_OkChosen" />
    <cc1:MsgBox ID="MsgBox2" runat="server" />
</asp:Content>
