<%@ Control Language="C#" AutoEventWireup="true" Inherits="MigracionML.Controles.Premigracion" %>
<dxlp:ASPxLoadingPanel ID="lpMigracion_Produccion1" runat="server" Text="Ejecutando la premigración..." />
<dxrp:ASPxRoundPanel ID="Panel_Migraciones_realizadas" runat="server" HeaderText="Premigración">
    Inicio: <dxe:ASPxLabel ID="label_fec_inicio" runat="server" />
    <dxe:ASPxButton ID="Butt_ejecucion_pre" runat="server" Text="Ejecutar la premigración" OnClick="Butt_ejecucion_pre_Click" />
    <dxp:ASPxPanel ID="Panel_pasos_pre" runat="server">
        Parámetros iniciales: <dxe:ASPxLabel ID="Label_Inici_Parametros" runat="server" /><br />
        Premigración de casos: <dxe:ASPxLabel ID="Label_Premigracion" runat="server" />
    </dxp:ASPxPanel>
    <dxwgv:ASPxGridView ID="Grd_Errores" runat="server" DataSourceID="SqlDataSource1" Visible="false">
        <Columns>
            <dxwgv:GridViewDataTextColumn FieldName="Paso" Caption="Paso" />
            <dxwgv:GridViewDataTextColumn FieldName="NumIntIML" Caption="Caso" />
            <dxwgv:GridViewDataTextColumn FieldName="Descripcion" Caption="Error" />
        </Columns>
    </dxwgv:ASPxGridView>
</dxrp:ASPxRoundPanel>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:PreMigracionPGEConnectionString %>" OnSelecting="SqlDataSource1_Selecting"
    SelectCommand="SELECT Paso, NumIntIML, Descripcion FROM ML_Errores WHERE Id_Migracion_ML = @Id AND Paso = 3 ORDER BY Id">
    <SelectParameters><asp:SessionParameter Name="Id" SessionField="Id_Migracion" DefaultValue="0" /></SelectParameters>
</asp:SqlDataSource>
