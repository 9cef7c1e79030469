using Mpl;
using Mpl.Run;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO.Packaging;
using System.Globalization;
using System.IO;
using Lorrevex;
using System.IO.IsolatedStorage;
using System.Runtime.Loader;
using System.Runtime.Versioning;
using System.Reflection;

namespace dralevik {
    // ***** XL
    // ** Excel procedures
    public class XL : ExcelSupport {

        // determines whether writeExcel maintains a string table mapping an integer into a string, or simply
        // embeds the string into each cell's XML using the "inline notation" (less space efficient, but much
        // faster).
        public static bool s_UseSharedStrings = false;

        // Determines whether writeExcel creates the target directory when it does not exist.
        // default: false
        static bool s_WriteExcelCreateDirectories = false;

        // default: false
        static bool s_WriteExcelOverwritesFiles = false;

        // When False, attempts to writeExcel() will raise an exception.
        // default: true
        static bool s_WriteExcelEnabled = true;

        // When False, writeExcel() will delete the old file it writing when the process is done.
        // default: false
        static bool s_WriteExcelKeepOld = false;


        // ***** DocumentContext
        // ** nested class

        // conceptually reusable context for originating a set of operations that write Excel files from a given template.
        public class DocumentContext {

            // *** nsManager
            // helps with X-Paths relevant to XML Namespaces
            public XmlNamespaceManager nsManager;

            // *** documentPart
            // workbook part, which lists the sheets
            public PackagePart documentPart;

            // *** sheetDoc
            // the sheet being read from.
            public XmlDocument sheetDoc;

            public Uri documentUri;


            // *** xlPackage
            // made available for functions that need it, caller owns.
            public Package xlPackage;

            // *** nt
            // nametable used to create nsManager
            public XmlNameTable nt;

            // string-cell support

            public XmlDocument stringDoc;

            public PackagePart stringPart;

            // XML node for the table that actually contains the strings
            public XmlNode stringTableNode;

            // maps integers to strings
            public Dictionary<int, string> sharedStrings_IntToString;

            // maps strings to indices into the string table
            public Dictionary<string, int> sharedStrings_StringToInt;

            // the number of shared strings reported at the string table's root node's 'count' attribute -- reports the number of shared strings used
            // when the file was written, but does not change as the file is subsequently updated.
            public int sharedStringInitialTotalCount;

            // incremented each time a shared string id is requested.
            public int sharedStringRunningTotalCount;

            public PackagePart sheetPart;

            public DocumentContext(Package package) {
                xlPackage = package;
            }
        }

        // ***** IsolatedLoadContext
        // ** Class
        // used when attempting to manage writing large Excel files.
        // The only purpose, I think, is to allow for automatic
        // unloading of the assembly after the operation is complete.
        // It prevents the main thread from sharing in the loading of
        // new code.
        public class IsolatedLoadContext : AssemblyLoadContext {
            public IsolatedLoadContext() : base(isCollectible: true) { }

            protected override Assembly Load(AssemblyName assemblyName) {
                // we don't want to load any assemblies except those explicitly defined. This allows all assemblies to be shared.
                return null;
            }
        }

        //  Important
        // document for help on the various classes involved:
        //   https://docs.microsoft.com/en-us/dotnet/api/system.io.packaging




        public static void LoadStringDocIfNeeded(DocumentContext context) {
            foreach (PackageRelationship r in context.documentPart.GetRelationshipsByType(s_SharedStringsRelationshipType)) {
                if (context.stringDoc == null) {
                    Uri uri = PackUriHelper.ResolvePartUri(context.documentUri, r.TargetUri);
                    PackagePart docPart = context.xlPackage.GetPart(uri);
                    context.stringDoc = new XmlDocument(context.nt);
                    context.stringPart = docPart;
                    context.sharedStrings_IntToString = new Dictionary<int, string>();
                    context.sharedStrings_StringToInt = new Dictionary<String, int>();
                    if (docPart != null) {
                        context.stringDoc.Load(docPart.GetStream());
                        context.stringTableNode = context.stringDoc.SelectSingleNode("//s:sst", context.nsManager);
                        // Shared string indices are the 0-based positions of the children of sst.
                        // A cell with v=0 refers to the first child.
                        int i = -1;
                        for (XmlNode s = context.stringTableNode.FirstChild; s != null; s = s.NextSibling) {
                            context.sharedStrings_IntToString[++i] = s.InnerText;
                        }
                        // A missing or malformed count attribute leaves the initial count at zero
                        // rather than failing the read.
                        try {
                            context.sharedStringInitialTotalCount = Int32.Parse(context.stringTableNode.Attributes["count"].Value);
                        } catch (Exception) {
                        }
                    }
                    // Only the first shared-strings relationship is used. Because stringDoc is
                    // already set, later calls do nothing.
                    return;
                }
            }
        }

        public static string GetSharedString(int n, DocumentContext context) {
            return context.sharedStrings_IntToString[n];
        }

        public static int GetSharedStringId(string s, DocumentContext context) {
            if (!s_UseSharedStrings) AppException.Raise("GetSharedStringId called when s_UseSharedStrings is false.");
            LoadStringDocIfNeeded(context);
            // This counts every request, including repeats. New ids come from the size of the
            // id-to-string table, which holds the strings loaded from the file, so they extend
            // the loaded ids.
            context.sharedStringRunningTotalCount++;
            if (context.sharedStrings_StringToInt.ContainsKey(s)) {
                return context.sharedStrings_StringToInt[s];
            }

            // New strings get ids in order of first use. If the table already has 5 entries, the
            // next new string gets id 5.
            int n = context.sharedStrings_IntToString.Count;

            context.sharedStrings_StringToInt[s] = n;
            context.sharedStrings_IntToString[n] = s;
            return n;
        }

        /// <summary>
        /// Returns the cell's raw text, or null for a missing node or a cell without v/is.
        /// Shared-string cells resolve to their table text, and an unknown t value raises an error.
        /// </summary>
        public static string cellNodeContent(XmlNode cellNode, ref DocumentContext context) {
            if (cellNode == null) return null;
            string cellType = string.Empty;
            XmlAttribute att = cellNode.Attributes["t"];
            if (att != null) cellType = att.Value;
            string cellValue = null;
            XmlNode n;
            switch (cellType) {
                case "str":
                case "b":
                case "e":
                    n = cellNode.SelectSingleNode("w:v", context.nsManager);
                    if (n != null) cellValue = n.InnerText;
                    break;
                case "n":
                case "":
                    n = cellNode.SelectSingleNode("w:v", context.nsManager);
                    if (n != null) cellValue = n.InnerText;
                    break;
                case "s":
                    n = cellNode.SelectSingleNode("w:v", context.nsManager);
                    if (n != null) cellValue = n.InnerText;
                    LoadStringDocIfNeeded(context);
                    // A shared-string cell whose v is missing gives Convert.ToInt32(null) = 0, so
                    // it reads string 0.
                    cellValue = GetSharedString(Convert.ToInt32(cellValue), context);
                    break;
                case "inlineStr":
                    n = cellNode.SelectSingleNode("w:is", context.nsManager);
                    if (n != null) cellValue = n.InnerText;
                    break;
                default:
                    AppException.Raise($"Unsupported cellType = '{cellType}'");
                    break;
            }
            return cellValue;
        }

        static int rowNumber(XmlNode rowNode) { return int.Parse(rowNode.Attributes["r"].Value); }

        static int columnNumber(XmlNode cellNode) {
            string colref = cellNode.Attributes["r"].Value;
            Match m;
            // Cell references can be in A1 form like "C5" or in R1C1 form. Both give a 1-based
            // column number.
            if ((m = s_A1ReferenceRegex.Match(colref)).Success) {
                return ExcelSupport.colToInt(m.Result("${col}"));
            }
            if ((m = s_R1C1ReferenceRegex.Match(colref)).Success) {
                return int.Parse(m.Result("${colnum}"));
            }
            AppException.Raise($"Node's cell ({colref}) in bad format in: {cellNode}");
            return 0;
        }

        // finds an xml node with name 'sheet' having name = "<sheetName>" and returns it, assuming it exists, otherwise null
        // Note: the the target is an XML DoM model. DOM as in "document object model".
        public static XmlNode FindSheet(string sheetName, XmlDocument doc, DocumentContext context) {
            // A null name selects the first sheet in workbook order.
            if (sheetName == null) return doc.SelectNodes("//w:sheet", context.nsManager)[0];
            foreach (XmlNode sheet in doc.SelectNodes("//w:sheet", context.nsManager)) {
                XmlAttribute nameAtt = sheet.Attributes["name"];
                if (nameAtt != null && nameAtt.Value == sheetName) return sheet;
            }
            return null;
        }


        // returns the sheet node for the sheet at the given index
        // Note: the the target is an XML DoM model. DOM as in "document object model".
        public static XmlNode FindSheet(int sheetIndex, XmlDocument doc, DocumentContext context, bool for_write) {
            XmlNodeList sheetList = doc.SelectNodes("//w:sheet", context.nsManager);
            uint errorCode = for_write ? (uint)MplError.BadTarget : (uint)MplError.BadSource;
            // The error code depends on the direction of the operation, so callers can tell a bad
            // read source from a bad write target.
            if (sheetList == null || sheetList.Count <= sheetIndex) AppException.Raise($"bad sheet index", errorCode);
            return sheetList[sheetIndex];
        }

        // Note: the the target is an XML DoM model. DOM as in "document object model".
        public static void SetDescriptorFromWorksheet(Descriptor desc, XmlDocument sheetDoc, DocumentContext context) {
            XmlNode dimNode = sheetDoc.SelectSingleNode("//w:dimension", context.nsManager);
            if (dimNode != null) {
                XmlAttribute dimAtt = dimNode.Attributes["ref"];
                if (dimAtt != null) {
                    // set desc explicitly from the worksheet
                    desc.Dimension = dimAtt.Value;
                }
            }
        }

        // Note: the the target is an XML DoM model. DOM as in "document object model".
        public static XmlNode[,] GetWorksheetNodes(bool doPadding, XmlDocument sheetDoc, DocumentContext context, Descriptor desc) {
            if (!desc.HasDimension) {
                SetDescriptorFromWorksheet(desc, sheetDoc, context);
            }

            // careful, Desc deals with Excel-negative coordinates.
            int dt = desc.Top;
            int db = desc.Bottom;
            int dl = desc.Left;
            int dr = desc.Right;

            int nr = db - dt + 1;
            int nc = dr - dl + 1;

            // the return dimensions are an upper bound, which allows us not to count
            // rows in the returned array. We return the largest Array-based dimensions
            // that could hold the data we need.
            XmlNode[,] returnNodes = new XmlNode[nr, nc];

            XmlNode rowApp = sheetDoc.SelectSingleNode("//w:sheetData", context.nsManager); // Container element for the rows of data

            XmlNode rowNode = null;     // row of data
            int i = dt;

            // row number (1-indexed) of row address of rowNode)
            int rowAddress = -1;                    // just to silence a warning
            int nRow = -1;

            // seek to the beginning one
            if (rowApp != null) {
                rowNode = rowApp.FirstChild;
            }
            if (rowNode != null) {
                rowAddress = rowNumber(rowNode);
                while (rowNode != null) {
                    if (rowAddress >= dt) break;
                    rowNode = rowNode.NextSibling;
                    if (rowNode != null) rowAddress = rowNumber(rowNode);
                }
            }

            // Without padding the loop ends at the sheet's last row or at row db, so a short sheet
            // returns fewer rows. With padding it always runs db - dt + 1 times and creates any
            // missing rows in the DOM.
            while (doPadding ? (i <= db) : ((rowNode != null) && (rowAddress <= db))) {
                // iterate as long as rowNode has a valid row number and that row number is <= last
                // having the sheet end before the descriptor limits is OK since we use the Filler.
                bool stopReading = false;
                // Padding creates a row element whenever the next existing row is past i. The new
                // row is inserted before that row, or appended at the end, so rows stay in
                // ascending order.
                if (doPadding && ((rowNode == null) || i < rowAddress)) {
                    // materialize a node that we can then manipulate.
                    XmlNode prowNode = MakeRowNode(i, sheetDoc);

                    if (rowNode != null) {
                        rowApp.InsertBefore(prowNode, rowNode);
                    } else {
                        rowApp.AppendChild(prowNode);
                    }
                    rowNode = prowNode;
                    rowAddress = i;
                } else if (i < rowAddress) {
                    switch ((uint)desc.BlankRows) {
                        case ((uint)BlankRows.Skip): break;
                        case ((uint)BlankRows.Warn):
                            // need to count the number of skipped rows
                            // so that the return array does not go beyond its bounds.
                            // These extra values will be removed before the function returns.
                            nRow = nRow + (rowAddress - i);
                            break;

                        case ((uint)BlankRows.Strict):
                            // reading stops at the first skipped row
                            stopReading = true;
                            break;

                        default:
                            break;
                    }

                }
                if (stopReading) break;
                // nRow is the output row index and starts at -1, so the first row read goes to
                // index 0.
                nRow++;
                int j = dl;
                int cellAddress = -1;
                // Without padding, rowNode is always non-null here because of the loop condition.
                // With padding it was just made or found.
                XmlNode cellNode = rowNode.FirstChild;
                if (cellNode != null) { // don't bothr looking unless you have to.
                    cellAddress = columnNumber(cellNode);
                    while (cellNode != null) {
                        if (cellAddress >= dl) break;
                        cellNode = cellNode.NextSibling;
                        if (cellNode != null) cellAddress = columnNumber(cellNode);
                    }
                }

                while (doPadding ? (j <= dr) : ((cellNode != null) && (cellAddress <= dr))) {
                    if (doPadding) {
                        if ((cellNode == null) || (j < cellAddress)) {
                            // materialize a node that we can then manipulate.
                            // probably there is a cleaner way to make and insert these nodes.
                            XmlNode pcellNode = MakeCellNode(i, j, sheetDoc);

                            if (cellNode != null) {
                                rowNode.InsertBefore(pcellNode, cellNode);
                            } else {
                                rowNode.AppendChild(pcellNode);
                            }
                            cellNode = pcellNode;
                            cellAddress = j;
                        }
                    }
                    // Without padding, cells that are missing from the sheet leave null entries in
                    // the matrix. The reader turns these into the fill value.
                    returnNodes[nRow, cellAddress - dl] = cellNode;
                    j++;
                    // After a padding cell is inserted, NextSibling is the existing cell it was
                    // placed before, so that cell is compared again with the next j.
                    cellNode = cellNode.NextSibling;
                    if (cellNode != null) cellAddress = columnNumber(cellNode);
                }
                i++;
                rowNode = rowNode.NextSibling;
                if (rowNode != null) rowAddress = rowNumber(rowNode);
            }

            // if necessary resize the output to account for blank rows in the original file
            if (nRow + 1 < nr) {
                XmlNode[,] r = new XmlNode[nRow + 1, nc];
                for (int k = 0; k <= nRow; k++) {
                    for (int j = 0; j < nc; j++) {
                        r[k, j] = returnNodes[k, j];
                    }
                }
                returnNodes = r;
            }

            return returnNodes;
        }

        // Note: the the target is an XML DoM model. DOM as in "document object model".
        static XmlNode MakeRowNode(int row, XmlDocument sheetDoc) {
            //  Important - make use of CreateElement overloads that allow one to specify a namespace.
            //  Discussion: https://stackoverflow.com/questions/48013422/cant-add-row-to-existing-excel-file-using-c-sharp?answertab=trending#tab-top
            XmlElement rowNode = sheetDoc.CreateElement("row", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            XmlAttribute att = sheetDoc.CreateAttribute("r");
            att.Value = row.ToString();
            rowNode.Attributes.Append(att);
            return rowNode;
        }

        // Note: the the target is an XML DoM model. DOM as in "document object model".
        static XmlNode MakeCellNode(int row, int col, XmlDocument sheetDoc) {
            XmlElement cellNode = sheetDoc.CreateElement("c", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            XmlAttribute att = sheetDoc.CreateAttribute("r");
            cellNode.Attributes.Append(att);

            string s = Descriptor.MakeA1Reference(row, col);
            att.Value = s;

            XmlNode dataNode = sheetDoc.CreateElement("v", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            cellNode.AppendChild(dataNode);
            // default it to be an empty string.
            dataNode.InnerText = "";
            return cellNode;
        }

        // extracts the DocumentContext and the sheetDoc from xlPackage

        // Note: the the target is an XML DoM model. DOM as in "document object model".
        public static void EstablishWorksheetContext(Descriptor desc, Package xlPackage, out XmlDocument sheetDoc, out DocumentContext context) {
            EstablishWorksheetContext(desc, xlPackage, out sheetDoc, out context, false);
        }

        // Note: the the target is an XML DoM model. DOM as in "document object model".
        public static void EstablishWorksheetContext(Descriptor desc, Package xlPackage, out XmlDocument sheetDoc, out DocumentContext context, bool for_write) {
            context = new DocumentContext(xlPackage);

            foreach (PackageRelationship pr in xlPackage.GetRelationshipsByType(s_DocumentRelationshipType)) {
                // Lots of references to this idiom, but no finality: https://stackoverflow.com/questions/4609439/find-single-element-in-ienumerable-using-linq
                context.documentUri = PackUriHelper.ResolvePartUri(new Uri($"/", UriKind.Relative), pr.TargetUri);
                context.documentPart = xlPackage.GetPart(context.documentUri);
                break;
            }
            if (context.documentPart == null) AppException.Raise("Missing documentPart.");

            // manage namespaces.
            XmlDocument document = new XmlDocument();
            document.Load(context.documentPart.GetStream());
            context.nt = document.NameTable;
            context.nsManager = new XmlNamespaceManager(context.nt);

            context.nsManager.AddNamespace("", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            context.nsManager.AddNamespace("w", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
            context.nsManager.AddNamespace("s", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");

            // If sheetIndex was specified, go by position. Otherwise, by name.
            XmlNode sheetNode = desc.HasSheetIndex ? FindSheet(desc.SheetIndex, document, context, for_write) : FindSheet(desc.SheetName, document, context);
            if (sheetNode == null) AppException.Raise("Sheet does not exist.", (uint)MplError.BadSource);

            // The XmlAttributeCollection indexer looks up the qualified name "r:id", so this
            // depends on the workbook using the prefix r.
            XmlAttribute attr = sheetNode.Attributes["r:id"];
            if (attr == null) AppException.Raise("SheetNode has no id.");

            String rid = attr.Value;
            PackageRelationship sheetRel = context.documentPart.GetRelationship(rid);
            Uri sheetUri = PackUriHelper.ResolvePartUri(context.documentUri, sheetRel.TargetUri);
            context.sheetPart = xlPackage.GetPart(sheetUri);

            sheetDoc = new XmlDocument();
            context.sheetDoc = sheetDoc;

            // The stream is closed right after loading so the package part is not held open during
            // a later write.
            Stream sheet_stream = context.sheetPart.GetStream(); // why doesn't using (...) {} work here?
            sheetDoc.Load(sheet_stream);
            sheet_stream.Close();
        }

        // ***** readExcel
        public static Lorrevex.MatVal readExcel(String file, string descriptor, string cwd, object fill, object blank) {
            // cwd is only combined with file, so a rooted file path makes Path.Combine ignore cwd.
            return readExcel(Path.Combine(cwd, file), descriptor, fill, blank);
        }

        public static Lorrevex.MatVal readExcel(String fileName, string descriptor, object fill, object blank) {
            Descriptor desc = new Descriptor(descriptor, fill, blank);
            // FileShare.ReadWrite lets the workbook be read while another process has it open for
            // writing.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                using (Package xlPackage = Package.Open(fs, FileMode.Open, FileAccess.Read)) {
                    return readExcel(xlPackage, desc);
                }
            }
        }
        public static Lorrevex.MatVal readExcel(Package xlPackage, string descriptor, object fill, object blank) {
            return readExcel(xlPackage, new Descriptor(descriptor, fill, blank));
        }

        public static Lorrevex.MatVal readExcel(String file, string cwd, int r, int c, int nr, int nc, object fill, object blank) {
            return readExcel(Path.Combine(cwd, file), r, c, nr, nc, fill, blank);
        }

        public static Lorrevex.MatVal readExcel(String fileName, int r, int c, int nr, int nc, object fill, object blank) {
            using (Package xlPackage = Package.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                return readExcel(xlPackage, r, c, nr, nc, fill, blank);
            }
        }


        public static Lorrevex.MatVal readExcel(Package xlPackage, int r, int c, int nr, int nc, object fill, object blank) {
            return readExcel(xlPackage, new Descriptor(r, c, nr, nc, fill, blank));
        }

        // ***** readExcel
        // Note: the the target is an XML DoM model. DOM as in "document object model".
        public static Lorrevex.MatVal readExcel(Package xlPackage, Descriptor desc) {
            EstablishWorksheetContext(desc,  xlPackage, out XmlDocument sheetDoc, out DocumentContext context);
            return GetWorksheetContents(sheetDoc, context, desc);
        }

        public static bool WriteExcelCreateDirectories {
            get { return s_WriteExcelCreateDirectories; }
            set { s_WriteExcelCreateDirectories = value; }
        }

        public static bool WriteExcelOverwritesFiles { get { return s_WriteExcelOverwritesFiles; } set { s_WriteExcelOverwritesFiles = value; } }

        public static bool WriteExcelEnabled { get { return s_WriteExcelEnabled; } set { s_WriteExcelEnabled = value; } }

        public static bool WriteExcelKeepOld { get { return s_WriteExcelKeepOld; } set { s_WriteExcelKeepOld = value; } }

        // *** writeExcel
        public static object writeExcel(String file, string descriptor, Lorrevex.MatVal V, string cwd) {
            return writeExcel(file, descriptor, V, cwd, s_WriteExcelCreateDirectories, s_WriteExcelOverwritesFiles);
        }

        // isolated storage has (conservative) limits on the number of bytes that may not be supported. For this reason, limited the use of it to 
        // larger file to limit risk. That is, in practical terms, this limits its use to files that have more than 10,000 elements.
        public static bool UsesIsolatedStorage(Lorrevex.MatVal V) {
            // Writes with more than 10000 cells, for example 101 x 100, go through the collectible
            // load context.
            return V.Rows * V.Cols > 10000;
        }


        // this expedient is used to allow the same code to be run in an (unloadable) isolated context.
        // By going through reflection, this gets the same code but a different context.
        public void writeExcelInnerFromInstance(String file, String descriptor, MatVal V, string cwd, bool create_directories, bool overwrite_files) {
            // Called by reflection on an instance created inside IsolatedLoadContext, so the write
            // runs on that context's copy of this type.
            writeExcelInner(file, descriptor, V, cwd, create_directories, overwrite_files);
        }

        public static object writeExcelInIsolatedContext(String file, string descriptor, Lorrevex.MatVal V, string cwd, bool create_directories, bool overwrite_files) {
            var currentAssembly = System.Reflection.Assembly.GetExecutingAssembly().Location;

            var context = new IsolatedLoadContext();
            try {
                var assembly = context.LoadFromAssemblyPath(currentAssembly); // Load this assembly into the isolated context
                // The type name string must match this class's namespace and name, or GetType
                // returns null.
                var type = assembly.GetType("dralevik.XL");  // A static class like this would not currently be unloaded -- https://stackoverflow.com/a/19252587
                var instance = Activator.CreateInstance(type);

                type.GetMethod("writeExcelInnerFromInstance").Invoke(instance, new object[] { file, descriptor, V, cwd, create_directories, overwrite_files });
            } catch (Exception ex) {
                throw new InvalidOperationException("Excel write failed in isolated context.", ex);
            } finally {
                // Optional: mark for unload when possible
                context.Unload();
            }

            // Returns the input matrix, the same value writeExcelInner returns.
            return V;
        }

        public static object writeExcel(String file, string descriptor, Lorrevex.MatVal V, string cwd, bool create_directories, bool overwrite_files) {
            if (UsesIsolatedStorage(V)) {
                return writeExcelInIsolatedContext(file, descriptor, V, cwd, create_directories, overwrite_files);
            }
            try {
                return writeExcelInner(file, descriptor, V, cwd, create_directories, overwrite_files);
            } catch (IsolatedStorageException) {
                return writeExcelInIsolatedContext(file, descriptor, V, cwd, create_directories, overwrite_files);
            }
        }

        public static object writeExcelInner(String file, string descriptor, Lorrevex.MatVal V, string cwd, bool create_directories, bool overwrite_files) {
            if (file == null || file == string.Empty) AppException.Raise("File to WRITEEXCEL may not be null.");
            if (!s_WriteExcelEnabled) AppException.Raise("The function WRITEEXCEL is not yet supported.");

            // The descriptor is built from V's size, so the target range always has V.Rows x
            // V.Cols cells.
            Descriptor desc = new Descriptor(descriptor, V.Rows, V.Cols);
            string targetFileName = Path.Combine(cwd, file);
            string directoryName = Path.GetDirectoryName(targetFileName);

            if (create_directories && !Directory.Exists(directoryName)) {
                Directory.CreateDirectory(directoryName);
            }

            string preName = Path.GetFileNameWithoutExtension(targetFileName); // ignore path
            string ext = Path.GetExtension(targetFileName);
            if (ext != ".xlsx" && ext != ".xlsm") AppException.Raise($"File type \"{ext}\" is not supported in WRITEEXCEL: {file}");
            // The work copy and the backup sit next to the target as name.xNEW and name.xOLD, so
            // two targets with the same base name in one directory share these files.
            string toObjectFileName = Path.Combine(directoryName, $"{preName}.xNEW");
            string fromObjectFileName = Path.Combine(directoryName, $"{preName}.xOLD");

            // When overwriting, or when there is no target, the write starts from the embedded
            // template chosen by extension. Otherwise it works on a copy of the existing file.
            if (overwrite_files || !File.Exists(targetFileName)) {
                // New file
                using (FileStream fs = new FileStream(toObjectFileName, FileMode.Create)) {
                    BinaryWriter w = new BinaryWriter(fs);
                    w.Write(ext == ".xlsx" ? Properties.Resources.template : Properties.Resources.template1);
                }
            } else {
                File.Copy(targetFileName, toObjectFileName, true);
            }

            // We have to do this (at least for NuGetizing) since Package.Open doesn't release the stream when it's disposed.

            // Failing to manage Excel files carefully can have surprising consequences, for example virus detection software
            // assuming that the operation is corrupting an Excel file.
            // Important: watch out for files that remain tied up after operation fails.

            bool success = false;
            try {
                using (Package xlPackage = Package.Open(toObjectFileName, FileMode.Open, FileAccess.ReadWrite)) {
                    EstablishWorksheetContext(desc,  xlPackage, out XmlDocument sheetDoc, out DocumentContext context, true);

                    SetWorksheetContents(V, sheetDoc, context, desc);

                    // Save change to part, No docs on this interface.
                    // Important: using needed because the stream is associated with the containing zip file by handle
                    // we need to free that handle by closing the stream as soon as we write the file, or we will not be
                    // able copy it over the old one.
                    var writer_settings = new XmlWriterSettings();
                    writer_settings.Indent = false;
                    using (Stream stream = context.sheetPart.GetStream(FileMode.Create, FileAccess.Write)) {
                        using (var writer = XmlWriter.Create(stream, writer_settings)) {
                            sheetDoc.Save(writer);
                            writer.Flush();
                            writer.Close();
                        }
                    }

                    // Runs after the sheet is saved. It rewrites the shared strings part only when
                    // s_UseSharedStrings is set.
                    updateStringTable(context);
                    xlPackage.Close();
                    success = true;
                    return V;
                }
            } finally {
                // The target is replaced only after the package has closed successfully. The old
                // file is kept as .xOLD until the move is done, then deleted unless
                // s_WriteExcelKeepOld is set.
                if (success) {
                    bool origPresent = File.Exists(targetFileName);
                    if (origPresent) {
                        // to be able to write the new file, we MUST close the old package.
                        if (File.Exists(fromObjectFileName)) {
                            File.Delete(fromObjectFileName);
                        }

                        File.Move(targetFileName, fromObjectFileName); // the incoming Excel file has to go away to make room for the new file object.
                    }
                    File.Move(toObjectFileName, targetFileName);
                    if (origPresent && !s_WriteExcelKeepOld) File.Delete(fromObjectFileName);
                } else {
                    // On failure the target is left as it was, and only the partial .xNEW is
                    // removed.
                    if (File.Exists(toObjectFileName)) File.Delete(toObjectFileName);
                }
            }
        }

        public static void updateStringTable(DocumentContext context) {
            if (s_UseSharedStrings) {
                if (context.stringPart == null) AppException.Raise("Missing shared string table.");

                // RemoveAll also removes the root's attributes, including the old count. The table
                // is then rebuilt from the dictionary.
                context.stringTableNode.RemoveAll();

                XmlAttribute att = context.stringDoc.CreateAttribute("unique");
                att.Value = "" + context.sharedStrings_IntToString.Count;
                context.stringTableNode.Attributes.Append(att);

                // Dictionary keys are added as 0..n-1 and entries are never removed, so this loop
                // writes the si elements in id order and keeps each position equal to its id.
                foreach (int n in context.sharedStrings_IntToString.Keys) {
                    //  Important - make use of CreateElement overloads that allow one to specify a namespace.
                    //  Discussion: https://stackoverflow.com/questions/48013422/cant-add-row-to-existing-excel-file-using-c-sharp?answertab=trending#tab-top
                    XmlElement node1 = context.stringDoc.CreateElement("si", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                    context.stringTableNode.AppendChild(node1);

                    XmlElement node2 = context.stringDoc.CreateElement("t", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                    node1.AppendChild(node2);
                    string s = GetSharedString(n, context);
                    node2.InnerText = s;
                }

                Stream oStream = context.stringPart.GetStream(FileMode.Create, FileAccess.Write);
                context.stringDoc.Save(oStream);
            }
        }



        // ***** GetWorksheetContents
        // Note: the the target is an XML DoM model. DOM as in "document object model".
        public static MatVal GetWorksheetContents(XmlDocument sheetDoc, DocumentContext context, Descriptor desc) {
            // Padding is used only when BlankRows is 2. Otherwise absent cells come back as null
            // and are filled.
            XmlNode[,] nodes = GetWorksheetNodes(desc.BlankRows == 2, sheetDoc, context, desc);
            int left = desc.Left;
            int right = desc.Right;

            int r_ = nodes.GetUpperBound(0) + 1;
            // Uses the descriptor width, not the node array's upper bound. The width is the same
            // because GetWorksheetNodes allocates the full column span.
            int c_ = right - left + 1;
            MatVal result = new MatVal(r_, c_);
            result.dv(Dim.identity); // Important - at most, this is a place-holder.
            for (int i = 0; i < r_; i++) {
                for (int j = 0; j < c_; j++) {
                    string s = cellNodeContent(nodes[i, j], ref context);
                    if (s != null && s.Length > 0) {
                        double d;
                        NumVal c = null;
                        // Conversion order is invariant-culture double first, then a complex
                        // literal, then plain text. For example, "1.5" becomes a number and "abc"
                        // stays a string.
                        if ((Double.TryParse(s, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out d))) {
                            result[i, j] = (NumVal)d;
                        } else if (Efi.Core.try_parse_complex(s, ref c)) {
                            result[i, j] = c;
                        } else {
                            result[i, j] = (StrVal)s;
                        }
                    } else {
                        result[i, j] = desc.Fill;
                    }
                }
            }
            return result;
        }

        // ***** SetWorksheetContents
        // Note: the the target is an XML DoM model. DOM as in "document object model".
        public static void SetWorksheetContents(MatVal V, XmlDocument sheetDoc, DocumentContext context, Descriptor targetDesc) {
            // An empty descriptor makes GetWorksheetNodes take its range from the sheet's
            // dimension element, so the whole existing used range is cloned.
            Descriptor currentDesc = new Descriptor(String.Empty);
            XmlNode[,] srcNodes = GetWorksheetNodes(true, sheetDoc, context, currentDesc); // include padding in node list to supporet extended copy

            // the node grid covers both the existing sheet range and the target range.

            int max_add_row = Math.Max(currentDesc.Bottom, targetDesc.Bottom);
            int max_add_col = Math.Max(currentDesc.Right, targetDesc.Right);
            // The grid is 0-based and starts at A1. Cell (row, col) holds spreadsheet cell (row+1,
            // col+1), so cells above or left of the existing range get new blank nodes.
            XmlNode[,] nodes = new XmlNode[max_add_row, max_add_col];

            // Append to existing nodes.
            for (int row = 0; row < max_add_row; row++) {
                int spreadsheet_row = row + 1;
                for (int col = 0; col < max_add_col; col++) {
                    int spreadsheet_col = col + 1;

                    if ((currentDesc.Top <= spreadsheet_row && spreadsheet_row <= currentDesc.Bottom
                        && currentDesc.Left <= spreadsheet_col && spreadsheet_col <= currentDesc.Right)) {
                        XmlNode src_node = srcNodes[spreadsheet_row - currentDesc.Top, spreadsheet_col - currentDesc.Left];
                        XmlNode node = src_node.Clone();
                        nodes[row, col] = node;
                    } else {
                        nodes[row, col] = MakeCellNode(spreadsheet_row, spreadsheet_col, sheetDoc);
                    }
                }
            }

            // Set new values.
            for (int r = 0; r < V.Rows; r++) {
                for (int c = 0; c < V.Cols; c++) {
                    object val = V[r, c];
                    // Converts the 1-based target position to a grid index. For a target at C2,
                    // V[0,0] goes to nodes[1,2].
                    int c0 = targetDesc.Top + r - 1;
                    int j0 = targetDesc.Left + c - 1;

                    setXmlNodeValue(nodes[c0, j0], val, context);
                }
            }

            XmlNode rowApp = sheetDoc.SelectSingleNode("//w:sheetData", context.nsManager); // Container element for the rows of data
            XmlNode rowNode = rowApp.FirstChild;
            // Every row from 1 to max_add_row is ensured to exist, in order. Existing rows that
            // are out of order raise an error instead of being reordered.
            for (int r1 = 1; r1 <= max_add_row; r1++) {
                if (rowNode == null) { // Current sheet does not reach this far.
                    XmlNode prowNode = MakeRowNode(r1, sheetDoc);
                    rowApp.AppendChild(prowNode);
                    rowNode = prowNode;
                } else {
                    int r2 = rowNumber(rowNode);
                    if (r1 < r2) { // Insert before r2
                        XmlNode prowNode = MakeRowNode(r1, sheetDoc);
                        rowApp.InsertBefore(prowNode, rowNode);
                        rowNode = prowNode;
                    } else if (r1 != r2) {
                        AppException.Raise($"Target sheet is in inconsistent format. Trying to insert row {r1} before {r2}.");
                    }
                }

                // clear the row's cells, keeping its attributes
                if (rowNode.LastChild != null) {
                    // otherwise Excel whines about malformed attributes.
                    XmlAttributeCollection oldAttributes = rowNode.Attributes;
                    XmlAttribute[] attArray = new XmlAttribute[oldAttributes.Count];
                    // Copy the list
                    oldAttributes.CopyTo(attArray, 0);
                    rowNode.RemoveAll();
                    // place back in node
                    foreach (XmlAttribute x in attArray) {
                        rowNode.Attributes.Append(x);
                    }
                }

                // Now, we can actually insert the newly created cells
                for (int j = 0; j < max_add_col; j++) {
                    XmlNode node = nodes[r1 - 1, j];
                    // Cells with empty text are left out of the row. This includes padding cells
                    // and cells set to NaN.
                    if (node.InnerText != "") {
                        rowNode.AppendChild(node);
                    }
                }

                XmlAttribute att = rowNode.Attributes["spans"];
                if (att == null) {
                    att = sheetDoc.CreateAttribute("spans");
                    rowNode.Attributes.Append(att);
                }
                // After the rebuild every row is given spans 1 to max_add_col, matching the new
                // dimension.
                att.Value = $"1:{max_add_col}";

                if (rowNode != null) rowNode = rowNode.NextSibling;
            }

            // Extend dimension
            XmlAttribute a = sheetDoc.SelectSingleNode("//w:dimension", context.nsManager).Attributes["ref"];
            // The dimension always starts at A1 and is widened to cover both the old and the
            // written ranges.
            a.Value = Descriptor.MakeA1Dimension(1, 1, max_add_row, max_add_col);
        }

        // ***** setTypedCellContents
        public static void setTypedCellContents(Descriptor desc, string cellType, string cellValue) {
            AppException.Raise("Not yet implemented.");
        }


        public static void setCellContents(Descriptor desc, string text) {
            if (text == null) {
                setCellContents(desc, "");
            } else {
                setTypedCellContents(desc, "inlineStr", text);
            }
        }

        public static void setCellContents(Descriptor desc, double cellValue) {
            if (Double.IsNaN(cellValue)) {
                setCellContents(desc, "");
            } else {
                // A whole value is written without a decimal part, so 3.0 becomes "3". The int
                // cast requires the value to fit in Int32.
                int i = (int)Math.Truncate(cellValue);
                if (cellValue - i == 0) { // Excel spreadsheets can screw up representing floating point numbers.
                    setTypedCellContents(desc, "n", "" + i);
                } else {
                    setTypedCellContents(desc, "n", "" + cellValue);
                }
            }
        }

        public static void SetTypedXmlNodeValue(XmlNode cellNode, string type, string text, DocumentContext context) {
            //  NOTE: kill supersceded atts before calling this function, because attributes can't be added arbitrarily.
            if (cellNode == null) AppException.Raise("Setting typed node null?");

            // remove all children of the cellnode passed here
            // Discussion of where cells come from:
            // https://stackoverflow.com/questions/48013422/cant-add-row-to-existing-excel-file-using-c-sharp?answertab=trending#tab-top

            // can't convert sst to just n...
            if ((type == "n" || type == "") && text == "NaN") {
                SetTypedXmlNodeValue(cellNode, "", "", context);
                return;
            } else {
                while (cellNode.LastChild != null) {
                    cellNode.RemoveChild(cellNode.LastChild);
                }
            }

            // remove no-longer-valid attributes
            XmlAttribute att = cellNode.Attributes["t"];
            // Numeric and untyped cells carry no t attribute. Any other type sets t, replacing an
            // earlier value such as "s".
            if (type == "" || type == "n") {
                if (att != null) cellNode.Attributes.Remove(att);
            } else {
                if (att == null) {
                    att = context.sheetDoc.CreateAttribute("t");
                    cellNode.Attributes.Append(att);
                    att.Value = type;
                }
                att.Value = type;
            }

            if (type == "inlineStr") {
                //  Important - make use of CreateElement overloads that allow one to specify a namespace.
                //  Discussion: https://stackoverflow.com/questions/48013422/cant-add-row-to-existing-excel-file-using-c-sharp?answertab=trending#tab-top
                XmlNode cellSubNode = context.sheetDoc.CreateElement("is", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                cellNode.AppendChild(cellSubNode);
                XmlNode textNode = context.sheetDoc.CreateElement("t", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                cellSubNode.AppendChild(textNode);
                textNode.InnerText = text;
            } else {
                XmlNode cellSubNode = context.sheetDoc.CreateElement("v", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                cellSubNode.InnerText = text;
                cellNode.AppendChild(cellSubNode);
            }
        }


        public static void setXmlNodeValue(XmlNode cellNode, object val, DocumentContext context) {
            if (val is StrVal) {
                string text = val.ToString();
                if (s_UseSharedStrings) {
                    string id = GetSharedStringId(text, context).ToString();
                    SetTypedXmlNodeValue(cellNode, "s", id, context);
                } else {
                    SetTypedXmlNodeValue(cellNode, "inlineStr", text, context);
                }
            } else if (val is NumVal) {
                NumVal nval = val as NumVal;
                // Only real values are written as numbers. Complex values are written as their
                // text form, as a shared or inline string.
                if (nval.IsReal != 0) {
                    double dval = nval.Real;
                    if (Double.IsNaN(dval)) {
                        SetTypedXmlNodeValue(cellNode, "", "", context);
                    } else {
                        // the round-trip format keeps full precision
                        SetTypedXmlNodeValue(cellNode, "n", dval.ToString("R", NumberFormatInfo.InvariantInfo), context);
                    }
                } else {
                    // cast a complex number to a string.
                    String text = nval.ToString();
                    if (s_UseSharedStrings) {
                        string id = GetSharedStringId(text, context).ToString();
                        SetTypedXmlNodeValue(cellNode, "s", id, context);
                    } else {
                        SetTypedXmlNodeValue(cellNode, "inlineStr", text, context);
                    }
                }
            } else {
                AppException.Raise("Cell value must be string or dimensionless real.");
            }
        }
    }

    internal static class ForcePackagingLoad {
        static public void Touch() {
        }
    }
}
