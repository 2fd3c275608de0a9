<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.WebDirectorio.DetalleBen_SIM_Vs_LB" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Detalle de beneficiarios SIM vs Línea Base</title></head>
<body style="font-family: Verdana, sans-serif; font-size: 12px;">
<form id="form1" runat="server">
    <dxrp:ASPxRoundPanel ID="ASPxRoundPanel1" runat="server" HeaderText="Detalle de beneficiarios">
        <dxwgv:ASPxGridView ID="ASPxGrVben" runat="server" KeyFieldName="ID_CALMEVIA_CUP_GENPERSONA" OnPageIndexChanged="ASPxGrVben_PageIndexChanged">
            <SettingsPager PageSize="20" />
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="ID_CALMEVIA_CUP_GENPERSONA" Caption="Id LB" />
                <dxwgv:GridViewDataTextColumn FieldName="UNIDAD" Caption="Unidad" />
                <dxwgv:GridViewDataTextColumn FieldName="TipoDoc" Caption="Tipo doc." />
                <dxwgv:GridViewDataTextColumn FieldName="NumeroDocumento" Caption="Documento" />
                <dxwgv:GridViewDataTextColumn FieldName="PrimerNombre" Caption="Primer nombre" />
                <dxwgv:GridViewDataTextColumn FieldName="SegundoNombre" Caption="Segundo nombre" />
                <dxwgv:GridViewDataTextColumn FieldName="PrimerApellido" Caption="Primer apellido" />
                <dxwgv:GridViewDataTextColumn FieldName="SegundoApellido" Caption="Segundo apellido" />
                <dxwgv:GridViewDataTextColumn FieldName="BENEFICIARIO" Caption="Beneficiario" />
                <dxwgv:GridViewDataTextColumn FieldName="FechaNacimiento" Caption="Nacimiento" />
                <dxwgv:GridViewDataTextColumn FieldName="Rubro" Caption="Rubro" />
                <dxwgv:GridViewDataTextColumn FieldName="Modalidad" Caption="Modalidad" />
                <dxwgv:GridViewDataTextColumn FieldName="FechaEgresoInst" Caption="Egreso" />
                <dxwgv:GridViewDataColumn Caption="SIM">
                    <DataItemTemplate>
                        <dxe:ASPxButton ID="ASPxBtBenSIM" runat="server" Text="Ver en SIM" CommandArgument='<%# Eval("ID_CALMEVIA_CUP_GENPERSONA") %>' OnCommand="ASPxBtBenSIM_Command" />
                        <dxe:ASPxButton ID="ASPxBActualizarLB" runat="server" Text="LB desde SIM" CommandArgument='<%# Eval("ID_CALMEVIA_CUP_GENPERSONA") %>' OnCommand="ASPxBActualizarLB_Command" />
                        <dxe:ASPxButton ID="ASPxBActualizarSIM" runat="server" Text="SIM desde LB" CommandArgument='<%# Eval("ID_CALMEVIA_CUP_GENPERSONA") %>' OnCommand="ASPxBActualizarSIM_Command" />
                    </DataItemTemplate>
                </dxwgv:GridViewDataColumn>
            </Columns>
        </dxwgv:ASPxGridView>
    </dxrp:ASPxRoundPanel>
    <dxpc:ASPxPopupControl ID="ASPxPopupControlBenEdit" runat="server" HeaderText="Beneficiario en Línea Base y en SIM" ShowOnPageLoad="true">
        <dxpc:PopupControlContentControl ID="PopupControlContentControl2" runat="server">
            <dxrp:ASPxRoundPanel ID="ASPxRoundPanel2" runat="server" HeaderText="Candidatos en Línea Base y SIM">
                <dxwgv:ASPxGridView ID="ASPxGridView2" runat="server" DataSourceID="SqlDataSource3" KeyFieldName="idGenPersona">
                    <Columns>
                        <dxwgv:GridViewDataTextColumn FieldName="NumeroDocumento" Caption="Documento LB" />
                        <dxwgv:GridViewDataTextColumn FieldName="PrimerNombre" Caption="Nombre LB" />
                        <dxwgv:GridViewDataTextColumn FieldName="PrimerApellido" Caption="Apellido LB" />
                        <dxwgv:GridViewDataTextColumn FieldName="Candidato" Caption="Candidato SIM" />
                    </Columns>
                </dxwgv:ASPxGridView>
            </dxrp:ASPxRoundPanel>
            <dxrp:ASPxRoundPanel ID="ASPxRoundPanel3" runat="server" HeaderText="Beneficiarios en SIM">
                <dxwgv:ASPxGridView ID="ASPxGridView1" runat="server" DataSourceID="SqlDataSourceBenSIM" KeyFieldName="idGenPersona">
                    <Columns>
                        <dxwgv:GridViewDataTextColumn FieldName="idGenPersona" Caption="Id SIM" />
                        <dxwgv:GridViewDataTextColumn FieldName="TIP_ABRE" Caption="Tipo doc." />
                        <dxwgv:GridViewDataTextColumn FieldName="numeroDocIdentificacion" Caption="Documento" />
                        <dxwgv:GridViewDataTextColumn FieldName="primerNombre" Caption="Primer nombre" />
                        <dxwgv:GridViewDataTextColumn FieldName="segundoNombre" Caption="Segundo nombre" />
                        <dxwgv:GridViewDataTextColumn FieldName="primerApellido" Caption="Primer apellido" />
                        <dxwgv:GridViewDataTextColumn FieldName="segundoApellido" Caption="Segundo apellido" />
                    </Columns>
                </dxwgv:ASPxGridView>
            </dxrp:ASPxRoundPanel>
        </dxpc:PopupControlContentControl>
    </dxpc:ASPxPopupControl>
    <dxpc:ASPxPopupControl ID="ASPxPopupControlSelectBenSIM" runat="server" HeaderText="Actualizar Línea Base con el beneficiario de SIM" ShowOnPageLoad="true">
        <dxpc:PopupControlContentControl ID="PopupControlContentControl1" runat="server">
            <dxe:ASPxComboBox ID="ASPxComboBox1" runat="server" DataSourceID="SqlDataSourceBenSIM" TextField="numeroDocIdentificacion" ValueField="idGenPersona" />
            <dxe:ASPxButton ID="ASPxButtonConfirmar" runat="server" Text="Confirmar" OnClick="ASPxButtonaConfirmar_Click" />
        </dxpc:PopupControlContentControl>
    </dxpc:ASPxPopupControl>
    <dxpc:ASPxPopupControl ID="ASPxPopupControlSelectBenSIM1" runat="server" HeaderText="Actualizar SIM con el beneficiario de Línea Base" ShowOnPageLoad="true">
        <dxpc:PopupControlContentControl ID="PopupControlContentControl3" runat="server">
            <dxe:ASPxComboBox ID="ASPxComboBox2" runat="server" DataSourceID="SqlDataSource3" TextField="Candidato" ValueField="idGenPersona" />
            <dxe:ASPxButton ID="ASPxButtonConfirmar1" runat="server" Text="Confirmar" OnClick="ASPxButtonConfirmar1_Click" />
        </dxpc:PopupControlContentControl>
    </dxpc:ASPxPopupControl>
    <asp:SqlDataSource ID="SqlDataSourceBenSIM" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorioLineaBase %>"
        SelectCommand="SELECT idGenPersona, numeroDocIdentificacion FROM DwCalmeviaSimProduccion.dbo.GenPersona WHERE 1 = 0" />
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorioLineaBase %>"
        SelectCommand="SELECT s.idGenPersona, t.TIP_ABRE + ' ' + s.numeroDocIdentificacion + ' ' + s.primerNombre + ' ' + s.primerApellido AS Candidato, p.IdTipo_Documento, p.NumeroDocumento, p.PrimerNombre, p.SegundoNombre, p.PrimerApellido, p.SegundoApellido FROM CALMEVIA_CUP_GENPERSONA p INNER JOIN DwCalmeviaSimProduccion.dbo.GenPersona s ON ',' + @ids + ',' LIKE '%,' + CAST(s.idGenPersona AS varchar(20)) + ',%' INNER JOIN DwCalmeviaSimProduccion.dbo.GN_TIPDO t ON t.TIP_CODI = s.TIP_CODI WHERE p.ID_CALMEVIA_CUP_GENPERSONA = @idLB"
        CancelSelectOnNullParameter="false">
        <SelectParameters>
            <asp:ControlParameter Name="ids" ControlID="HFidPersona" PropertyName="Value" ConvertEmptyStringToNull="false" />
            <asp:ControlParameter Name="idLB" ControlID="HiddenField3" PropertyName="Value" DefaultValue="0" />
        </SelectParameters>
    </asp:SqlDataSource>
    <asp:HiddenField ID="HiddenField3" runat="server" />
    <asp:HiddenField ID="HFidPersona" runat="server" />
</form>
</body>
</html>
