// Client of the account web service (SOAP over BasicHttpBinding): its contract, its messages and
// the proxy. The endpoint address comes from the program's configuration (endpoint
// "ValbezaAccountServicePort") or from the address handed to the proxy.
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace Valbeza.Account
{
    public class valbezaAccountRequestEntry
    {
        public string key;
        public string value;
    }

    /// <summary>
    /// A request for a new account: the account's attributes, signed with the requestor's MD5
    /// token of the day.
    /// </summary>
    public class valbezaAccountRequest
    {
        public string requestMd5;
        public string requestorId;
        public string requestTimestamp;
        public valbezaAccountRequestEntry[] attributeValues;
    }

    /// <summary>
    /// returnCode 0: created; 1: some inputs are invalid (returnMsg tells which); 2: the e-mail
    /// address has an account already.
    /// </summary>
    public class valbezaAccountResponse
    {
        public int returnCode;
        public string returnMsg;
    }

    [MessageContract(WrapperName = "isPassword", WrapperNamespace = ValbezaAccountServiceClient.Namespace, IsWrapped = true)]
    public class isPasswordRequest
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public string username;

        [MessageBodyMember(Namespace = "", Order = 1)]
        public string password;
    }

    [MessageContract(WrapperName = "isPasswordResponse", WrapperNamespace = ValbezaAccountServiceClient.Namespace, IsWrapped = true)]
    public class isPasswordResponse
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public bool @return;
    }

    [MessageContract(WrapperName = "createAccount", WrapperNamespace = ValbezaAccountServiceClient.Namespace, IsWrapped = true)]
    public class createAccount
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public valbezaAccountRequest accountRequest;
    }

    [MessageContract(WrapperName = "createAccountResponse", WrapperNamespace = ValbezaAccountServiceClient.Namespace, IsWrapped = true)]
    public class createAccountResponse
    {
        [MessageBodyMember(Namespace = "", Order = 0)]
        public valbezaAccountResponse @return;
    }

    [ServiceContract(Name = "ValbezaAccountService", Namespace = ValbezaAccountServiceClient.Namespace)]
    [XmlSerializerFormat]
    public interface IValbezaAccountService
    {
        [OperationContract(Action = ValbezaAccountServiceClient.Namespace + "/isPassword", ReplyAction = "*")]
        isPasswordResponse isPassword(isPasswordRequest request);

        [OperationContract(Action = ValbezaAccountServiceClient.Namespace + "/createAccount", ReplyAction = "*")]
        createAccountResponse createAccount(createAccount request);
    }

    /// <summary>
    /// The proxy. Each call runs on a pool thread and hands back its task.
    /// </summary>
    public class ValbezaAccountServiceClient : ClientBase<IValbezaAccountService>
    {
        public const string Namespace = "urn:valbeza:account";

        /// <summary>
        /// The endpoints named in the program's configuration.
        /// </summary>
        public enum EndpointConfiguration
        {
            ValbezaAccountServicePort
        }

        public ValbezaAccountServiceClient(EndpointConfiguration endpointConfiguration)
            : base(endpointConfiguration.ToString())
        {
        }

        public ValbezaAccountServiceClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public Task<isPasswordResponse> isPasswordAsync(string username, string password)
        {
            var request = new isPasswordRequest { username = username, password = password };
            return Task.Run(() => Channel.isPassword(request));
        }

        public Task<createAccountResponse> createAccountAsync(valbezaAccountRequest accountRequest)
        {
            var request = new createAccount { accountRequest = accountRequest };
            return Task.Run(() => Channel.createAccount(request));
        }
    }
}
