using System;

namespace Mpl.Run {
    ///<summary>
    /// Specifies the text of a module (other than any your compile specifies) as a custom attribute
    /// on an assembly directive.
    ///</summary>
    public sealed class ModuleTextAttribute : Attribute {
        /// <summary>
        /// Holds the constructor argument as given; it is never changed after construction.
        /// </summary>
        private string m_txt;
        public string Text {
            get {
                return m_txt;
            }
        }
        /// <summary>
        /// Returns the stored text, so the result is null if the attribute was built with null.
        /// </summary>
        public override string ToString() { return this.m_txt; }
        ///<summary>
        /// Constructor taking the module text string.
        ///</summary>
        public ModuleTextAttribute(string s) {
            m_txt = s;
        }
    }

    ///<summary>
    /// Specifies the interface of a module (other than any your compile specifies) as a custom attribute
    /// on an assembly directive.
    ///</summary>
    public sealed class ModuleInterfaceAttribute : Attribute {
        /// <summary>
        /// Holds the constructor argument as given; it is never changed after construction.
        /// </summary>
        private string m_txt;
        public string Interface {
            get {
                return m_txt;
            }
        }
        /// <summary>
        /// Returns the stored interface string, so the result is null if the attribute was built
        /// with null.
        /// </summary>
        public override string ToString() { return this.m_txt; }
        ///<summary>
        /// Constructor taking the module interface string.
        ///</summary>
        public ModuleInterfaceAttribute(string s) {
            m_txt = s;
        }
    }
}
