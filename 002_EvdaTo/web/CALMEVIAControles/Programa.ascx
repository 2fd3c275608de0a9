<%@ Control Language="C#" AutoEventWireup="true" Inherits="EvdaTo.CALMEVIAControles.Programa" %>
<asp:Label ID="LblPrograma" runat="server" Text="Programa" Font-Bold="true" />
<wp:WebPartZone ID="WebPartZone1" runat="server" HeaderText="Contenido" />
<wp:EditorZone ID="EditorZone1" runat="server" HeaderText="Edición" />
<wp:ConnectionsZone ID="ConnectionsZone1" runat="server" HeaderText="Conexiones" />
<wp:CatalogZone ID="CatalogZone1" runat="server" HeaderText="Catálogo" />
