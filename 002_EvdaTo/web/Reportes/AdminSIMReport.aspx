<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.WebDirectorio.AdminSIMReport" MasterPageFile="~/Principal.Master" Title="Reportes" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div id="divMensaje" runat="server" visible="false">
        <asp:Label ID="lblMensaje" runat="server" ForeColor="Red" />
        <asp:HyperLink ID="hplCerrar" runat="server" NavigateUrl="~/WebDirectorio/default.aspx" Text="Cerrar" />
    </div>
    <rsweb:ReportViewer ID="AdminReport" runat="server" ProcessingMode="Remote" Width="100%" />
</asp:Content>
