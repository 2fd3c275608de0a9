<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.WebDirectorio.CargarperfilProfesional" MasterPageFile="~/Principal.Master" Title="Cargue de un perfil profesional a SIM producción" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Cargue de un perfil profesional a SIM producción</h3>
    <asp:Label ID="Label2" runat="server" Text="Perfil profesional:" />
    <ajaxToolkit:ComboBox ID="CBoxPerfil" runat="server" />
    <asp:ImageButton ID="IbtAgregarperfil" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_cargar.gif" AlternateText="Cargar" ToolTip="Cargar" OnClick="IbtAgregarperfil_Click" />
    <cc1:MsgBox ID="MsgBox1" runat="server" />
</asp:Content>
