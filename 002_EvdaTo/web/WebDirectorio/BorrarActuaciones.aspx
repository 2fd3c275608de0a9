<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.BorrarActuaciones" MasterPageFile="~/Principal.Master" Title="Anular actuaciones" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Anular y editar actuaciones de una petición</h3>
    <asp:Panel ID="Panel2" runat="server">
        Código de la petición:
        <asp:TextBox ID="TextBox1" runat="server" OnTextChanged="TextBox1_TextChanged" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="TextBox1" ErrorMessage="Ingrese el código de la petición" Text="*" />
        Ticket:
        <asp:TextBox ID="txbticket" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txbticket" ErrorMessage="Ingrese el número de ticket" Text="*" />
        <asp:ImageButton ID="IbtBuscarActPet" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_buscar.gif" AlternateText="Buscar" ToolTip="Buscar" OnClick="IbtAgregarperfil_Click" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </asp:Panel>
    <asp:Label ID="Label2" runat="server" Text="Petición" Font-Bold="true" />
    <asp:DetailsView ID="dtvPeticion" runat="server" AutoGenerateRows="false" OnItemUpdating="dtvPeticion_ItemUpdating" OnItemUpdated="dtvPeticion_ItemUpdated">
        <Fields>
            <asp:TemplateField HeaderText="Estado">
                <ItemTemplate><cc1:TextBox ID="TextBox13" runat="server" ReadOnly="true" Text='<%# Eval("nombreEstado") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="ARB_NOMB" HeaderText="Centro zonal" ReadOnly="true" />
            <asp:BoundField DataField="Profesional" HeaderText="Profesional que registra" ReadOnly="true" />
        </Fields>
    </asp:DetailsView>
    <asp:Button ID="Cal_estados" runat="server" Text="Recalcular estados" Visible="false" CausesValidation="false" OnClick="Cal_estados_Click" />
    <asp:GridView ID="GrdVActuacionesPet" runat="server" OnRowCommand="GrdVActuacionesPet_RowCommand" OnSelectedIndexChanged="GrdVActuacionesPet_SelectedIndexChanged">
        <Columns>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lnkEditar" runat="server" CommandName="Editar" CommandArgument='<%# Eval("idacpactuacion") %>' CausesValidation="false" Text="Editar" />
                    <asp:LinkButton ID="lnkEliminar" runat="server" CommandName="Eliminar" CommandArgument='<%# Eval("idacpactuacion") %>' CausesValidation="false" Text="Eliminar" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <asp:HiddenField ID="HiddenField2" runat="server" />
    <asp:SqlDataSource ID="SqlDataSourceAct" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorio %>" />
    <cc1:MsgBox ID="MsgBox1" runat="server" />
</asp:Content>
