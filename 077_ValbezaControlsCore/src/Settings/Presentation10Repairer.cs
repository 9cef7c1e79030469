using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Valbeza.Xml;

namespace Valbeza.Controls.Core.Settings
{
    /// <summary>
    /// <para>Solution to discrepancy between presentation 1.0 XML schema and the Worksheet persistence XML schema.</para>
    /// <para>Presentation 1.0 and its previous versions are specified separately, but when we read a file, we simply
    /// try to treat it as version 10, and silently fix what does not match. This avoids duplication of almost
    /// identical code.</para>
    /// </summary>
    internal static class Presentation10Repairer
    {
        private const string _sourceNamespaceURI = "http://schemas.selnozo.com/worksheet50";
        private const string _targetNamespaceURI = "http://schemas.valbeza.com/mathcad/settings/presentation10";

        public static void RepairXDocument(XDocument xDocument)
        {
            // The repair only runs on a document whose root is a local element named
            // "presentation"; anything else is reported through the assertion and left untouched.
            if (AssertionE.Failed == DebugTools.DevAssert(xDocument != null && xDocument.Root != null && xDocument.Root.Name.LocalName == "presentation"))
                return;

            // Only a root with no namespace is treated as the older schema; a root that already
            // has a namespace is taken as current and not changed.
            if (string.IsNullOrEmpty(xDocument.Root.Name.Namespace.NamespaceName))
            {
                // The order matters: the structure step looks up elements by the target namespace,
                // so the namespace must be renamed first, and the lower-casing step also looks up
                // target-namespace names.
                UpdateNameSpace(xDocument);

                UpdateNodeStruct(xDocument);

                UpdateNodeValue(xDocument);
            }
        }

        private static void UpdateNodeValue(XDocument document)
        {
            // Older files may store these flag values in other letter cases; they are lower-cased
            // so the boolean and enum readers of the current schema accept them.
            XmlHelper.UpdateToLowerCase(document.Descendants(XName.Get("pageModel", _targetNamespaceURI)),
                "show-grid", "show-hf-grid", "plot-background-type");
            XmlHelper.UpdateToLowerCase(document.Descendants(XName.Get("mathStyle", _targetNamespaceURI)),
                "underline", "overline", "strikethrough", "baseline");
        }

        /// <summary>
        /// Recursively moves elements with no namespace or with the old namespace into the new one.
        /// Elements whose local name is in the exceptions list keep their name, and their subtree
        /// is skipped too, because recursion happens only below renamed elements.
        /// </summary>
        private static void UpdateNameSpace(IEnumerable<XElement> elements, ICollection<string> exceptions, string oldNameSpaceName, string newNameSpaceName)
        {
            foreach (XElement item in elements)
            {
                if (exceptions.Contains(item.Name.LocalName))
                    continue;
                if (!string.IsNullOrEmpty(item.Name.Namespace.NamespaceName) && !item.Name.Namespace.NamespaceName.Equals(oldNameSpaceName))
                    continue;

                // A default xmlns attribute left on the element would conflict with the new
                // element name, so it is removed before the rename.
                IEnumerable<XAttribute> defAttributes = item.Attributes("xmlns");
                if (defAttributes.Count() > 0)
                {
                    defAttributes.First().Remove();
                }

                if (item.Name.LocalName == "presentation")
                {
                    // The root declares the "ws" prefix for the old namespace, so the excepted
                    // result elements that stay in that namespace can still be written with a
                    // prefix.
                    item.Add(new XAttribute(XName.Get("ws", "http://www.w3.org/2000/xmlns/"), _sourceNamespaceURI));
                }

                item.Name = XName.Get(item.Name.LocalName, newNameSpaceName);
                if (item.HasElements)
                {
                    UpdateNameSpace(item.Elements(), exceptions, oldNameSpaceName, newNameSpaceName);
                }
            }
        }

        private static void UpdateNameSpace(XDocument document)
        {
            var exceptionLocalNames = new List<string>
            {
                "results", "general", "decimal", "scientific", "engineering", "fraction", "percent", "matrix", "unit"
            };
            UpdateNameSpace(document.Elements(), exceptionLocalNames, _sourceNamespaceURI, _targetNamespaceURI);
        }

        /// <summary>
        /// Old XML is tree structured. New XML is a collection of direct sub-elements. 
        /// Grab an old sub-node and write it to the end of the destination sub-node (oldParent's child) so we don't lose it!
        /// </summary>
        /// <param name="oldParent">Old parent parent element</param>
        /// <param name="newAddAfter">We have new sub-node, after which we have to add the new Parent node(newParentLocalName)</param>
        private static XElement CreateNewParent(XElement oldParent, XElement newAddAfter, string newParentLocalName, string newParentNS, IEnumerable<string> childrenLocalNames)
        {
            //Step 1: Create New Parent
            XElement newParent = oldParent.Element(XName.Get(newParentLocalName, newParentNS));
            // If the grouping element already exists, nothing is moved, so running the repair
            // twice does not nest or duplicate groups.
            if (newParent == null)
            {
                //Step 2: initialize NewParent with the children of the old parent
                XElement[] children = null;
                foreach (var subname in childrenLocalNames)
                {
                    // ToArray takes a snapshot first, because the elements are then removed from
                    // oldParent while the loop is still running; a lazy query would break as the
                    // tree changed under it.
                    XElement[] temp = oldParent.Elements(XName.Get(subname, newParentNS)).ToArray();
                    // ToArray never returns null, so this check is always true; an empty array
                    // just adds nothing.
                    if (temp != null)
                    {
                        children = (children == null) ?
                            temp : children.Union(temp).ToArray();
                        temp.Each(elem => elem.Remove());
                    }
                }

                //Step 3: 
                newParent = new XElement(XName.Get(newParentLocalName, newParentNS), children);
                // With no anchor the new group becomes the first child; otherwise it goes right
                // after the anchor, so "results" follows "mathStyles".
                if (newAddAfter == null)
                {
                    oldParent.AddFirst(newParent);
                }
                else
                {
                    newAddAfter.AddAfterSelf(newParent);
                }
            }

            return newParent;
        }

        private static void UpdateNodeStruct(XDocument xDocument)
        {
            if (xDocument.Root.Name.LocalName == "presentation" && xDocument.Root.Name.NamespaceName == _targetNamespaceURI)
            {
                // Single throws if there is not exactly one mathRendering element, so a file with
                // none or with several makes the repair fail rather than guess.
                XElement mathRendering = xDocument.Descendants(XName.Get("mathRendering", _targetNamespaceURI)).Single();
                XElement mathStyles = CreateNewParent(mathRendering, null, "mathStyles", _targetNamespaceURI, new string[] { "mathStyle" });
                // Results children keep the source namespace, matching the exceptions that skipped
                // renaming in UpdateNameSpace, so they are looked up and grouped under that
                // namespace.
                XElement results = CreateNewParent(mathRendering, mathStyles, "results", _sourceNamespaceURI, new string[] { "general", "decimal", "scientific", "engineering", "fraction", "percent", "matrix", "unit" });
            }
        }
    }
}
