using System;
using System.ComponentModel;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.EquationEditor.Tree;
using JetBrains.Annotations;
using Valbeza;
using Valbeza.Wpf;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// Implements IIOItem
    /// </summary>
    public class IOItem : INotifyPropertyChanged, IIOItem
    {
        /// <summary>
        /// The item keeps no alias of its own. Reading and writing go through IOManager, so the
        /// alias always matches the shared alias map.
        /// </summary>
        private readonly DependencyObject _region;
        private readonly string _idSExpression;
        private readonly string _idName;
        private readonly bool _isIn;

        /// <summary>
        /// Initializes a new non-Linked instance of the <see cref="IOItem" /> class.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <param name="idsExpression">The idsExpression</param>
        /// <param name="isIn">Is this item an input?</param>
        public IOItem(DependencyObject region, string idsExpression, bool isIn)
        {
            _region = region;
            _idSExpression = idsExpression;
            _isIn = isIn;
            // Derived once from the expression and never updated afterwards.
            _idName = Valbeza.EquationEditor.Tree.SExpressionHelperUtilites.ExtractIdOrFunctionDefinitionName(idsExpression);
        }

        /// <summary>
        /// Gets the attached IO Region this item belongs to.
        /// </summary>
        public DependencyObject Region => _region;

        /// <summary>
        /// Gets the sexp.
        /// </summary>
        public string IdSexp => _idSExpression;

        /// <summary>
        /// Gets the qualified name of the Id.
        /// </summary>
        /// <value>
        /// The qualified name of the id.
        /// </value>
        public string IdName => _idName;

        /// <summary>
        /// Gets a value indicating whether this instance is an input.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is an input; otherwise, <c>false</c>.
        /// </value>
        public bool IsInput => _isIn;

        #region INotifyPropertyChanged members
        /// <summary>
        /// occurs when a property changes to notify listeners
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Gets or sets the alias of this item. Setting the alias to an alias that already exists would throw an exception.
        /// To get the existing alias use <seealso cref="Alias"/> instead.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public string Alias
        {
            get
            {
                return IOManager.GetIOAlias(this);
            }
            set
            {
                // Assigning the current alias does nothing and raises no PropertyChanged.
                if (value != Alias)
                {
                    // When IOManager rejects the alias, the setter throws before any notification
                    // is raised.
                    if (!IOManager.SetIOAlias(this, value))
                        throw new ArgumentOutOfRangeException(nameof(value));
                    // notify of property changed if changes were made.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Alias"));
                }
            }
        }

        /// <summary>
        /// Activates the instance against the worksheet.
        /// Activate this item in worksheet.
        /// </summary>
        public void ShowInWorksheet()
        {
            // Regions that cannot be activated are ignored without any error.
            if (!AttachedProperties.GetCanActivate(Region))
                return;

            // Input items expect the region to be an IInputRegion and output items an
            // IOutputRegion. Any other region type fails the cast.
            if (IsInput)
                ((IInputRegion) Region).ActivateAndScopeIdentifierPrivate(IdSexp);
            else
                ((IOutputRegion)Region).ActivateAndScopeResultPrivate();
        }
    }
}
