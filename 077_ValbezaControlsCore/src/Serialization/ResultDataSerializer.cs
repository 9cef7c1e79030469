/*
 * Stores calculation results as one package part with a fixed URI and content type. The XML itself
 * is produced by a SerializableXmlPackagePart wrapping ResultElementsSerializer, and schema
 * failures on write are reported through a dev assert instead of being thrown. Write first adds
 * the part and then fills it. On out-of-memory, isolated-storage or IO failures it deletes the
 * part, so no half-written part stays. Read finds the part by content type, and any exception
 * while reading is asserted and swallowed.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.IO.Packaging;
using System.Xml.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Core;
using Valbeza.IO;

namespace Valbeza.Controls.Core.Serialization
{
    public class ResultDataSerializer : IPackageSerializable
    {
        #region private fields
        private readonly IPackageOperationsProvider _packageOpsProvider;
        private const string ResultUri = "/mathcad/result.xml";
        private const string ResultType = "application/vnd.openxmlformats-officedocument.mathprocessingml.mathcad.result+xml";
        private readonly SerializableXmlPackagePart _partSerializer;
        #endregion

        public const string Result10 ="http://schemas.selnozo.com/result10";

        #region Constructor
        public ResultDataSerializer(IPackageOperationsProvider packageOpsProvider)
        {
            _packageOpsProvider = packageOpsProvider;
            // The validation callback only asserts, so a schema mismatch on write does not stop
            // the save.
            _partSerializer = new SerializableXmlPackagePart(new ResultElementsSerializer(), SerializableXmlPackagePart.OnWriteValidationFailedDevAssert);
        }
        #endregion

        #region IPackageSerializable Members

        public void Write(Package package, bool useTempFile = false)
        {
            try
            {
                // The part is created before writing so that every catch below can remove it by
                // its URI.
                var resultDataPart = _packageOpsProvider.AddPartToPackage(package, ResultUri, ResultType);
                _partSerializer.Write(resultDataPart, useTempFile);
            }
            catch (OutOfMemoryException)
            {
                // Collects garbage to reclaim memory from the failed write before the part is
                // deleted; exception types other than these three propagate to the caller.
                GC.Collect();
                _packageOpsProvider.DeletePartFromPackage(package, ResultUri);
            }
            catch (IsolatedStorageException)
            {
                
                DebugTools.DevAssert(false, "IsolatedStorageException problem is assumed to be fixed and not supposed not be thrown.");
                _packageOpsProvider.DeletePartFromPackage(package, ResultUri);
            }
            catch(IOException)
            {
                //this could happen in the case where the part has been opened in read mode we cannot update it
                DebugTools.DevAssert(false,"IOException is not supposed to be thrown.");
                _packageOpsProvider.DeletePartFromPackage(package, ResultUri);
            }
        }
        public void Read(Package package)
        {

            // A null result means the package has no results part, and nothing is read.
            var resultDataPart = _packageOpsProvider.GetSinglePartByContentType(package, ResultType);
                if (resultDataPart != null)
                {
                    try
                    {
                        _partSerializer.Read(resultDataPart);
                    }
                    catch (Exception ex)
                    {
                        //Could be not well formed
                        DebugTools.DevAssert(false, ex.Message);
                    }
                }
        }
        #endregion

        public static void ClearResults()
        {
          // Empties the shared ResultManager singleton.
          ResultManager.Instance.Clear();
        }

#region xml naming functions
        /// <summary>
        /// Formats the namespace for XML element names written to result.xml.
        /// </summary>
        /// <returns>Namespace.</returns>
        public static XName GetXNameWithResultNameSpace(string name)
        {
            // For example, "result" becomes the name "result" in the Result10 namespace.
            return XName.Get(name, Result10);
        }
#endregion
  }
}
