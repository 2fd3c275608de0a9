<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.Administracion" MasterPageFile="~/Principal.Master" Title="Permisos del menú" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Panel ID="Panel11" runat="server">
        <ajaxToolkit:TabContainer ID="TabContainer1" runat="server">
            <ajaxToolkit:TabPanel ID="TabPanel1" runat="server" HeaderText="Permisos por usuario">
                <ContentTemplate>
                    <asp:UpdatePanel ID="UpdatePanel2" runat="server">
                        <ContentTemplate>
                            Usuario:
                            <ajaxToolkit:ComboBox ID="CBoxUsuarios" runat="server" DataSourceID="SqlDataSourceUsuariospermiso" DataTextField="nombresUsuario"
                                DataValueField="codigoUsuario" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="CBoxUsuarios_SelectedIndexChanged">
                                <asp:ListItem Value="" Text="Seleccione un usuario" />
                            </ajaxToolkit:ComboBox>
                            <asp:SqlDataSource ID="SqlDataSourceUsuariospermiso" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorio %>"
                                SelectCommand="SELECT codigoUsuario, nombresUsuario + ' (' + codigoUsuario + ')' AS nombresUsuario FROM GenUsuario WHERE estado = 'A' ORDER BY nombresUsuario" />
                        </ContentTemplate>
                    </asp:UpdatePanel>
                    <asp:UpdatePanel ID="UpdatePanel5" runat="server">
                        <ContentTemplate>
                            <asp:GridView ID="GrvPermisosmenu" runat="server" AutoGenerateColumns="false">
                                <Columns>
                                    <asp:BoundField DataField="NombreMenu" HeaderText="Entrada del menú" />
                                    <asp:BoundField DataField="Direccion" HeaderText="Página" />
                                    <asp:TemplateField HeaderText="Permitido">
                                        <ItemTemplate><asp:CheckBox ID="CheckBox2" runat="server" Checked='<%# Eval("ActivarMenu") %>' /></ItemTemplate>
                                    </asp:TemplateField>
                                    <asp:TemplateField HeaderText="Rol">
                                        <ItemTemplate>
                                            <asp:DropDownList ID="Rol" runat="server" DataSourceID="SqlDataSourceRoles" DataTextField="NombreRol" DataValueField="idRol"
                                                AppendDataBoundItems="true" SelectedValue='<%# Eval("idRol") is DBNull ? "0" : Eval("idRol").ToString() %>'>
                                                <asp:ListItem Value="0" Text="Sin rol" />
                                            </asp:DropDownList>
                                        </ItemTemplate>
                                    </asp:TemplateField>
                                </Columns>
                            </asp:GridView>
                            <asp:SqlDataSource ID="SqlDataSourceRoles" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorioAdminSIM %>"
                                SelectCommand="SELECT idRol, NombreRol FROM Rol ORDER BY idRol" />
                            <asp:ImageButton ID="IbtAplicarpermiso" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_aplicar.gif" AlternateText="Aplicar permisos" ToolTip="Aplicar permisos" Visible="false" OnClick="IbtAplicarpermiso_Click" />
                            <cc1:MsgBox ID="MsgBox1" runat="server" />
                        </ContentTemplate>
                    </asp:UpdatePanel>
                </ContentTemplate>
            </ajaxToolkit:TabPanel>
            <ajaxToolkit:TabPanel ID="TabPanel2" runat="server" HeaderText="Registrar entrada del menú">
                <ContentTemplate>
                    <asp:UpdatePanel ID="UpdatePanel4" runat="server">
                        <ContentTemplate>
                            <asp:DetailsView ID="DtviewRegMenu" runat="server" DataSourceID="SqlDataSource1" DefaultMode="Insert" AutoGenerateRows="false" AutoGenerateInsertButton="true">
                                <Fields>
                                    <asp:BoundField DataField="idmenu" HeaderText="Id" />
                                    <asp:BoundField DataField="NombreMenu" HeaderText="Nombre" />
                                    <asp:BoundField DataField="ValorMenu" HeaderText="Valor" />
                                    <asp:BoundField DataField="Direccion" HeaderText="Página (~/...)" />
                                    <asp:BoundField DataField="tipo" HeaderText="Tipo (P: en el menú)" />
                                    <asp:BoundField DataField="nodopadre" HeaderText="Entrada padre (0: primer nivel)" />
                                </Fields>
                            </asp:DetailsView>
                            <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorioAdminSIM %>"
                                InsertCommand="INSERT INTO Menu (idmenu, NombreMenu, ValorMenu, Direccion, Estado, tipo, nodopadre) VALUES (@idmenu, @NombreMenu, @ValorMenu, ISNULL(@Direccion, ''), 'A', ISNULL(@tipo, 'P'), ISNULL(@nodopadre, 0))" />
                        </ContentTemplate>
                    </asp:UpdatePanel>
                </ContentTemplate>
            </ajaxToolkit:TabPanel>
        </ajaxToolkit:TabContainer>
    </asp:Panel>
</asp:Content>
