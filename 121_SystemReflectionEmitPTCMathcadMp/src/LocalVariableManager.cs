using System.Collections.Generic;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
  //a simple class that is involved with
  //registering local variables to be used
  //by MPLILGenerator and ILGeneratorStore
  internal class LocalVariableManager
  {
    MethodBase _method;
    List<Type> _locals = new List<Type>();
    List<bool> _pinned = new List<bool>();

    public LocalVariableManager(MethodBase method)
    {
      _method = method;
    }

    public int Count { get => _locals.Count; }



    //pends existing local variables
    //(e.g. useful when defining local variables from generated code in MPLILGenerator)
    public LocalBuilder DeclareLocal(Type type, bool pinned, string? tag = null)
    {
      // The count is taken before adding, so indices start at 0 and run without gaps; the tag is
      // not used.
      int m_count = _locals.Count;
      _locals.Add(type);
      _pinned.Add(pinned);

      return new LocalBuilder(m_count, type, _method, pinned);
    }

    /// <summary>
    /// The signature lists local types in declaration order, so each LocalBuilder index matches its
    /// slot. With no locals the signature is empty.
    /// </summary>
    public StandaloneSignatureHandle CreateSignature(MetadataBuilder metadata, TypeBuilder typeBuilder, TypeDefinitionHandle typeHandle)
    {
      var blobBuilder = new BlobBuilder(256);

      BlobEncoder blobEncoder = new BlobEncoder(blobBuilder);
      // The count given here must equal the number of variables added below, or the encoder fails.
      LocalVariablesEncoder lve = blobEncoder.LocalVariableSignature(_locals.Count);

      for (int i = 0; i < _locals.Count; i++)
      {
        lve.AddVariable().Type(false, _pinned[i]).FromType(_locals[i], typeBuilder, typeHandle);
      }

      StandaloneSignatureHandle res = metadata.AddStandaloneSignature(metadata.GetOrAddBlob(blobBuilder));
      return res;
    }

  }
}
