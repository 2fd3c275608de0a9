<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.WebDirectorio.Administrator" MasterPageFile="~/Principal.Master" Title="Permisos del menú (grilla)" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <dxtc:ASPxPageControl ID="ASPxPageControl1" runat="server">
        <dxtc:TabPage runat="server" Text="Permisos por usuario">
            Usuario:
            <dxe:ASPxComboBox ID="ASPxCBoxUsuarios" runat="server" DataSourceID="SqlDataSourceUsuariospermiso" TextField="codigoUsuario" ValueField="codigoUsuario"
                AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="ASPxCBoxUsuarios_SelectedIndexChanged">
                <asp:ListItem Value="" Text="" />
            </dxe:ASPxComboBox>
            <asp:SqlDataSource ID="SqlDataSourceUsuariospermiso" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorio %>"
                SelectCommand="SELECT codigoUsuario FROM GenUsuario WHERE estado = 'A' ORDER BY codigoUsuario" />
            <asp:HiddenField ID="HiddenField1" runat="server" />
            <asp:UpdatePanel ID="UpdatePanel5" runat="server">
                <ContentTemplate>
                    <dxwgv:ASPxGridView ID="ASPxGrvPermisos" runat="server" DataSourceID="SqlDataSource2" KeyFieldName="idPerfilesPermitidos" Visible="false"
                        OnRowDeleting="ASPxGrvPermisos_RowDeleting" OnRowInserting="ASPxGrvPermisos_RowInserting" OnRowUpdating="ASPxGrvPermisos_RowUpdating"
                        OnPageIndexChanged="ASPxGrvPermisos_PageIndexChanged">
                        <Columns>
                            <dxwgv:GridViewCommandColumn ShowEditButton="true" ShowDeleteButton="true" ShowNewButton="true" />
                            <dxwgv:GridViewDataTextColumn FieldName="idPerfilesPermitidos" Caption="Id" ReadOnly="true" />
                            <dxwgv:GridViewDataTextColumn FieldName="idMenu" Caption="Entrada del menú" />
                            <dxwgv:GridViewDataTextColumn FieldName="NombreMenu" Caption="Nombre" ReadOnly="true" />
                            <dxwgv:GridViewDataTextColumn FieldName="idRol" Caption="Rol" />
                        </Columns>
                    </dxwgv:ASPxGridView>
                    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorioAdminSIM %>"
                        SelectCommand="SELECT p.idPerfilesPermitidos, p.idMenu, m.NombreMenu, p.idRol FROM PermisosMenu p INNER JOIN Menu m ON m.idmenu = p.idMenu WHERE p.CodigoUsuario = @CodigoUsuario ORDER BY p.idMenu"
                        InsertCommand="INSERT INTO PermisosMenu (CodigoUsuario, idMenu, idRol) VALUES (@CodigoUsuario, @idMenu, @idRol)"
                        UpdateCommand="UPDATE PermisosMenu SET idMenu = @idMenu, idRol = @idRol WHERE idPerfilesPermitidos = @idPerfilesPermitidos"
                        DeleteCommand="DELETE FROM PermisosMenu WHERE idPerfilesPermitidos = @idPerfilesPermitidos">
                        <SelectParameters>
                            <asp:ControlParameter Name="CodigoUsuario" ControlID="HiddenField1" PropertyName="Value" />
                        </SelectParameters>
                    </asp:SqlDataSource>
                    <cc1:MsgBox ID="MsgBox1" runat="server" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </dxtc:TabPage>
        <dxtc:TabPage runat="server" Text="Programas (entradas del menú)">
            <asp:UpdatePanel ID="UpdatePanel4" runat="server">
                <ContentTemplate>
                    <dxwgv:ASPxGridView ID="ASPxGrVRegprograma" runat="server" DataSourceID="SqlDataSource1" KeyFieldName="idmenu">
                        <Columns>
                            <dxwgv:GridViewDataTextColumn FieldName="idmenu" Caption="Id" />
                            <dxwgv:GridViewDataTextColumn FieldName="NombreMenu" Caption="Nombre" />
                            <dxwgv:GridViewDataTextColumn FieldName="Direccion" Caption="Página" />
                            <dxwgv:GridViewDataTextColumn FieldName="nodopadre" Caption="Padre" />
                        </Columns>
                    </dxwgv:ASPxGridView>
                    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorioAdminSIM %>"
                        SelectCommand="SELECT idmenu, NombreMenu, Direccion, nodopadre FROM Menu ORDER BY idmenu" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </dxtc:TabPage>
    </dxtc:ASPxPageControl>
</asp:Content>
