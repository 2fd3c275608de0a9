<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.Default" MasterPageFile="~/Principal.Master" Title="Inicio" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Panel ID="Panel2" runat="server">
        <asp:Image ID="Image1" runat="server" ImageUrl="~/CALMEVIAImagenes/logo_calmevia.gif" AlternateText="CALMEVIA SIM" />
        <h3>Administración del SIM</h3>
        <p>Elija una opción del menú.</p>
    </asp:Panel>
    <cc1:MsgBox ID="MsgBox1" runat="server" />
</asp:Content>
