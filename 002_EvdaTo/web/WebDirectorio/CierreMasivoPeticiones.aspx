<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.WebDirectorio.CierreMasivoPeticiones" MasterPageFile="~/Principal.Master" Title="Cierre masivo de peticiones" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <dxrp:ASPxRoundPanel ID="ASPxRoundPanel1" runat="server" HeaderText="Cierre masivo de peticiones">
        <asp:Label ID="Label1" runat="server" Text="Archivo Excel (.xls) con la hoja CierrePeticionesMasivo: ProfesionalCierraPeticion, TipoDoc, NumeroDoCProCierraPeticion, NroPeticion, DescripcionActuacion, Ticket" />
        <p><asp:FileUpload ID="fupArchivoCargar" runat="server" />
           <asp:Button ID="BtnAdjuntarArchivo" runat="server" Text="Cargar archivo" OnClick="BtnAdjuntarArchivo_Click" /></p>
        <asp:Label ID="Label2" runat="server" />
    </dxrp:ASPxRoundPanel>
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <cc1:MsgBox ID="MsgBox2" runat="server" OnOkChosen="MsgBox2_OkChosen" />
</asp:Content>
