/*
 * Base for objects that serialise to a single named XML element whose contents come from child
 * objects. Writing builds a new element named _name, fills it from Children and adds it to a
 * parent element, a document or an XmlWriter. Reading finds that element in what is supplied and
 * hands it to each child in turn. Children are either given to the constructor or, when none
 * exist, created by an override of CreateChildren at read or write time. The XmlReader and
 * XmlWriter overloads route through the same XElement paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using PropertyInfo = System.Reflection.PropertyInfo;

namespace Valbeza.Controls.Core.Serialization
{
    public class XElementSerializable : IXmlAndXElementSerializable
    {
        /// <summary>
        /// Children holds mixed objects; only IXElementSerializable or IXmlSerializable entries
        /// take part, and the rest are skipped.
        /// </summary>
        public Object[] Children { get; set; }
        private readonly XName _name;
        protected XName Name => _name;
        protected XNamespace Namespace => _name.Namespace;

        public XElementSerializable(XName name, params object[] children)
        {
            _name = name;
            Children = children;
        }

        private bool HasChildren => Children != null && Children.Length > 0;

        protected virtual void CreateChildren(XElement thisElement = null)
        {
            // The base only raises a development assertion and adds nothing. A derived type whose
            // Children start empty overrides this to fill them, and it may read the supplied
            // element to decide what to create.
            DebugTools.DevAssert(false);
        }

        /// <summary>
        /// Find our first element from among elements supplied.
        /// Normally we look for an element with a matching name.
        /// A derived class can override this to give different behaviour.
        /// </summary>
        /// <param name="xElement"></param>
        /// <returns></returns>
        protected virtual XElement GetThisElement(XElement xElement)
        {
            // Example with _name Region: a Region element is returned as it is; a parent with one
            // Region child returns that child; two such children throw ConstraintException "1
            // Region element was expected and 2 found"; none gives null. Only direct children are
            // searched.
            if (xElement.Name == _name)
                return xElement;

            // Get the element(s) named for this object among the elements supplied.
            IEnumerable<XElement> thisElements = xElement.Elements(_name);
            int count = thisElements.Count();

            if (count > 1)
                throw new ConstraintException(string.Format("1 {0} element was expected and {1} found", _name, count));
            if (count > 0)
                return thisElements.First();

            return null;
        }

        /// <summary>
        /// Create an XElement for this 'serializable'.
        /// We create it as a top level element.
        /// </summary>
        /// <returns></returns>
        private XElement GetThisElement()
        {
            XElement thisElement = new XElement(_name);
            WriteElementContents(thisElement);
            return thisElement;
        }

        public virtual void ReadXml(XElement xElement)
        {
            // Our contents are contained either in xElement or in a named child element of xElement.
            XElement thisElement = GetThisElement(xElement);

            // A null thisElement still runs CreateChildren when needed, but then no child reads
            // anything.
            ReadElementContents(thisElement);
        }

        public virtual void WriteXml(XElement xElement)
        {
            XElement thisElement = GetThisElement();
            xElement.Add(thisElement);
        }

        public virtual void WriteXml(XDocument xDocument)
        {
            XElement thisElement = GetThisElement();
            xDocument.Add(thisElement);
        }

        /// <summary>
        /// This is a virtual method so that we can serialise all or some of the contents of this 'serializable'.
        /// </summary>
        /// <param name="thisElement"></param>
        public virtual void WriteElementContents(XElement thisElement)
        {
            // CreateChildren runs only when Children is null or empty, and it runs before the
            // loop, so children built by it are written in the same call.
            if (!HasChildren)
                CreateChildren(thisElement);

            if (thisElement != null && Children != null)
                foreach (Object child in Children)
                {
                    // IXElementSerializable takes precedence, so a child implementing both
                    // interfaces is never written through an XmlWriter.
                    IXElementSerializable serializable = child as IXElementSerializable;
                    if (serializable != null)
                        serializable.WriteXml(thisElement);
                    else
                    {
                        IXmlSerializable serializable1 = child as IXmlSerializable;
                        if (serializable1 != null)
                            using (XmlWriter writer = thisElement.CreateWriter())
                                serializable1.WriteXml(writer);
                    }
                }
        }

        /// <summary>
        /// This is a virtual method so that we can deserialise all or some of the contents of this 'serializable'.
        /// </summary>
        /// <param name="thisElement"></param>
        public virtual void ReadElementContents(XElement thisElement)
        {
            if (!HasChildren)
                CreateChildren(thisElement);

            if (thisElement != null && Children != null)
                foreach (Object child in Children)
                {
                    // Each child receives the same thisElement and looks for its own element
                    // inside it, as GetThisElement(XElement) does for XElementSerializable
                    // children.
                    IXElementSerializable serializable = child as IXElementSerializable;
                    if (serializable != null)
                        serializable.ReadXml(thisElement);
                    else
                    {
                        IXmlSerializable serializable1 = child as IXmlSerializable;
                        if (serializable1 != null)
                            using (XmlReader reader = thisElement.CreateReader())
                                serializable1.ReadXml(reader);
                    }
                }
        }

        public virtual XmlSchema GetSchema()
        {
            throw new NotImplementedException();
        }

        public void ReadXml(XmlReader reader)
        {
            // XElement.Load consumes the element at the reader's current position; ReadXml then
            // finds the element by its name, either as itself or inside it.
            XElement thisElement = XElement.Load(reader);
            ReadXml(thisElement);
        }

        public void WriteXml(XmlWriter writer)
        {
            var root = GetThisElement();
            root.WriteTo(writer);
        }
        
        protected static string GetXmlAttributeName(PropertyInfo propertyInfo)
        {
            // A null property trips the assertion and yields null instead of a name.
            if (DebugTools.AssertNotNull(propertyInfo).Failed)
                return null;
            
            string attributeName;
            try
            {
                // GetCustomAttribute can throw, for example when more than one matching attribute
                // is found. That case is asserted and falls back to the property name.
                var attributeAttribute = Attribute.GetCustomAttribute(propertyInfo, typeof(XmlAttributeAttribute)) as XmlAttributeAttribute;
                attributeName = attributeAttribute?.AttributeName;
            }
            catch (Exception ex)
            {
                attributeName = null;
                DebugTools.FailAssertion(ex);
            }

            // Example: [XmlAttribute("id")] on a property named Key gives "id"; with no such
            // attribute the result is Key.
            return attributeName.IsNotEmpty() ? attributeName : propertyInfo.Name;
        }

        protected static bool GetXmlAttributeDefaultValue(PropertyInfo propertyInfo, out object defaultVal)
        {
            defaultVal = null;

            if (DebugTools.AssertNotNull(propertyInfo).Failed)
                return false;

            try
            {
                var defaultValueAttribute = Attribute.GetCustomAttribute(propertyInfo, typeof(DefaultValueAttribute)) as DefaultValueAttribute;
                // The method returns true whenever a DefaultValueAttribute exists, even if its
                // Value is null; false leaves defaultVal null.
                if (defaultValueAttribute == null)
                    return false;

                defaultVal = defaultValueAttribute.Value;
                return true;
            }
            catch (Exception ex)
            {
                DebugTools.FailAssertion(ex);
                return false;
            }
        }
    }
}
