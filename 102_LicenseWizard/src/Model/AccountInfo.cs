/*
 * Plain field bag for a new user's profile. LicenseService fills it from CollectedData, and
 * AccountServiceHelper.CreateAccount maps it onto service attribute entries.
 */
using System.Security;

namespace LicenseWizard.Model
{
    public class AccountInfo
    {
        public string FirstName;
        public string LastName;
        public string EMail;
        public SecureString Password;
        public string Title;
        public string Company;
        public string Address;
        public string City;
        public string State;
        public string ZipCode;
        public string Country;
        public string Phone;
        public bool IsStudent;
    }
}
