// Client of the licence web service (SOAP over BasicHttpBinding): its contract, its messages and
// the proxy. The endpoint address comes from the program's configuration (endpoint
// "LicenseServicePort") or from the address handed to the proxy.
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace Valbeza.License
{
    /// <summary>
    /// The fields every request carries.
    /// </summary>
    public abstract class requestMsgV2
    {
        /// <summary>
        /// Every request message inherits these three fields, and XmlSerializer writes inherited
        /// fields before a derived type's own fields, so they open each request body.
        /// </summary>
        public string requestorid;
        public string requestsrc;
        public string version;
    }

    /// <summary>
    /// The fields every answer carries. status: S success, E error (msgtext tells why); any other
    /// status means "not yet".
    /// </summary>
    public abstract class responseMsgV2
    {
        /// <summary>
        /// Every answer inherits these fields; an answer type with no fields of its own, such as
        /// the transaction-complete answer, carries only these.
        /// </summary>
        public string status;
        public string msgcode;
        public string msgtext;
        public string url;
        public string parameters;
    }

    /// <summary>
    /// All fields here and in the other messages are strings, so flags such as upgradeneeded travel
    /// as text and the caller chooses their values.
    /// </summary>
    public class authenticationRequestMsgV2 : requestMsgV2
    {
        public string username;
        public string password;
        public string custnum;
        public string currententitlementtype;
        public string currententitlementvalue;
        public string licensetype;
        public string locale;
        public string upgradeneeded;
    }

    public class authenticationResponseMsgV2 : responseMsgV2
    {
        /// <summary>
        /// authid is the only field the authentication answer adds; each later request message has
        /// an authid field of its own.
        /// </summary>
        public string authid;
    }

    /// <summary>
    /// Shares username, licensetype, locale and the two current-entitlement fields with the
    /// authentication request, and adds hardware and product fields.
    /// </summary>
    public class licenseRequestMsgV2 : requestMsgV2
    {
        public string authid;
        public string hardwaretype;
        public string hardwareid;
        public string username;
        public string currententitlementtype;
        public string currententitlementvalue;
        public string licensetype;
        public string productfamily;
        public string upgradeflag;
        public string priorproductcode;
        public string locale;
    }

    public class licenseRequestResponseMsgV2 : responseMsgV2
    {
        public string requestid;
        /// <summary>
        /// pollinterval arrives as a string; a caller that waits on it must parse it and handle an
        /// empty or non-numeric value.
        /// </summary>
        public string pollinterval;
    }

    /// <summary>
    /// Carries the requestid that the licence-request answer returns, and the authid, so the server
    /// can match this call to that request.
    /// </summary>
    public class licenseFileRequestMsgV2 : requestMsgV2
    {
        public string authid;
        public string requestid;
        public string locale;
    }

    public class licenseFileRequestResponseMsgV2 : responseMsgV2
    {
        /// <summary>
        /// licensefile comes back as a single string; nothing in this proxy writes it to disk.
        /// </summary>
        public string licensefile;
    }

    /// <summary>
    /// Has the same authid and requestid fields as the file request.
    /// </summary>
    public class transactionCompleteRequestMsgV2 : requestMsgV2
    {
        public string authid;
        public string requestid;
    }

    public class transactionCompleteResponseMsgV2 : responseMsgV2
    {
    }

    /// <summary>
    /// attribute1 is the only field this request adds beyond authid and requestid.
    /// </summary>
    public class customerLicensingReportRequestMsgV2 : requestMsgV2
    {
        public string authid;
        public string requestid;
        public string attribute1;
    }

    public class customerLicensingReportResponseMsgV2 : responseMsgV2
    {
    }

    /// <summary>
    /// With IsWrapped false there is no wrapper element: the one body member becomes the root of
    /// the SOAP body, named after the member, for example AuthenticationRequestMsg.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class Authentication
    {
        /// <summary>
        /// The body member's namespace must match the service namespace, or the server will not
        /// recognise the element; every message contract here uses the same constant.
        /// </summary>
        [MessageBodyMember(Namespace = LicenseServiceClient.Namespace)]
        public authenticationRequestMsgV2 AuthenticationRequestMsg;
    }

    [MessageContract(IsWrapped = false)]
    public class AuthenticationResponse
    {
        [MessageBodyMember(Namespace = LicenseServiceClient.Namespace)]
        public authenticationResponseMsgV2 AuthenticationResponseMsg;
    }

    [MessageContract(IsWrapped = false)]
    public class LicenseRequest
    {
        [MessageBodyMember(Namespace = LicenseServiceClient.Namespace)]
        public licenseRequestMsgV2 LicenseRequestMsg;
    }

    [MessageContract(IsWrapped = false)]
    public class LicenseRequestResponse
    {
        [MessageBodyMember(Namespace = LicenseServiceClient.Namespace)]
        public licenseRequestResponseMsgV2 LicenseRequestResponseMsg;
    }

    [MessageContract(IsWrapped = false)]
    public class LicenseFileRequest
    {
        [MessageBodyMember(Namespace = LicenseServiceClient.Namespace)]
        public licenseFileRequestMsgV2 LicenseFileRequestMsg;
    }

    [MessageContract(IsWrapped = false)]
    public class LicenseFileRequestResponse
    {
        [MessageBodyMember(Namespace = LicenseServiceClient.Namespace)]
        public licenseFileRequestResponseMsgV2 LicenseFileRequestResponseMsg;
    }

    [MessageContract(IsWrapped = false)]
    public class TransactionComplete
    {
        [MessageBodyMember(Namespace = LicenseServiceClient.Namespace)]
        public transactionCompleteRequestMsgV2 TransactionCompleteRequestMsg;
    }

    [MessageContract(IsWrapped = false)]
    public class TransactionCompleteResponse
    {
        [MessageBodyMember(Namespace = LicenseServiceClient.Namespace)]
        public transactionCompleteResponseMsgV2 TransactionCompleteResponseMsg;
    }

    [MessageContract(IsWrapped = false)]
    public class CustomerLicensingReport
    {
        [MessageBodyMember(Namespace = LicenseServiceClient.Namespace)]
        public customerLicensingReportRequestMsgV2 CustomerLicensingReportRequestMsg;
    }

    [MessageContract(IsWrapped = false)]
    public class CustomerLicensingReportResponse
    {
        [MessageBodyMember(Namespace = LicenseServiceClient.Namespace)]
        public customerLicensingReportResponseMsgV2 CustomerLicensingReportResponseMsg;
    }

    /// <summary>
    /// XmlSerializerFormat makes the messages serialize through XmlSerializer, which reads the
    /// public fields of the message classes rather than data-contract members.
    /// </summary>
    [ServiceContract(Name = "LicenseService", Namespace = LicenseServiceClient.Namespace)]
    [XmlSerializerFormat]
    public interface ILicenseService
    {
        /// <summary>
        /// The action is the namespace plus the operation name, for example
        /// urn:valbeza:license:v2/Authentication; ReplyAction "*" accepts an answer whatever action
        /// it carries.
        /// </summary>
        [OperationContract(Action = LicenseServiceClient.Namespace + "/Authentication", ReplyAction = "*")]
        AuthenticationResponse Authentication(Authentication request);

        [OperationContract(Action = LicenseServiceClient.Namespace + "/LicenseRequest", ReplyAction = "*")]
        LicenseRequestResponse LicenseRequest(LicenseRequest request);

        [OperationContract(Action = LicenseServiceClient.Namespace + "/LicenseFileRequest", ReplyAction = "*")]
        LicenseFileRequestResponse LicenseFileRequest(LicenseFileRequest request);

        [OperationContract(Action = LicenseServiceClient.Namespace + "/TransactionComplete", ReplyAction = "*")]
        TransactionCompleteResponse TransactionComplete(TransactionComplete request);

        [OperationContract(Action = LicenseServiceClient.Namespace + "/CustomerLicensingReport", ReplyAction = "*")]
        CustomerLicensingReportResponse CustomerLicensingReport(CustomerLicensingReport request);
    }

    /// <summary>
    /// The proxy. Each call runs on a pool thread and hands back its task.
    /// </summary>
    public class LicenseServiceClient : ClientBase<ILicenseService>
    {
        /// <summary>
        /// Declared const because attribute arguments must be compile-time constants; every
        /// contract, body member and action in this file is built from it.
        /// </summary>
        public const string Namespace = "urn:valbeza:license:v2";

        /// <summary>
        /// The endpoints named in the program's configuration.
        /// </summary>
        public enum EndpointConfiguration
        {
            /// <summary>
            /// The member's name is the configuration name: ToString turns LicenseServicePort into
            /// the endpoint name looked up in the program's configuration.
            /// </summary>
            LicenseServicePort
        }

        /// <summary>
        /// Throws when the configuration has no client endpoint of that name for this contract.
        /// </summary>
        public LicenseServiceClient(EndpointConfiguration endpointConfiguration)
            : base(endpointConfiguration.ToString())
        {
        }

        /// <summary>
        /// Sets the binding and address in code, so the configuration file is not needed.
        /// </summary>
        public LicenseServiceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public Task<AuthenticationResponse> AuthenticationAsync(authenticationRequestMsgV2 AuthenticationRequestMsg)
        {
            // The wrapper is built before Task.Run, so the lambda only captures it and the call
            // itself runs on the pool thread.
            var request = new Authentication { AuthenticationRequestMsg = AuthenticationRequestMsg };
            // A fault or communication error thrown by the channel is stored in the returned task
            // and surfaces when the caller awaits it, not here.
            return Task.Run(() => Channel.Authentication(request));
        }

        /// <summary>
        /// Runs the licence request the same way: the message is wrapped, then sent on a pool
        /// thread.
        /// </summary>
        public Task<LicenseRequestResponse> LicenseRequestAsync(licenseRequestMsgV2 LicenseRequestMsg)
        {
            var request = new LicenseRequest { LicenseRequestMsg = LicenseRequestMsg };
            return Task.Run(() => Channel.LicenseRequest(request));
        }

        /// <summary>
        /// Requests the licence file in the same pattern; its answer's licensefile field holds the
        /// text.
        /// </summary>
        public Task<LicenseFileRequestResponse> LicenseFileRequestAsync(licenseFileRequestMsgV2 LicenseFileRequestMsg)
        {
            var request = new LicenseFileRequest { LicenseFileRequestMsg = LicenseFileRequestMsg };
            return Task.Run(() => Channel.LicenseFileRequest(request));
        }

        /// <summary>
        /// Reports the end of a transaction in the same pattern; the answer holds only the base
        /// fields.
        /// </summary>
        public Task<TransactionCompleteResponse> TransactionCompleteAsync(transactionCompleteRequestMsgV2 TransactionCompleteRequestMsg)
        {
            var request = new TransactionComplete { TransactionCompleteRequestMsg = TransactionCompleteRequestMsg };
            return Task.Run(() => Channel.TransactionComplete(request));
        }

        /// <summary>
        /// Sends the customer licensing report in the same pattern; as with the other calls, a
        /// failure shows only when the task is awaited.
        /// </summary>
        public Task<CustomerLicensingReportResponse> CustomerLicensingReportAsync(customerLicensingReportRequestMsgV2 CustomerLicensingReportRequestMsg)
        {
            var request = new CustomerLicensingReport { CustomerLicensingReportRequestMsg = CustomerLicensingReportRequestMsg };
            return Task.Run(() => Channel.CustomerLicensingReport(request));
        }
    }
}
