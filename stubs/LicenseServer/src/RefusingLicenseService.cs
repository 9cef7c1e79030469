// Stand-in for the licence web service that the licence wizard asks for licences (it cannot be
// had). It answers on this machine and refuses: no login is authenticated, no licence is
// requested, no licence file is sent. Reports and closings of a transaction are taken note of.
using Valbeza.License;

namespace LicenseServer
{
    public class RefusingLicenseService : ILicenseService
    {
        public AuthenticationResponse Authentication(Authentication request)
        {
            var message = request.AuthenticationRequestMsg;
            return new AuthenticationResponse
            {
                AuthenticationResponseMsg = Refusal<authenticationResponseMsgV2>(
                    $"No licence is granted here: the login '{message?.username}' for {message?.currententitlementtype} {message?.currententitlementvalue} is refused.")
            };
        }

        public LicenseRequestResponse LicenseRequest(LicenseRequest request)
        {
            return new LicenseRequestResponse
            {
                LicenseRequestResponseMsg = Refusal<licenseRequestResponseMsgV2>(
                    $"No licence is granted here: the request for host id '{request.LicenseRequestMsg?.hardwareid}' is refused.")
            };
        }

        public LicenseFileRequestResponse LicenseFileRequest(LicenseFileRequest request)
        {
            return new LicenseFileRequestResponse
            {
                LicenseFileRequestResponseMsg = Refusal<licenseFileRequestResponseMsgV2>("No licence file is sent here.")
            };
        }

        public TransactionCompleteResponse TransactionComplete(TransactionComplete request)
        {
            return new TransactionCompleteResponse { TransactionCompleteResponseMsg = new transactionCompleteResponseMsgV2 { status = "S" } };
        }

        public CustomerLicensingReportResponse CustomerLicensingReport(CustomerLicensingReport request)
        {
            return new CustomerLicensingReportResponse { CustomerLicensingReportResponseMsg = new customerLicensingReportResponseMsgV2 { status = "S" } };
        }

        private static T Refusal<T>(string text) where T : responseMsgV2, new()
        {
            return new T { status = "E", msgcode = "error.refused", msgtext = text };
        }
    }
}
