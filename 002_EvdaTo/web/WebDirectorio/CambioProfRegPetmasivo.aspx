<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.WebDirectorio.CambioProfRegPetMasivo" MasterPageFile="~/Principal.Master" Title="Profesional que registra (masivo)" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Cambiar el profesional que registra, en bloque</h3>
    <asp:Label ID="Label1" runat="server" Text="Archivo Excel (.xls) con la hoja PETICIONESDIRECCIONAR: ProfesionalaDireccionar, TipoDoc, NumeroDoCProDireccionar, NroPetición, Ticket" />
    <p><asp:FileUpload ID="fupArchivoCargar" runat="server" />
       <asp:Button ID="BtnAdjuntarArchivo" runat="server" Text="Cargar archivo" OnClick="BtnAdjuntarArchivo_Click" /></p>
    <asp:Label ID="Label2" runat="server" />
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <cc1:MsgBox ID="MsgBox1" runat="server" OnOkChosen="MsgBox1_OkChosen" />
</asp:Content>
