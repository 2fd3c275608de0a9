<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.WebDirectorio.Ben_SIMvsLB" MasterPageFile="~/Principal.Master" Title="Beneficiarios SIM vs Línea Base" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <dxrp:ASPxRoundPanel ID="ASPxRpComparar" runat="server" HeaderText="Beneficiarios SIM vs Línea Base">
        <asp:UpdatePanel ID="UpdatePanel2" runat="server">
            <ContentTemplate>
                Regional:
                <dxe:ASPxComboBox ID="ASPxCBoxRegional" runat="server" DataSourceID="SqlDataSource1" TextField="Nombre" ValueField="Codigo" AppendDataBoundItems="true"
                    AutoPostBack="true" OnSelectedIndexChanged="ASPxCBoxRegional_SelectedIndexChanged">
                    <asp:ListItem Value="" Text="Seleccione la regional" />
                </dxe:ASPxComboBox>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:UpdatePanel ID="UpdatePanel3" runat="server">
            <ContentTemplate>
                Centro zonal:
                <dxe:ASPxComboBox ID="ASPxCBoxSucursal" runat="server" DataSourceID="SqlDataSource2" TextField="Nombre" ValueField="Codigo" Enabled="false"
                    OnSelectedIndexChanged="ASPxCBoxSucursal_SelectedIndexChanged" ClientSideEvents-SelectedIndexChanged="function (s, e) { gridUnidades.PerformCallback(s.GetValue()); }" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:HiddenField ID="HiddenField1" runat="server" />
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorioLineaBase %>"
            SelectCommand="SELECT Codigo, Nombre FROM CALMEVIA_CUP_LST_REGIONAL ORDER BY Nombre" />
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorioLineaBase %>"
            SelectCommand="SELECT z.Codigo, z.Nombre FROM CALMEVIA_CUP_LST_CZ z INNER JOIN CALMEVIA_CUP_LST_REGIONAL r ON r.ID_CALMEVIA_CUP_LST_REGIONAL = z.IdRegional WHERE r.Codigo = @regional ORDER BY z.Nombre">
            <SelectParameters>
                <asp:ControlParameter Name="regional" ControlID="HiddenField1" PropertyName="Value" DefaultValue="" />
            </SelectParameters>
        </asp:SqlDataSource>
        <p>Exportar:
            <dxe:ASPxButton ID="btnPdfExport" runat="server" Text="PDF" OnClick="btnPdfExport_Click" />
            <dxe:ASPxButton ID="btnXlsExport" runat="server" Text="XLS" OnClick="btnXlsExport_Click" />
            <dxe:ASPxButton ID="btnXlsxExport" runat="server" Text="XLSX" OnClick="btnXlsxExport_Click" />
            <dxe:ASPxButton ID="btnRtfExport" runat="server" Text="RTF" OnClick="btnRtfExport_Click" />
            <dxe:ASPxButton ID="btnCsvExport" runat="server" Text="CSV" OnClick="btnCsvExport_Click" />
        </p>
        <dxwgv:ASPxGridViewExporter ID="gridExport" runat="server" GridViewID="ASPxGrvUnidades" FileName="UnidadesSIMvsLB" />
        <dxwgv:ASPxGridView ID="ASPxGrvUnidades" runat="server" ClientInstanceName="gridUnidades" OnCustomCallback="ASPxGrvUnidades_CustomCallback"
            OnPageIndexChanged="ASPxGrvUnidades_PageIndexChanged" OnDataBound="ASPxGrvUnidades_DataBound">
            <SettingsPager PageSize="10" />
            <Columns>
                <dxwgv:GridViewDataTextColumn FieldName="UNIDAD" Caption="Unidad" />
                <dxwgv:GridViewDataTextColumn FieldName="RESPONSABLE" Caption="Responsable" />
                <dxwgv:GridViewDataTextColumn FieldName="TotalbenLB" Caption="Total LB" />
                <dxwgv:GridViewDataColumn FieldName="TotalSIMNT" Caption="En SIM por tipo y número">
                    <DataItemTemplate><dxe:ASPxButton ID="ASPxBT" runat="server" Text='<%# Eval("TotalSIMNT") %>' CommandArgument='<%# Eval("ID_CALMEVIA_CUP_UNIDADSERVICIO") %>' OnCommand="ASPxBT_Command" /></DataItemTemplate>
                </dxwgv:GridViewDataColumn>
                <dxwgv:GridViewDataColumn FieldName="TotalSIMN" Caption="En SIM por número">
                    <DataItemTemplate><dxe:ASPxButton ID="ASPxBN" runat="server" Text='<%# Eval("TotalSIMN") %>' CommandArgument='<%# Eval("ID_CALMEVIA_CUP_UNIDADSERVICIO") %>' OnCommand="ASPxBN_Command" /></DataItemTemplate>
                </dxwgv:GridViewDataColumn>
                <dxwgv:GridViewDataColumn FieldName="TotalSIMNomApe" Caption="En SIM por nombres">
                    <DataItemTemplate><dxe:ASPxButton ID="ASPxBTNomApe" runat="server" Text='<%# Eval("TotalSIMNomApe") %>' CommandArgument='<%# Eval("ID_CALMEVIA_CUP_UNIDADSERVICIO") %>' OnCommand="ASPxBTNomApe_Command" /></DataItemTemplate>
                </dxwgv:GridViewDataColumn>
                <dxwgv:GridViewDataColumn FieldName="TotalNoSIM" Caption="No están en SIM">
                    <DataItemTemplate><dxe:ASPxButton ID="ASPxBTNSIM" runat="server" Text='<%# Eval("TotalNoSIM") %>' CommandArgument='<%# Eval("ID_CALMEVIA_CUP_UNIDADSERVICIO") %>' OnCommand="ASPxBTNSIM_Command" /></DataItemTemplate>
                </dxwgv:GridViewDataColumn>
                <dxwgv:GridViewDataColumn FieldName="TotalConciliados" Caption="Conciliados">
                    <DataItemTemplate><dxe:ASPxButton ID="ASPxBConciliados" runat="server" Text='<%# Eval("TotalConciliados") %>' CommandArgument='<%# Eval("ID_CALMEVIA_CUP_UNIDADSERVICIO") %>' OnCommand="ASPxBConciliados_Command" /></DataItemTemplate>
                </dxwgv:GridViewDataColumn>
            </Columns>
        </dxwgv:ASPxGridView>
        <dxpc:ASPxPopupControl ID="ASPxPopupControl4" runat="server" HeaderText="Unidades" OnWindowCallback="ASPxPopupControl4_WindowCallback">
            <dxpc:PopupControlContentControl ID="PopupControlContentControl4" runat="server" />
        </dxpc:ASPxPopupControl>
        <dxpc:ASPxPopupControl ID="ASPxPopupControl5" runat="server" HeaderText="Beneficiarios">
            <dxpc:PopupControlContentControl ID="PopupControlContentControl5" runat="server" />
        </dxpc:ASPxPopupControl>
    </dxrp:ASPxRoundPanel>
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
                <dxwgv:ASPxGridView ID="ASPxGridView1" runat="server" DataSourceID="SqlDataSourceBenSIM" KeyFieldName="idGenPersona" OnRowUpdating="ASPxGridView1_RowUpdating">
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
    <cc1:MsgBox ID="MsgBox1" runat="server" OnOkChosen="MsgBox1_OkChosen" />
</asp:Content>
