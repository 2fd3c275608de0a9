/*
 * Shows a server report in a ReportViewer, taking the report path from the ItemPath query value.
 * The report appears only when the session user has an active, enabled menu entry whose link
 * carries that same ItemPath. Otherwise, or when anything fails, the viewer is hidden and the
 * message panel shows why. Server address and credentials come from appSettings, and every other
 * query-string value is passed on as a report parameter.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Security.Principal;

using JalmeRen;
using Microsoft.Reporting.WebForms;

namespace EvdaTo.WebDirectorio
{
    public class AdminSIMReport : System.Web.UI.Page
    {
        protected ReportViewer AdminReport;
        protected HtmlGenericControl divMensaje;
        protected Label lblMensaje;
        protected HyperLink hplCerrar;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Configures the viewer only on the first request; postbacks from the viewer keep the
        /// path, server and parameters set here.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                string rp = "";
                try
                {
                    
                    if (Request.QueryString.Keys.Count > 0 && Request.QueryString["ItemPath"] != null)
                    {
                        rp = Request.QueryString["ItemPath"];
                        // Sólo se muestran los reportes de las entradas activas del menú del usuario.
                        bool permitido = false;
                        CALMEVIAUsuario usuario = (CALMEVIAUsuario)Session["Usuario"];
                        // Without a session user no menu entry is checked, permitido stays false
                        // and the refusal below is thrown.
                        if (usuario != null)
                            foreach (System.Data.DataRow row in CALMEVIASeguridad.Consultar_Permisos_Menu(usuario.NombreUsuario).Rows)
                            {
                                string direccion = row["Direccion"].ToString();
                                // An entry matches when ActivarMenu parses as true, Estado is A
                                // and its link's query part has an ItemPath equal to the requested
                                // one. For example, a link "x.aspx?ItemPath=/R/A" permits only
                                // ItemPath=/R/A. Text that is not a boolean makes bool.Parse throw
                                // into the catch.
                                if (bool.Parse(row["ActivarMenu"].ToString()) && row["Estado"].ToString() == "A" && direccion.IndexOf('?') >= 0
                                    && HttpUtility.ParseQueryString(direccion.Substring(direccion.IndexOf('?') + 1))["ItemPath"] == rp)
                                    permitido = true;
                            }
                        if (!permitido)
                            throw new Exception("No tiene permiso para ver el reporte solicitado");
                        AdminReport.ServerReport.ReportPath = rp;
                        String uri = System.Configuration.ConfigurationManager.AppSettings["Reportes_URL"];
                        String userName = System.Configuration.ConfigurationManager.AppSettings["Reportes_Usuario"];
                        String password = System.Configuration.ConfigurationManager.AppSettings["Reportes_Password"];

                        AdminReport.ServerReport.ReportServerUrl = new Uri(uri);
                        AdminReport.ServerReport.ReportServerCredentials = new ReportServerCredentials(userName, password, "CALMEVIA");

                        // Verificar si existen más de un parametro enviado.
                        if (Request.QueryString.Keys.Count > 1)
                        {
                            // One slot per query key except ItemPath; with keys ItemPath, A and B
                            // the array has two entries, filled in key order.
                            Microsoft.Reporting.WebForms.ReportParameter[] prm = new Microsoft.Reporting.WebForms.ReportParameter[Request.QueryString.Keys.Count - 1];
                            int i = 0;

                            string key;
                            string value;

                            for (int j = 0; j <= Request.QueryString.Keys.Count - 1; j++)
                            {
                                key = Request.QueryString.Keys[j];
                                value = Request.QueryString[key];
                                if (key != "ItemPath")
                                {
                                    prm[i] = new Microsoft.Reporting.WebForms.ReportParameter(key, value);
                                    i += 1;
                                }
                            }

                            // Any exception from sending the parameters lands in the catch below
                            // and hides the viewer.
                            AdminReport.ServerReport.SetParameters(prm);

                        }
                    }
                    else
                    {
                        lblMensaje.Text = "No se ha informado la ruta del reporte a visualizar";
                        divMensaje.Visible = true;
                        AdminReport.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    // Permission refusals, configuration problems and report errors all end here,
                    // with their message shown instead of the report.
                    lblMensaje.Text = ex.Message;
                    divMensaje.Visible = true;
                    AdminReport.Visible = false;
                }
            }
        }
    }
}
