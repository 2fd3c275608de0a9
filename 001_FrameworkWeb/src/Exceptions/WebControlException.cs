/*
 * Two message-only exceptions; catching WebControlException also catches
 * NotValidControlToValidateException, which derives from it.
 */
using System;

namespace Cooperator.Framework.Web.Exceptions
{
    public class WebControlException : Exception
    {
        public WebControlException(string message) : base(message) { }
    }

    public class NotValidControlToValidateException : WebControlException
    {
        public NotValidControlToValidateException(string message) : base(message) { }
    }
}
