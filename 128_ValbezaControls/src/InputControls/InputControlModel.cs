/*
 * Holds the shared state of an input control model: the data object, the engine factory and the
 * current engine, plus dirty tracking and change notification. Most properties read or write
 * through the data object. Setting EngineType both stores the new type there and replaces the
 * engine through the factory, disposing the old one. Derived models get a hook for
 * post-calculation results and a helper that reads matrix or input dimensions from an equation
 * s-expression.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Serialization;
using Valbeza.Calculation.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Services;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// The base of all input control models (which provides base functionality).
    /// </summary>
    public abstract class InputControlModel : IInputControlModel, IInputControlEditorModel
    {
        #region ---[ Fields ]---
        public const double DefaultFontSize = 14.0;

        /// <summary>
        /// This prefix must start a matrix s-expression; GetFieldSizeFormSExpression reads the two
        /// two-digit size fields right after it.
        /// </summary>
        public const string SexpressionTagMatrix = "(:= (@MATRIX ";

        /// <summary>
        /// Backing store for Data. The scriptable subclasses cast it with "as" to richer data
        /// interfaces, so it must implement the interface each subclass reads, or their Data is
        /// null.
        /// </summary>
        protected IInputControlDataCalculatedValue _data;

        /// <summary>
        /// Must be non-null before CreateEngine runs, and every EngineType assignment triggers
        /// CreateEngine.
        /// </summary>
        protected IInputControlEngineFactory _engineFactory;
        private bool _isDirty;
        #endregion

        #region ---[ constructor ]---
        protected InputControlModel()
        {

        }
        #endregion


        #region ---[ Methods ]---

        public abstract void Dispose();

        /// <summary>
        /// The scriptable models call this hook around engine calculation. valueIndex is passed by
        /// reference so an override can replace the selected index before it is used.
        /// </summary>
        protected virtual void HandlePostInputFieldResultChanged(ref object valueIndex, object scriptObject, string errorException, bool isRecalculate = false)
        {
        }

        #region ---[ INotifyPropertyChanged ]---

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // When no name is passed, CallerMemberName fills in the name of the calling member.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void HandlePropertyChanged(string propertyName, object value)
        {
            
        }
        #endregion

        #region ---[ Protected ]---
        protected void CreateEngine(InputControlEngineTypes engineType)
        {
            // The previous engine is disposed before the factory builds the replacement, so it is
            // released rather than left alongside the new one.
            if (InputEngine != null)
            {
                InputEngine.Dispose();
            }

            InputEngine = _engineFactory.CreateEngine(engineType);
        }
        #endregion
        #endregion


        #region ---[ Properties ]---

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }

        public IInputControlEngine InputEngine { get; protected set; }

        public string EngineError
        {
            get
            {
                return Data.EngineError;
            }
            protected set
            {
                Data.EngineError = value;
            }
        }

        /// <summary>
        /// Always reports DefaultFontSize and discards assignments unless a subclass overrides it.
        /// </summary>
        public virtual double FontSize
        {
            get
            {
                return DefaultFontSize;
            }
            set
            {
            }
        }

        public bool IsFunctionalityEnabled
        {
            get
            {
                // The service is queried on every read, so a change in the functionality limits
                // takes effect without any notification to this model.
                return FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.InputControlSubmitButton);
            }
        }

        public CalculatableState State { get; protected set; }

        [XmlIgnore]
        public IInputControlDataCalculatedValue Data
        {
            get
            {
                return _data;
            }
        }

        public virtual InputControlEngineTypes EngineType
        {
            get
            {
                return Data.EngineType;
            }
            set
            {
                // The type is stored before the engine is created so the data and the live engine
                // agree. Apply in the subclass compares the two to decide whether to rebuild.
                Data.EngineType = value;
                CreateEngine(value);
            }
        }

        public Size OutputFieldSize
        {
            get
            {
                return Data.OutputFieldSize;
            }
            set
            {
                Data.OutputFieldSize = value;
            }
        }

        public bool IsInitializeComponent { get; set; }

        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                // Notification fires only on the transition to true; clearing the flag is silent.
                if (_isDirty != value)
                {
                    _isDirty = value;
                    if (_isDirty)
                    {
                        OnPropertyChanged("IsDirty");
                    }
                }
            }
        }
        #endregion


        #region ---[ IInputControlEditorModel ]---
        protected bool _isEnabled = true;
        protected bool _isAutoRecalculate = true;
        public abstract bool AutoRecalculate { get; set; }

        #endregion

        /// <summary>
        /// Returns Size(columns, rows) read from the four characters after the tag. It returns
        /// Size(0, 0) when the expression is null, is a placeholder, or does not start with the
        /// tag. For a tag followed by "0103", rows are 1 and columns 3, giving Size(3, 1).
        /// </summary>
        protected Size GetFieldSizeFormSExpression(string sexpression, string sexpressionTag)
        {
            int rowSize = 0;
            int colSize = 0;

            if ((sexpression != null) && (sexpression != "PLACEHOLDER") && (sexpression.Contains("1 1 @PLACEHOLDER") == false) 
                && sexpression.IndexOf(sexpressionTag) == 0)
            {
                // Both fields must be exactly two digits: int.Parse throws on anything else, and
                // Substring throws if the string ends early.
                rowSize = int.Parse(sexpression.Substring(sexpressionTag.Length, 2));
                colSize = int.Parse(sexpression.Substring(sexpressionTag.Length + 2, 2));
            }

            return new Size(colSize, rowSize);
        }
    }
}
