using System.Reflection;
using System.Web.UI;

[assembly: AssemblyTitle("Cooperator.Framework.Web")]
[assembly: WebResource("Cooperator.Framework.Web.Controls.Resources.DateBox.js", "text/javascript")]
[assembly: WebResource("Cooperator.Framework.Web.Controls.Resources.DateBox.css", "text/css")]
[assembly: WebResource("Cooperator.Framework.Web.Controls.Resources.DateBoxImageLink.gif", "image/gif")]
[assembly: WebResource("Cooperator.Framework.Web.Controls.Resources.TimeBox.js", "text/javascript")]
[assembly: WebResource("Cooperator.Framework.Web.Controls.Resources.InvoiceBox.js", "text/javascript")]
[assembly: WebResource("Cooperator.Framework.Web.Controls.Resources.Button.js", "text/javascript")]
[assembly: WebResource("Cooperator.Framework.Web.Controls.Resources.ComboBox.js", "text/javascript")]
[assembly: WebResource("Cooperator.Framework.Web.Controls.Resources.ComboBoxShow.gif", "image/gif")]
[assembly: WebResource("Cooperator.Framework.Web.Controls.Resources.ComboBoxOk.gif", "image/gif")]
[assembly: WebResource("Cooperator.Framework.Web.Controls.Resources.ComboBoxCancel.gif", "image/gif")]
