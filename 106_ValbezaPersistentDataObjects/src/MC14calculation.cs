using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using Valbeza.Xml;

namespace Valbeza.PersistentDataObjects
{
    #region MC14calculation
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://schemas.selnozo.com/worksheet30", IsNullable = false)]
    public class MC14calculation
    {
        private MC14calculationBuiltInVariables builtInVariablesField;

        private MC14calculationCalculationBehavior calculationBehaviorField;

        private MC14calculationUnits unitsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public MC14calculationBuiltInVariables builtInVariables
        {
            get
            {
                return this.builtInVariablesField;
            }
            set
            {
                this.builtInVariablesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public MC14calculationCalculationBehavior calculationBehavior
        {
            get
            {
                return this.calculationBehaviorField;
            }
            set
            {
                this.calculationBehaviorField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public MC14calculationUnits units
        {
            get
            {
                return this.unitsField;
            }
            set
            {
                this.unitsField = value;
            }
        }

        #region XML Serializer Boilerplate

        /// <summary>
        /// Serialization(XML) Constructor.
        /// Use this single consolidated canonical Constructor definition.
        /// </summary>
        public MC14calculation()
        {
        }

        #region Provider
        private const string _rootAttributeName = "calculation";

        /// <summary>
        /// Provides the static Type object for this class.
        /// </summary>
        private static readonly System.Type _typeOfThis = typeof(MC14calculation);

        private static System.Xml.Serialization.XmlSerializer _xmlSerializer = null;

        /// <summary>
        /// Provides the XML serializer for this class, created on first use.
        /// </summary>
        public static System.Xml.Serialization.XmlSerializer XmlSerializer
        {
            get
            {
                if (null == _xmlSerializer)
                {
                    using (XmlSerializerCreationWrapper xmlSerializerCreationWrapper = new XmlSerializerCreationWrapper())
                    {
                        _xmlSerializer = new System.Xml.Serialization.XmlSerializer(
                            _typeOfThis,
                            new System.Xml.Serialization.XmlRootAttribute(MC14calculation._rootAttributeName) {
                                Namespace = "http://schemas.selnozo.com/worksheet30"
                            }
                        );
                    }
                }
                return _xmlSerializer;
            }
        }
        #endregion // Provider
        #endregion // XML Serializer Boilerplate
    }
    #endregion

    #region MC14calculationBuiltInVariables
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://schemas.selnozo.com/worksheet30")]
    public class MC14calculationBuiltInVariables
    {
        private string arrayoriginField;

        private double convergencetoleranceField;

        private double constrainttoleranceField;

        private string randomseedField;

        private string prnprecisionField;

        private string prncolwidthField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("array-origin", DataType = "integer")]
        [System.ComponentModel.DefaultValueAttribute("0")]
        public string arrayorigin
        {
            get
            {
                return this.arrayoriginField;
            }
            set
            {
                this.arrayoriginField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("convergence-tolerance")]
        [System.ComponentModel.DefaultValueAttribute(0.001D)]
        public double convergencetolerance
        {
            get
            {
                return this.convergencetoleranceField;
            }
            set
            {
                this.convergencetoleranceField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("constraint-tolerance")]
        [System.ComponentModel.DefaultValueAttribute(0.001D)]
        public double constrainttolerance
        {
            get
            {
                return this.constrainttoleranceField;
            }
            set
            {
                this.constrainttoleranceField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("random-seed", DataType = "integer")]
        [System.ComponentModel.DefaultValueAttribute("1")]
        public string randomseed
        {
            get
            {
                return this.randomseedField;
            }
            set
            {
                this.randomseedField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("prn-precision", DataType = "integer")]
        [System.ComponentModel.DefaultValueAttribute("4")]
        public string prnprecision
        {
            get
            {
                return this.prnprecisionField;
            }
            set
            {
                this.prnprecisionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("prn-col-width", DataType = "integer")]
        [System.ComponentModel.DefaultValueAttribute("8")]
        public string prncolwidth
        {
            get
            {
                return this.prncolwidthField;
            }
            set
            {
                this.prncolwidthField = value;
            }
        }

        /// <summary>
        /// Serialization(XML) Constructor.
        /// Use this single consolidated canonical Constructor definition.
        /// </summary>
        public MC14calculationBuiltInVariables()
        {
            this.arrayoriginField = "0";
            this.convergencetoleranceField = 0.001D;
            this.constrainttoleranceField = 0.001D;
            this.randomseedField = "1";
            this.prnprecisionField = "4";
            this.prncolwidthField = "8";
        }
    }
    #endregion

}
