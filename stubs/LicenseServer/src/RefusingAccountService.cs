// Stand-in for the account web service that the licence wizard signs in with (it cannot be had).
// It answers on this machine and refuses: it knows no account, so no password matches, and it
// creates none.
using Valbeza.Account;

namespace LicenseServer
{
    public class RefusingAccountService : IValbezaAccountService
    {
        public isPasswordResponse isPassword(isPasswordRequest request)
        {
            return new isPasswordResponse { @return = false };
        }

        public createAccountResponse createAccount(createAccount request)
        {
            return new createAccountResponse
            {
                @return = new valbezaAccountResponse { returnCode = 3, returnMsg = "No account is created here." }
            };
        }
    }
}
