<%@ Page Language="C#" MasterPageFile="~/Principal2.Master" Title="Migración Medicina Legal" %>
<%@ Register Src="~/MigracionML/Migraciones_Realizadas.ascx" TagPrefix="ml" TagName="Migraciones_Realizadas" %>
<%@ Register Src="~/MigracionML/Subir_Archivo_Plano.ascx" TagPrefix="ml" TagName="Subir_Archivo_Plano" %>
<%@ Register Src="~/MigracionML/Premigracion.ascx" TagPrefix="ml" TagName="Premigracion" %>
<%@ Register Src="~/MigracionML/Migracion_produccion1.ascx" TagPrefix="ml" TagName="Migracion_produccion1" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <ml:Migraciones_Realizadas ID="Migraciones_Realizadas1" runat="server" />
    <ml:Subir_Archivo_Plano ID="Subir_Archivo_Plano1" runat="server" />
    <ml:Premigracion ID="Premigracion1" runat="server" />
    <ml:Migracion_produccion1 ID="Migracion_produccion11" runat="server" />
</asp:Content>
