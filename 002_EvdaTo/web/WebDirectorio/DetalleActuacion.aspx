<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.DetalleActuacion" MasterPageFile="~/Principal.Master" Title="Detalle de actuación" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>Detalle de la actuación</h3>
    <asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_volver.gif" AlternateText="Volver" ToolTip="Volver" CausesValidation="false" OnClick="ImageButton1_Click" />
    <asp:DetailsView ID="dtvPeticion" runat="server" DataSourceID="SqlDataSourceAct" AutoGenerateRows="false" AutoGenerateEditButton="true"
        OnItemUpdating="dtvPeticion_ItemUpdating" OnItemUpdated="dtvPeticion_ItemUpdated" OnDataBinding="dtvPeticion_DataBinding">
        <Fields>
            <asp:BoundField DataField="idProProfesional" HeaderText="Profesional" />
            <asp:BoundField DataField="ARB_SUCU" HeaderText="Sucursal" />
            <asp:BoundField DataField="fechaActuacion" HeaderText="Fecha de la actuación" />
            <asp:BoundField DataField="descripcion" HeaderText="Descripción" />
            <asp:BoundField DataField="comentarios" HeaderText="Comentarios" />
            <asp:TemplateField HeaderText="Estado">
                <ItemTemplate><%# Eval("idAcpEstado") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="TextBox12" runat="server" ReadOnly="true" Text='<%# Bind("idAcpEstado") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Petición">
                <ItemTemplate><%# Eval("codigoCaso") %></ItemTemplate>
                <EditItemTemplate><cc1:TextBox ID="TextBox13" runat="server" ReadOnly="true" Text='<%# Bind("codigoCaso") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Actuación">
                <ItemTemplate><%# Eval("idAcpActuacion") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="TextBox14" runat="server" ReadOnly="true" Text='<%# Bind("idAcpActuacion") %>' /></EditItemTemplate>
            </asp:TemplateField>
        </Fields>
    </asp:DetailsView>
    <asp:SqlDataSource ID="SqlDataSourceAct" runat="server" ConnectionString="<%$ ConnectionStrings:ConexionDirectorio %>"
        SelectCommand="SELECT a.idProProfesional, a.ARB_SUCU, a.fechaActuacion, a.descripcion, a.comentarios, a.idAcpEstado, c.codigoCaso, a.idAcpActuacion FROM AcpActuacion a INNER JOIN BenCaso c ON c.idBenCaso = a.idBenCaso WHERE a.idAcpActuacion = @IdAcpActuacion"
        UpdateCommand="UPDATE AcpActuacion SET idProProfesional = @idProProfesional, ARB_SUCU = @ARB_SUCU, fechaActuacion = @fechaActuacion, descripcion = @descripcion, comentarios = @comentarios, fechaAuditoria = getdate(), tipoAuditoria = 'M' WHERE idAcpActuacion = @IdAcpActuacion">
        <SelectParameters>
            <asp:QueryStringParameter Name="IdAcpActuacion" QueryStringField="IdAcpActuacion" />
        </SelectParameters>
        <UpdateParameters>
            <asp:QueryStringParameter Name="IdAcpActuacion" QueryStringField="IdAcpActuacion" />
        </UpdateParameters>
    </asp:SqlDataSource>
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <cc1:MsgBox ID="MsgBox1" runat="server" />
</asp:Content>
