<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.WebDirectorio.DireccionamientoMasivo" MasterPageFile="~/Principal.Master" Title="Direccionamiento masivo" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Direccionar peticiones en bloque</h3>
    <p>Archivo Excel (.xls) con la hoja PETICIONESDIRECCIONAR: ProfesionalaDireccionar, TipoDoc, NumeroDoCProDireccionar, NroPetición, Ticket</p>
    <p><asp:FileUpload ID="fupArchivoCargar" runat="server" />
       <asp:Button ID="BtnAdjuntarArchivo" runat="server" Text="Cargar archivo" OnClick="BtnAdjuntarArchivo_Click" /></p>
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <cc1:MsgBox ID="MsgBox1" runat="server" OnOkChosen="MsgBox1_OkChosen" />
</asp:Content>
