using MplProcBind; // mpl representation namespace
using System.Reflection;

namespace gen {
  /// <summary>
  /// Represents an already resolved .NET field identifier.
  /// </summary>
  class ForeignField : ResolvedForeignId {
    private FieldInfo m_fi;
    // Initialising constructor
    public ForeignField(string id, FieldInfo fi) : base(id) {
      m_fi = fi;
      // The id is cached right away, once the field info has been assigned.
      CacheId();
    }
    /// <summary>
    /// Create an <code>mpl</code> object from pre-analysed
    /// .NET field information.
    /// </summary>
    /// <param name="bcasm">base class assembler context</param>
    /// <returns>MPL meta object representing a foreign field</returns>
    public override MetaObj CreateMetaObj(IlAsm bcasm) {
      // The field info resolved at construction is reused, so no lookup is done again when the
      // meta object is created.
      return MetaObj.NewMetaObj(m_fi);
    }
  } // ForeignField
} // gen
