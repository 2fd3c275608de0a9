<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.main" MasterPageFile="~/Principal.Master" Title="Unificar beneficiarios" %>
<%@ Register Src="~/CALMEVIAControles/CtrConsultaPeticion.ascx" TagPrefix="uc1" TagName="CtrConsultaPeticion" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Unificar beneficiarios duplicados</h3>
    <uc1:CtrConsultaPeticion ID="CtrConsultaPeticion1" runat="server" />
    <cc1:MsgBox ID="MsgBox1" runat="server" />
</asp:Content>
