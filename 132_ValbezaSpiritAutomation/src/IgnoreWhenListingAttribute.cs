using System;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Attribute used by automation code expectations to indicate no serialization is expected for a method or property.
    /// Expectations library determines whether an attribute is serializable based on whether
    /// this attribute is present, absent, or in combination with <see cref="SerializableMemberAttribute"/>.
    /// All methods can be used in automation code expectations.  This attribute can be used to mask functionality
    /// that may change with each product release, making it a poor candidate for one of the expected results test files.<br/>
    /// <br/>
    /// Examples where this attribute would be beneficial:<br/>
    /// &bull; An attribute whose result set has many frequent changes.  For example:
    /// <code>
    /// [IgnoreWhenListing]
    /// public string NodeSExpression { get { ... }
    /// </code>
    /// &bull; Custom Attributes created to test a specific aspect of a feature that should not persist within a product build.  For example:
    /// <code>
    /// [IgnoreWhenListing]
    /// public bool SomeAttributeInstallerTest { get { ... }
    /// </code>
    /// </summary>
    /// <seealso cref="SerializableMemberAttribute"/>
    public class IgnoreWhenListingAttribute : Attribute
    {
        /// <summary>
        /// A marker with no state; it is read together with SerializableMemberAttribute when
        /// members are listed for expected-result files.
        /// </summary>
        public IgnoreWhenListingAttribute()
        {
        }
    }
}
