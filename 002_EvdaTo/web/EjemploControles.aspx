<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Register Src="~/CALMEVIAControles/Programa.ascx" TagPrefix="uc" TagName="Programa" %>
<%-- Example of the Cooperator.Framework.Web controls that no page of the site uses, and of CALMEVIAControles/Programa.ascx. --%>
<script runat="server">
    static readonly string[][] Departamentos = { new[] { "05", "Antioquia" }, new[] { "08", "Atlántico" }, new[] { "11", "Bogotá D.C." },
        new[] { "13", "Bolívar" }, new[] { "15", "Boyacá" }, new[] { "17", "Caldas" }, new[] { "76", "Valle del Cauca" } };

    protected void Departamento_CallBackQuery(object sender, CallBackQueryEventArgs e)
    {
        foreach (string[] d in Departamentos)
            if ((e.ItemToSearch == "Codigo" ? d[0] : d[1]).StartsWith(e.TextToSearch, StringComparison.CurrentCultureIgnoreCase))
                e.ComboBoxItemList.AddItem(d[0], d[1]);
    }

    protected void Departamento_ItemChanged(object sender, ItemChangedEventArgs e)
    {
        Resultado.Text = Server.HtmlEncode("Departamento elegido: " + e.NewValue + " " + e.NewText);
    }

    protected void Aceptar_Click(object sender, EventArgs e)
    {
        if (IsValid)
            Resultado.Text = string.Format("Fecha {0:yyyy-MM-dd}, hora {1:HH:mm}, factura {2}, departamento {3}", Fecha.Value, Hora.Value, Factura.Text, Server.HtmlEncode(Departamento.SelectedText));
    }

    protected void Limpiar_Click(object sender, EventArgs e)
    {
        Fecha.Text = FechaOpcional.Text = Hora.Text = Factura.Text = Resultado.Text = "";
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>CALMEVIA SIM - Ejemplo de controles</title>
    <style>body { font-family: Verdana, sans-serif; font-size: 12px; } .zoneHeader { font-weight: bold; color: #335; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <uc:Programa ID="Programa1" runat="server" />
        <p>Fecha: <cc1:DateBox ID="Fecha" runat="server" />
            <cc1:DateValidator ID="ValidaFecha" runat="server" ControlToValidate="Fecha" /></p>
        <p>Fecha opcional: <cc1:DateBox ID="FechaOpcional" runat="server" AllowNull="true" />
            <cc1:DateValidator ID="ValidaFechaOpcional" runat="server" ControlToValidate="FechaOpcional" /></p>
        <p>Hora: <cc1:TimeBox ID="Hora" runat="server" TimeFormat="AmPm" /></p>
        <p>Factura: <cc1:InvoiceBox ID="Factura" runat="server" /></p>
        <p>Departamento: <cc1:ComboBox ID="Departamento" runat="server" AutoPostBack="true" OnCallBackQuery="Departamento_CallBackQuery" OnItemChanged="Departamento_ItemChanged">
            <SearchItems><asp:ListItem Value="Nombre" Text="Nombre" Selected="True" /><asp:ListItem Value="Codigo" Text="Código" /></SearchItems>
        </cc1:ComboBox></p>
        <p><cc1:Button ID="Aceptar" runat="server" ShowConfirmDialog="true" Message="¿Guardar los datos?" OnClick="Aceptar_Click" />
            <cc1:Button ID="Limpiar" runat="server" Text="Limpiar (Esc)" AccessKeyCode="27" CausesValidation="false" OnClick="Limpiar_Click" /></p>
        <asp:Label ID="Resultado" runat="server" />
    </form>
</body>
</html>
