/*
 * Declares forms-authentication sign-in, with an optional persistent cookie, and sign-out.
 */
using System;
using System.Web;
using System.Web.Security;

namespace LANRANIA.Controllers {
    public interface IFormsAuthentication  {

        void SignIn(String userName, Boolean createPersistentCookie);

        void SignOut();

    }



}
