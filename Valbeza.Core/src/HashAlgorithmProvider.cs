using System.IO;
using System.Security.Cryptography;

namespace Valbeza
{
    /// <summary>
    /// The hash that the application compares contents by (registered with the service registry).
    /// </summary>
    public interface IHashAlgorithmProvider
    {
        byte[] ComputeHash(Stream stream);
    }

    /// <summary>
    /// SHA-256 of the stream's content.
    /// </summary>
    public class HashAlgorithmProvider : IHashAlgorithmProvider
    {
        public byte[] ComputeHash(Stream stream)
        {
            using (var algorithm = SHA256.Create())
            {
                return algorithm.ComputeHash(stream);
            }
        }
    }
}
