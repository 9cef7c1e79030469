/*
 * Holds serialization metadata: who created the data, who last modified it, and a version number.
 * The creator and last modifier are both set to the current Windows account name at construction,
 * and the version starts at 1.
 */
using System;
using System.Xml;
using System.Security.Principal;

namespace Valbeza.Controls.Core.Serialization;

/// <summary>
/// Metadata model providing some information for 
/// the automatic serialization and deserialization.
/// </summary>

public class MetadataModel: IMetadataModel
{
    private string _creator;
    private string _lastModified;
    private int _version = 1;

	public MetadataModel()
	{
        _creator = WindowsIdentity.GetCurrent().Name;
        // A new model starts with its creator as its last modifier.
        _lastModified = _creator;
	  }

  /// <summary>
  /// Chains to the parameterless constructor, so the creator and last-modifier names are filled in
  /// the same way.
  /// </summary>
  public MetadataModel(XmlDocument xmlMetadata) : this()
  {   
  }

  public string Creator
  {
     get { return _creator; }
     set { _creator = value; } 
  }

  public string LastModified
  {
     get { return _lastModified; }
     set { _lastModified = value; }
  }
    
  public int Version
  {
     get { return _version; }
     set { _version = value; }
  }

}
