/*
 * Exposes an ASP.NET MembershipProvider through IMembershipService, with each member forwarding to
 * the provider given at construction. When that provider is null, the configured
 * Membership.Provider is used instead.
 */
using System.Web.Security;

namespace LANRANIA.Controllers
{
    public class AccountMembershipService : IMembershipService
    {
        private MembershipProvider _provider;

        public AccountMembershipService() : this(null)
        {
        }

        public AccountMembershipService(MembershipProvider provider)
        {
            _provider = provider ?? Membership.Provider;
        }

        public int MinPasswordLength
        {
            get
            {
                return _provider.MinRequiredPasswordLength;
            }
        }

        public bool ValidateUser(string userName, string password)
        {
            return _provider.ValidateUser(userName, password);
        }

        public MembershipCreateStatus CreateUser(string userName, string password, string email)
        {
            MembershipCreateStatus status;
            // Users are created already approved, with no password question or answer and a
            // provider-chosen key. The outcome comes back only through the out status.
            _provider.CreateUser(userName, password, email, null /* passwordQuestion */, null /* passwordAnswer */, true /* isApproved */, null /* providerUserKey */, out status);
            return status;
        }

        public bool ChangePassword(string userName, string oldPassword, string newPassword)
        {
            // Passing true updates the user's last-activity time before the password change.
            MembershipUser currentUser = _provider.GetUser(userName, true /* userIsOnline */);
            return currentUser.ChangePassword(oldPassword, newPassword);
        }
    }
}
