<%@ Control Language="C#" AutoEventWireup="true" Inherits="MigracionML.Controles.Subir_Archivo_Plano" %>
<dxlp:ASPxLoadingPanel ID="lpSubir_Archivo_Plano" runat="server" Text="Procesando el archivo..." />
<dxp:ASPxPanel ID="ASPxPanel1" runat="server">
    <dxrp:ASPxRoundPanel ID="ASPxRoundPanel1" runat="server" HeaderText="Cargue del archivo de Medicina Legal">
        <dxrp:ASPxRoundPanel ID="ASPxRoundPanel3" runat="server" HeaderText="Archivo del mes" Visible="false">
            Mes: <dxe:ASPxComboBox ID="CBoxMes" runat="server">
                <asp:ListItem>Enero</asp:ListItem><asp:ListItem>Febrero</asp:ListItem><asp:ListItem>Marzo</asp:ListItem><asp:ListItem>Abril</asp:ListItem>
                <asp:ListItem>Mayo</asp:ListItem><asp:ListItem>Junio</asp:ListItem><asp:ListItem>Julio</asp:ListItem><asp:ListItem>Agosto</asp:ListItem>
                <asp:ListItem>Septiembre</asp:ListItem><asp:ListItem>Octubre</asp:ListItem><asp:ListItem>Noviembre</asp:ListItem><asp:ListItem>Diciembre</asp:ListItem>
            </dxe:ASPxComboBox>
            Año: <dxe:ASPxComboBox ID="CBoxAnno" runat="server">
                <asp:ListItem>2012</asp:ListItem><asp:ListItem>2013</asp:ListItem><asp:ListItem>2014</asp:ListItem><asp:ListItem>2015</asp:ListItem>
            </dxe:ASPxComboBox>
            Fecha: <dxe:ASPxLabel ID="ASPxLabel1" runat="server" />
            <p>Archivo (.mdb): <dxuc:ASPxUploadControl ID="dulSubirArchivo" runat="server" OnFileUploadComplete="dulSubirArchivo_FileUploadComplete" />
               <dxe:ASPxButton ID="btnProcesarArchivo" runat="server" Text="Procesar el archivo" OnClick="btnProcesarArchivo_Click" /></p>
            <asp:Label ID="Label2" runat="server" Text="Carga del archivo: " Visible="false" /><asp:Label ID="Carga_archivo" runat="server" Visible="false" /><br />
            <asp:Label ID="Label1" runat="server" Text="Selección de casos: " Visible="false" /><asp:Label ID="Seleccion_casos" runat="server" Visible="false" />
        </dxrp:ASPxRoundPanel>
        <dxwgv:ASPxGridView ID="grid" runat="server" DataSourceID="masterDataSource" KeyFieldName="NumIntIML" Visible="false">
            <SettingsDetail ShowDetailRow="true" />
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="NumIntIML" Caption="Caso" />
                <dxwgv:GridViewDataTextColumn FieldName="Fecha_Hecho" Caption="Fecha del hecho" />
                <dxwgv:GridViewDataTextColumn FieldName="Tipo_Caso" Caption="Tipo" />
                <dxwgv:GridViewDataTextColumn FieldName="Municipio" Caption="Municipio" />
                <dxwgv:GridViewDataColumn Caption="Personas" />
            </Columns>
            <DetailRow>
                <dxwgv:ASPxGridView ID="detailGrid" runat="server" DataSourceID="detailDataSource" OnBeforePerformDataSelect="detailGrid_DataSelect">
                    <Columns>
                        <dxwgv:GridViewDataTextColumn FieldName="Documento" Caption="Documento" />
                        <dxwgv:GridViewDataTextColumn FieldName="Nombre" Caption="Nombre" />
                        <dxwgv:GridViewDataTextColumn FieldName="Rol" Caption="Rol" />
                    </Columns>
                </dxwgv:ASPxGridView>
            </DetailRow>
        </dxwgv:ASPxGridView>
    </dxrp:ASPxRoundPanel>
</dxp:ASPxPanel>
<asp:SqlDataSource ID="masterDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:PreMigracionPGEConnectionString %>"
    SelectCommand="SELECT NumIntIML, Fecha_Hecho, Tipo_Caso, Municipio FROM ML_Casos_Cargados WHERE Id_Migracion_ML = @Id ORDER BY NumIntIML">
    <SelectParameters><asp:SessionParameter Name="Id" SessionField="Id_Migracion" DefaultValue="0" /></SelectParameters>
</asp:SqlDataSource>
<asp:SqlDataSource ID="detailDataSource" runat="server" ConnectionString="<%$ ConnectionStrings:PreMigracionPGEConnectionString %>"
    SelectCommand="SELECT Documento, Nombre, Rol FROM ML_Personas_Caso WHERE NumIntIML = @NumIntIML ORDER BY Id">
    <SelectParameters><asp:SessionParameter Name="NumIntIML" SessionField="NumIntIML" DefaultValue="0" /></SelectParameters>
</asp:SqlDataSource>
