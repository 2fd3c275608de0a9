<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvdaTo.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>CALMEVIA SIM - Administración</title>
    <style>body { font-family: Verdana, sans-serif; font-size: 12px; } .login { width: 320px; margin: 60px auto; padding: 16px; border: 1px solid #99a; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <div class="login">
            <asp:Label ID="lblBienvenida" runat="server" Text="Administración SIM - Ingrese su usuario y contraseña" Font-Bold="true" />
            <p>Usuario:<br />
                <asp:TextBox ID="txtUsuario" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtUsuario" ErrorMessage="Ingrese el usuario" Text="*" /></p>
            <p>Contraseña:<br />
                <asp:TextBox ID="txtContrasena" runat="server" TextMode="Password" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtContrasena" ErrorMessage="Ingrese la contraseña" Text="*" /></p>
            <asp:ImageButton ID="btnIngresar" runat="server" ImageUrl="~/CALMEVIAImagenes/btn_ingresar.gif" AlternateText="Ingresar" ToolTip="Ingresar" OnClick="btnIngresar_Click" />
            <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
            <p><asp:Label ID="lblMensaje" runat="server" ForeColor="Red" Visible="false" /></p>
        </div>
    </form>
</body>
</html>
