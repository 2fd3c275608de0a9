<%@ Control Language="C#" AutoEventWireup="true" Inherits="MigracionML.Migraciones_Realizadas" %>
<dxrp:ASPxRoundPanel ID="PanelMigraciones" runat="server" HeaderText="Migraciones en proceso">
    <asp:Label ID="label_Error" runat="server" ForeColor="Red" />
    <dxwgv:ASPxGridView ID="grid_Migraciones_enproceso" runat="server" DataSourceID="SqlDataSource1" KeyFieldName="Id">
        <SettingsDetail ShowDetailRow="true" />
        <Columns>
            <dxwgv:GridViewDataTextColumn FieldName="Id" Caption="Migración" />
            <dxwgv:GridViewDataTextColumn FieldName="Fecha_Inicio" Caption="Inicio" />
            <dxwgv:GridViewDataTextColumn FieldName="Mes_Migracion" Caption="Mes" />
            <dxwgv:GridViewDataTextColumn FieldName="Año_Migracion" Caption="Año" />
            <dxwgv:GridViewDataTextColumn FieldName="Estado" Caption="Estado" />
            <dxwgv:GridViewDataTextColumn FieldName="Usuario_Auditoria" Caption="Usuario" />
            <dxwgv:GridViewDataColumn Caption="Pasos ejecutados" />
        </Columns>
        <DetailRow>
            <dxwgv:ASPxGridView ID="detailGrid" runat="server" DataSourceID="SqlDataSource2" OnBeforePerformDataSelect="detailGrid_DataSelect">
                <Columns>
                    <dxwgv:GridViewDataTextColumn FieldName="Paso" Caption="Paso" />
                    <dxwgv:GridViewDataTextColumn FieldName="Fecha_Ejecucion" Caption="Fecha" />
                    <dxwgv:GridViewDataTextColumn FieldName="Resultado" Caption="Resultado" />
                </Columns>
            </dxwgv:ASPxGridView>
        </DetailRow>
    </dxwgv:ASPxGridView>
    <asp:Button ID="Butt_Nueva_Migracion" runat="server" Text="Nueva migración" OnClick="Butt_Nueva_Migracion_Click" />
    <asp:Button ID="Butt_Continuar_Migracion" runat="server" Text="Continuar la migración" OnClick="Butt_Continuar_Migracion_Click" />
</dxrp:ASPxRoundPanel>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:PreMigracionPGEConnectionString %>" OnSelecting="SqlDataSource1_Selecting"
    SelectCommand="SELECT Id, Fecha_Inicio, Mes_Migracion, Año_Migracion, Estado, Usuario_Auditoria FROM ML_Migracion WHERE Estado = 'En proceso'" />
<asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:PreMigracionPGEConnectionString %>" OnSelecting="SqlDataSource2_Selecting"
    SelectCommand="SELECT Paso, Fecha_Ejecucion, Resultado FROM Ml_Pasos_Ejecutados WHERE Id_Migracion_ML = @Id ORDER BY Id">
    <SelectParameters><asp:SessionParameter Name="Id" SessionField="Id_Migracion_ML" DefaultValue="0" /></SelectParameters>
</asp:SqlDataSource>
