/*
 * Supplies fixed Windows credentials to a Reporting Services report viewer: the user, password and
 * domain given at construction are handed out as a network credential, while impersonation and
 * forms authentication are both declined.
 */
using Microsoft.Reporting.WebForms;
using System.Security.Principal;
using System.Net;

namespace JalmeRen
{
    public class ReportServerCredentials : IReportServerCredentials
    {
        private string _userName;
        private string _password;
        private string _domain;


        public ReportServerCredentials(string userName, string password, string domain)
        {
            _userName = userName;
            _password = password;
            _domain = domain;
        }


        public WindowsIdentity ImpersonationUser
        {
            get
            {
                return null;  // Use default identity.
            }
        }


        public ICredentials NetworkCredentials
        {
            get
            {
                // A new NetworkCredential is built from the stored fields on every read, and those
                // fields are only set by the constructor.
                return new NetworkCredential(_userName, _password, _domain);
            }
        }
        public bool GetFormsCredentials(out Cookie authCookie, out string user, out string password, out string authority)
        {

            // Do not use forms credentials to authenticate.
            authCookie = null;
            user = password = authority = null;

            return false;
        }
    }
}
