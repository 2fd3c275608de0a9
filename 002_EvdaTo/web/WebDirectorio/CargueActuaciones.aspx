<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.CargueActuaciones" MasterPageFile="~/Principal.Master" Title="Cargue de un tipo de actuación a SIM producción" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Cargue de un tipo de actuación a SIM producción</h3>
    <asp:Label ID="Label2" runat="server" Text="Tipo de actuación:" />
    <ajaxToolkit:ComboBox ID="CBoxactuaciones" runat="server" />
    <asp:ImageButton ID="IbtAgregarActuacion" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_cargar.gif" AlternateText="Cargar" ToolTip="Cargar" OnClick="IbtAgregarActuacion_Click" />
    <cc1:MsgBox ID="MsgBox1" runat="server" OnOkChosen="MsgBox1_OkChosen" />
</asp:Content>
