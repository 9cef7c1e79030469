/*
 * Document metadata: the creator, the last-modified text, and an integer version.
 */
namespace Valbeza.Controls.Core.Serialization
{
    public interface IMetadataModel
    {
        string Creator { get; set; }
        string LastModified { get; set; }
        int Version { get; set; }
    }
}
