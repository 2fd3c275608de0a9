// Stand-in for Microsoft.Reporting.WebForms (the Report Viewer control, not served):
// only the members that the project calls.
using System.Net;
using System.Security.Principal;

namespace Microsoft.Reporting.WebForms
{
    public interface IReportServerCredentials
    {
        WindowsIdentity ImpersonationUser { get; }
        ICredentials NetworkCredentials { get; }
        bool GetFormsCredentials(out Cookie authCookie, out string userName, out string password, out string authority);
    }
}
