<%@ Control Language="C#" AutoEventWireup="true" Inherits="MigracionML.Controles.Migracion_produccion1" %>
<dxlp:ASPxLoadingPanel ID="lpMigracion_Produccion1" runat="server" Text="Migrando a producción..." />
<dxrp:ASPxRoundPanel ID="ASPxRoundPanel1" runat="server" HeaderText="Migración a producción">
    Inicio: <dxe:ASPxLabel ID="label_fec_inicio" runat="server" />
    <dxe:ASPxButton ID="Butt_ejecucion_pro" runat="server" Text="Migrar a producción" OnClick="Butt_ejecucion_pro_Click" />
    <dxp:ASPxPanel ID="Panel_pasos_pro" runat="server">
        Registro de peticiones: <dxe:ASPxLabel ID="Label_Reg_peticion" runat="server" /><br />
        Solicitudes PGE: <dxe:ASPxLabel ID="Label_Reg_Pge" runat="server" /><br />
        Otras actuaciones: <dxe:ASPxLabel ID="Label_Reg_Actuaciones" runat="server" /><br />
        Actuaciones posteriores: <dxe:ASPxLabel ID="Label_Actu_Pos_mig" runat="server" /><br />
        <dxe:ASPxLabel ID="Label_Truc_log" runat="server" /> <dxe:ASPxLabel ID="Label_Errores" runat="server" />
    </dxp:ASPxPanel>
    <dxwgv:ASPxGridView ID="Grd_Errores" runat="server" DataSourceID="SqlDataSource1" Visible="false">
        <Columns>
            <dxwgv:GridViewDataTextColumn FieldName="Paso" Caption="Paso" />
            <dxwgv:GridViewDataTextColumn FieldName="NumIntIML" Caption="Caso" />
            <dxwgv:GridViewDataTextColumn FieldName="Descripcion" Caption="Error" />
        </Columns>
    </dxwgv:ASPxGridView>
</dxrp:ASPxRoundPanel>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:PreMigracionPGEConnectionString %>"
    SelectCommand="SELECT Paso, NumIntIML, Descripcion FROM ML_Errores WHERE Id_Migracion_ML = @Id AND Paso = 4 ORDER BY Id">
    <SelectParameters><asp:SessionParameter Name="Id" SessionField="Id_Migracion" DefaultValue="0" /></SelectParameters>
</asp:SqlDataSource>
