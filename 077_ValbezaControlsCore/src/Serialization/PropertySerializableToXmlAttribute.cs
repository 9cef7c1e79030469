/*
 * Binds one property of an object to one XML attribute, so that the property can be read and
 * written through three XML APIs: XmlReader/XmlWriter, XElement and XmlElement. The base class
 * supplies the component, the attribute name and the property value, both as an object and as a
 * string. Every write goes through CanWriteXML, which leaves the attribute out when default-value
 * suppression is on and the value equals the default. When the attribute is missing, the XElement
 * and XmlElement reads restore the configured default or reset the property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Valbeza.Serialization;

namespace Valbeza.Controls.Core.Serialization
{
  public class PropertySerializableToXmlAttribute : PropertyToAttribute, System.Xml.Serialization.IXmlSerializable, IXElementSerializable, IXmlElementSerializable
  {
    #region Constructors

     /// <summary>
     /// Passing a null SerializationInfo means defaults are always written and a missing attribute
     /// on an element read resets the property.
     /// </summary>
     public PropertySerializableToXmlAttribute(object o, string propertyName, string attributeName) : this(o, propertyName, attributeName, (SerializationInfo)null)
     {
     }

    /// <summary>
    /// serializationInfo may be null; every member that reads it handles that case.
    /// </summary>
    public PropertySerializableToXmlAttribute(object o, string propertyName, string attributeName, SerializationInfo serializationInfo)
      : base(o, propertyName, attributeName)
    {
      _serializationInfo = serializationInfo;
    }
     public PropertySerializableToXmlAttribute(object o, string propertyName, string attributeName, TypeConverter typeConverter) : this(o, propertyName, attributeName, typeConverter, null)
     {
     }

    public PropertySerializableToXmlAttribute(object o, string propertyName, string attributeName, TypeConverter typeConverter, SerializationInfo serializationInfo)
      : base(o, propertyName, attributeName, typeConverter)
    {
      _serializationInfo = serializationInfo;
    }
    #endregion Constructors

    #region Private Methods

    /// <summary>
    /// True when there is no SerializationInfo, or when its DONT_SERIALIZE_DEFAULT_VALUE flag is
    /// clear.
    /// </summary>
    private bool ShouldSerializeDefaultValue
    {
      get
      {
        return _serializationInfo == null || 
          (_serializationInfo.Flags & SerializationFlags.DONT_SERIALIZE_DEFAULT_VALUE) == 0;
      }
    }

    /// <summary>
    /// The default is null without a SerializationInfo. With DEFAULT_VALUE_FROM_PROPERTY set it
    /// comes from the base lookup, and a failed lookup only raises a dev assert and leaves null.
    /// Otherwise it is the configured DefaultValue.
    /// </summary>
    private object DefaultValue
    {
      get
      {
        object defaultValue = null;

        if (_serializationInfo != null )
        {
          if ((_serializationInfo.Flags & SerializationFlags.DEFAULT_VALUE_FROM_PROPERTY) != 0)
          {
            if (!AttemptToGetDefaultValue(out defaultValue))
            {
              DebugTools.DevAssert(false);
            }
          }
          else
          {
            defaultValue = _serializationInfo.DefaultValue;
          }
        }

        return defaultValue;
      }
    }

    private bool CanWriteXML
    {
      get
      {
        if (component == null)
        {
          DebugTools.DevAssert(false);
          return false;
        }
        // Equals compares boxed values by value. With suppression on and a default of 0, a
        // property value of 0 is skipped and a value of 5 is written.
        return ShouldSerializeDefaultValue || !Equals(DefaultValue, PropertyValue);
      }
    }
    #endregion Private Methods

    #region IXmlSerializable

    public System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// GetAttribute returns null for a missing attribute, so this overload assigns null instead of
    /// restoring a default or resetting.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
      if(component != null)
      {
        this.StringPropertyValue = reader.GetAttribute(attributeName);
      }
    }

    public void WriteXml(XmlWriter writer)
    {
      if (CanWriteXML)
      {
        writer.WriteAttributeString(attributeName, StringPropertyValue);
      }
    }
    #endregion IXmlSerializable

    #region IXElementSerializable

    public void ReadXml(XElement xElement)
    {
      if(component != null)
      {
        //get the value from xmlNode
        XAttribute attribute = xElement.Attribute(attributeName);

        if (attribute != null)
        {
          //Call the base object to set the variable
          this.StringPropertyValue = attribute.Value;

        }
        else
        {
          // The configured default is turned into a string with ToString and then assigned through
          // the string setter, which parses it back.
          if ( _serializationInfo?.DefaultValue != null) {
            this.StringPropertyValue = _serializationInfo.DefaultValue.ToString();
          }
          else
          {
            // Reached when there is no SerializationInfo or its DefaultValue is null.
            this.ResetValue();
          }
        }

         
      }
    }

    public void WriteXml(XElement xElement)
    {
      if (CanWriteXML)
      {
        xElement.SetAttributeValue(attributeName, StringPropertyValue);
      }
    }
    
    #endregion IXElementSerializable

    #region IXmlElementSerializable
    public void ReadXml(XmlElement xElement)
    {
      if (component != null)
      {
        //get the value from xmlNode
        XmlAttribute attribute = xElement.Attributes[attributeName];
        if (attribute != null)
        {
          //Call the base object to set the variable
          this.StringPropertyValue = attribute.Value;
        }
        else
        {
          // As in the XElement overload, a missing attribute gets the configured default back.
          // With no configured default the property is reset.
          if (_serializationInfo?.DefaultValue != null)
          {
            this.StringPropertyValue = _serializationInfo.DefaultValue.ToString();
          }
          else
          {
            this.ResetValue();
          }
        }
      }
    }

    public void WriteXml(XmlElement xElement)
    {
      if (CanWriteXML)
      {
        xElement.SetAttribute(attributeName, this.StringPropertyValue);
      }
    }
    #endregion IXmlElementSerializable

    #region Fields
    /// <summary>
    /// This field is public and readonly, and it may be null.
    /// </summary>
    public readonly SerializationInfo _serializationInfo;
    #endregion Fields
  }
}
