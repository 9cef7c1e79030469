/*
 * Wraps a WPF DependencyObject so that seven text-format attributes of a math element can be read
 * and changed as one undoable format: font family, size, bold, italic, underline, font color and
 * highlight color. Every value is stored as an attached property on the owner. When the owner is
 * an IMathFormatElementCollection, the class fans out instead: it reports a value only when the
 * element formats agree, and DoAction applies each change to every element format. Each change is
 * wrapped in an UndoableCommand executed through CommandBuffer inside a named CommandScope, so an
 * edit across several elements is grouped. Owner change notifications are re-raised through
 * PropertyChanged, and the class converts to and from StaticMathFormat snapshots and the
 * mathFormattingType data object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using Valbeza.Undo;
using System.Globalization;
using Valbeza.PersistentDataObjects;
using Valbeza.Wpf;


namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Apart from the read-only list, no format values are held here; everything is read from and
    /// written to _owner, so two MathFormat instances over the same owner see the same values.
    /// </summary>
    public class MathFormat : IMathFormat, INotifyPropertyChanged
    {

        #region Constructors

        /// <summary>
        /// Either a leaf whose attached properties hold the values, or a collection whose elements'
        /// CurrentMathFormat instances hold them; the choice is re-tested with an "as" cast on each
        /// access rather than cached.
        /// </summary>
        private readonly DependencyObject _owner;

        /// <summary>
        /// Subscriptions are made before the initial values are applied, and the seven initial
        /// assignments are gathered under one CompoundCommand scope instead of standing as seven
        /// separate commands.
        /// </summary>
        public MathFormat(DependencyObject owner)
        {
            _owner = owner;

            // bind to property changed events of owner
            // to update math format state
            BindToPropertyChanged();

            // optionally set initial math format properties
            var mathFormatOwnerWithInitialValue = _owner as IMathFormatOwnerWithInitialValues;
            
            if (mathFormatOwnerWithInitialValue != null)
            {
                // Initial values go through the normal setters, so a null in InitialMathFormat
                // clears any local value, and a value equal to an existing local value is skipped.
                var initialValue = mathFormatOwnerWithInitialValue.InitialMathFormat;

                using (new CommandScope(new CompoundCommand()))
                {
                    FontFamilyName = initialValue.FontFamilyName;
                    FontSize = initialValue.FontSize;
                    IsItalic = initialValue.IsItalic;
                    IsBold = initialValue.IsBold;
                    IsUnderline = initialValue.IsUnderline;
                    FontColor = initialValue.FontColor;
                    HighlightColor = initialValue.HighlightColor;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// All seven format properties share this pattern: the getter reports the effective value,
        /// or over a collection the shared value, with null meaning unset or mixed; the setter
        /// discards SetPropertyValue's bool result, and assigning null clears the local value.
        /// </summary>
        public string FontFamilyName
        {
            get
            {
                return (string)GetPropertyValue(MathFormatAttachedProperties.FontFamilyNameProperty);
            }
            set
            {
                SetPropertyValue(MathFormatAttachedProperties.FontFamilyNameProperty, value);
            }
        }

        public double? FontSize
        {
            get
            {
                return (double?)GetPropertyValue(MathFormatAttachedProperties.FontSizeProperty);
            }
            set
            {
                SetPropertyValue(MathFormatAttachedProperties.FontSizeProperty, value);
            }
        }

        public bool? IsBold
        {
            get
            {
                return (bool?)GetPropertyValue(MathFormatAttachedProperties.BoldProperty);
            }
            set
            {
                SetPropertyValue(MathFormatAttachedProperties.BoldProperty, value);
            }
        }

        public bool? IsItalic
        {
            get
            {
                return (bool?)GetPropertyValue(MathFormatAttachedProperties.ItalicProperty);
            }
            set
            {
                SetPropertyValue(MathFormatAttachedProperties.ItalicProperty, value);
            }
        }

        public bool? IsUnderline
        {
            get
            {
                return (bool?)GetPropertyValue(MathFormatAttachedProperties.UnderlineProperty);
            }
            set
            {
                SetPropertyValue(MathFormatAttachedProperties.UnderlineProperty, value);
            }
        }

        public Color? FontColor
        {
            get
            {
                return (Color?)GetPropertyValue(MathFormatAttachedProperties.FontColorProperty);
            }
            set
            {
                SetPropertyValue(MathFormatAttachedProperties.FontColorProperty, value);
            }
        }

        public Color? HighlightColor
        {
            get
            {
                return (Color?)GetPropertyValue(MathFormatAttachedProperties.HighlightColorProperty);
            }
            set
            {
                SetPropertyValue(MathFormatAttachedProperties.HighlightColorProperty, value);
            }
        }

        #endregion

        #region Property Changed Logic

        /// <summary>
        /// Only formats present when the constructor runs are subscribed. For a collection, that is
        /// each element whose CurrentMathFormat is non-null at this moment; for a leaf, it is the
        /// owner itself if it implements IMathFormatOwner. A leaf owner that implements neither
        /// interface gets no subscription.
        /// </summary>
        private void BindToPropertyChanged()
        {
            IMathFormatElementCollection mathFormatElementCollection;

            // monitor property changed events of aggregated math format objects
            if ((mathFormatElementCollection = _owner as IMathFormatElementCollection) == null)
            {
                var mathFormatOwner = _owner as IMathFormatOwner;

                if (mathFormatOwner != null)
                {
                    mathFormatOwner.PropertyChanged += HandleOwnerPropertyChanged;
                }
                return;
            }

            if (mathFormatElementCollection.MathFormatElements != null)
            {
                // Handlers go on the element formats, and each of those re-raises its own owner's
                // event with itself as sender, so a leaf change bubbles up through every level.
                mathFormatElementCollection.MathFormatElements.Each(item => {
                    var currentMathFormat = item.CurrentMathFormat;
                    if (currentMathFormat != null)
                    {
                        currentMathFormat.PropertyChanged += HandleOwnerPropertyChanged;
                    }
                });
            }
        }

        #endregion

        #region Data Accessors

        /// <summary>
        /// For a leaf owner, this returns the effective value of the attached property, including
        /// inherited or default values, with UnsetValue mapped to null. For a collection, the value
        /// is computed recursively from the element formats and is null unless every existing
        /// element format agrees.
        /// </summary>
        private object GetPropertyValue(DependencyProperty dependencyProperty)
        {
            IMathFormatElementCollection mathFormatElementCollection;

            // get property value from owner
            if ((mathFormatElementCollection = _owner as IMathFormatElementCollection) == null)
            {
                return GetValue(dependencyProperty);
            }

            // get property value from elements when no value is set on this instance
            var mathFormatElements = mathFormatElementCollection.MathFormatElements;

            // An absent or empty element list reports null, the same result as a mixed or unset
            // value.
            if (mathFormatElements.IsNullOrEmpty())
            {
                return null;
            }

            // Elements whose CurrentMathFormat is null are skipped here and in the comparison
            // below, so they can never make a value mixed.
            var firstMathFormatElement = mathFormatElements.FirstOrDefault(item => item.CurrentMathFormat != null);
            if (firstMathFormatElement == null)
            {
                return null;
            }

            var candidateValue = firstMathFormatElement.CurrentMathFormat.GetPropertyValue(dependencyProperty);
            // If the first element format has no value, null is returned without looking at the
            // others, even when later elements hold one.
            if (candidateValue == null)
            {
                return null;
            }

            // allMatch becomes true as soon as any element format holds a value not Equal to the
            // candidate, and that case yields null. Example: sizes 12, 12 and 14 give candidate
            // 12, the third differs, so FontSize reads null; sizes 12, 12 and 12 read 12.
            var allMatch = mathFormatElements
                .Any(item =>
                     item.CurrentMathFormat != null &&
                     !candidateValue.Equals(item.CurrentMathFormat.GetPropertyValue(dependencyProperty)));
            
            return allMatch ? null : candidateValue;
        }

        /// <summary>
        /// Returns true when at least one leaf format actually changed. DoAction runs the lambda
        /// only on formats whose owner is not a collection, so inside it IsPropertySet and GetValue
        /// act directly on that leaf owner.
        /// </summary>
        private bool SetPropertyValue(DependencyProperty dependencyProperty, object value)
        {
            Func<MathFormat, bool> action = mathFormat =>
            {
                // no action if readonly flag is set
                if (mathFormat.IsPropertyReadonly(dependencyProperty))
                {
                    return false;
                }

                // do nothing unless property has taken on a different value
                var valueUnset = !mathFormat.IsPropertySet(dependencyProperty);
                // oldValue is the effective value, which for an unset property may be inherited or
                // the default; it is written back on undo only when a local value existed before.
                object oldValue = mathFormat.GetValue(dependencyProperty);
                // With no local value, only a null request is a no-op, so assigning a value equal
                // to an inherited one still makes it local; with a local value, an Equal value is
                // a no-op. Example: inherited FontSize 12 plus value 12 stores 12 locally, while
                // local 12 plus value 12 returns false.
                if (valueUnset ? value == null : object.Equals(oldValue, value))
                {
                    return false;
                }

                // mustNotifyOwner is captured by both closures: the execute delegate sets it, and
                // it tells the undo delegate whether the owner was notified and must be notified
                // again.
                var mathFormatOwner = mathFormat._owner as IMathFormatOwner;
                var mustNotifyOwner = false;

                DelegateFunction0<bool> actionFunc = () =>
                {
                    // set new value
                    if (value == null)
                    {
                        // Null removes the local value, so the property falls back to its
                        // inherited or default value instead of holding an explicit null.
                        mathFormat.ClearValue(dependencyProperty);
                    }
                    else
                    {
                        mathFormat.SetValue(dependencyProperty, value);
                    }

                    // return false if the value matches the old one
                    var newValue = mathFormat.GetValue(dependencyProperty);
                    // This test applies only to a non-null value written over an existing local
                    // one; clears and first-time sets skip it.
                    if (value != null && !valueUnset)
                    {
                        if (oldValue == null ? newValue == null : oldValue.Equals(newValue))
                        {
                            return false;
                        }
                    }

                    // check for changes and notify owner if enabled
                    if (!(oldValue == null ? newValue == null : oldValue.Equals(newValue)) &&
                       mathFormatOwner != null &&
                       MathFormatAttachedProperties.GetHandleChangesEnabled((DependencyObject)mathFormatOwner))
                    {
                        // The owner is told only when the effective value moved and the attached
                        // HandleChangesEnabled flag on the owner is true; the event args carry
                        // null as the old value and the new effective value.
                        mustNotifyOwner = true;
                        mathFormatOwner.HandleMathFormatChanged(new DependencyPropertyChangedEventArgs(dependencyProperty,
                            null,
                            newValue));
                    }

                    return true;
                };

                // Undo restores the recorded state: it clears the local value if none existed,
                // otherwise rewrites oldValue, then repeats the owner notification with oldValue
                // as the new value.
                Delegate0 reverseAction = () =>
                {
                    // restore old format values
                    if (valueUnset)
                    {
                        mathFormat.ClearValue(dependencyProperty);
                    }
                    else
                    {
                        mathFormat.SetValue(dependencyProperty, oldValue);
                    }

                    // notify owner of modification to undo change of this property
                    if (mustNotifyOwner && mathFormatOwner != null)
                    {
                        mathFormatOwner.HandleMathFormatChanged(new DependencyPropertyChangedEventArgs(dependencyProperty,
                            null,
                            oldValue));
                    }
                };

                // Each leaf change becomes its own UndoableCommand; grouping across elements comes
                // from the CommandScope opened in DoAction.
                var actionCommand = new UndoableCommand("Set Math Format Property", actionFunc, reverseAction);
                return CommandBuffer.Execute(actionCommand, null);
            };

            return DoAction(action, "Set Math Format Property");
        }

        #endregion

        #region Font Modification Logic

        /// <summary>
        /// Adds one to the effective FontSize of each leaf format separately; over a collection,
        /// sizes 10 and 14 become 11 and 15. The value is unboxed directly to double, so each leaf
        /// owner must yield a non-null effective font size.
        /// </summary>
        public bool IncreaseFontSize()
        {
            Func<MathFormat, bool> action = mathFormat =>
            {
                var fontSize = (double)mathFormat.GetValue(MathFormatAttachedProperties.FontSizeProperty);
                return mathFormat.SetPropertyValue(MathFormatAttachedProperties.FontSizeProperty,
                    fontSize + 1);
            };

            return DoAction(action, "Increase Math Font Size");
        }

        /// <summary>
        /// Counterpart of IncreaseFontSize that subtracts one per leaf; no lower bound is applied
        /// here, so a size of 1 becomes 0.
        /// </summary>
        public bool DecreaseFontSize()
        {
            Func<MathFormat, bool> action = mathFormat =>
            {
                var fontSize = (double)mathFormat.GetValue(MathFormatAttachedProperties.FontSizeProperty);
                return mathFormat.SetPropertyValue(MathFormatAttachedProperties.FontSizeProperty,
                    fontSize - 1);
            };

            return DoAction(action, "Decrease Math Font Size");
        }

        /// <summary>
        /// Color is non-nullable, so this path can never clear the font color; assigning FontColor
        /// = null does that.
        /// </summary>
        public bool ChangeFontColor(Color fontColor)
        {
            return SetPropertyValue(MathFormatAttachedProperties.FontColorProperty, fontColor);
        }

        public bool ChangeHighlightColor(Color? highlightColor)
        {
            // setting highlight color to null is not verb that makes sense for users
            // we'll trade it to the highlight color equivalent of the WPF Transparent color

            if (highlightColor == null)
            {
                highlightColor = Colors.Transparent;
            }

            // Because null is swapped for Transparent, this call never clears the highlight
            // property.
            return SetPropertyValue(MathFormatAttachedProperties.HighlightColorProperty, highlightColor);
        }

        #endregion

        #region Clear Format Logic

        /// <summary>
        /// Resets each leaf format to its owner's InitialMathFormat when the owner provides one, or
        /// otherwise clears all seven local values, as one undoable command per leaf.
        /// </summary>
        public bool ClearFormat()
        {
            Func<MathFormat, bool> action = mathFormat =>
            {
                // preserve previous math format to enable undo/redo
                var oldMathFormat = mathFormat.ToStaticMathFormat();

                // get reference to owner containing initial math format
                var mathFormatOwnerWithInitialValue = mathFormat._owner as IMathFormatOwnerWithInitialValues;

                // determine whether operation has an effect
                if (mathFormatOwnerWithInitialValue != null)
                {
                    // do nothing if math formatting is already initial state
                    if (mathFormat.IsEquivalentTo(mathFormatOwnerWithInitialValue.InitialMathFormat))
                    {
                        return false;
                    }
                }
                else
                {
                    // operation has no effect if there are no properties set
                    if (!mathFormat.AreAnyPropertiesSet)
                    {
                        return false;
                    }
                }

                DelegateFunction0<bool> actionFunc = () =>
                {
                    // restore to initial math format
                    if (mathFormatOwnerWithInitialValue != null)
                    {
                        // RestoreInitialValues and ClearAllValues go through the property setters,
                        // so each property change is itself an UndoableCommand issued while this
                        // command executes.
                        mathFormat.RestoreInitialValues();
                    }

                    // clear all properties on parent element
                    else
                    {
                        mathFormat.ClearAllValues();
                    }

                    return true;
                };

                Delegate0 reverseActionFunc = () =>
                {
                    // Undo reapplies only the snapshot's non-null fields, which are the properties
                    // that held a local value before the clear.
                    mathFormat.FromStaticMathFormat(oldMathFormat);
                };

                var actionCommand = new UndoableCommand("Clear Math Format", actionFunc, reverseActionFunc);

                return CommandBuffer.Execute(actionCommand, null);
            };

            return DoAction(action, "Clear Math Format");
        }

        /// <summary>
        /// Runs act on this format when the owner is a leaf, or recursively on every element format
        /// when it is a collection, opening a CommandScope named commandName at each level. Returns
        /// true if any leaf reported a change; a collection with a null element list returns false.
        /// </summary>
        private bool DoAction(Func<MathFormat, bool> act, string commandName)
        {
            var actionPerformed = false;

            // group all actions with same parental name
            using (new CommandScope(commandName))
            {
                var mathFormatElementCollection = _owner as IMathFormatElementCollection;

                // do the action directly on the math format of our owner
                if (mathFormatElementCollection == null)
                {
                    actionPerformed = act(this);
                }

                // recursively perform the action on the math format of all math format elements
                else
                {
                    if (mathFormatElementCollection.MathFormatElements != null)
                    {
                        actionPerformed = mathFormatElementCollection.MathFormatElements.Aggregate(false, (prevResult,
                            item) =>
                        {
                            var currentMathFormat = item.CurrentMathFormat;
                            // DoAction is evaluated before prevResult, so the || never
                            // short-circuits past an element: every element is visited even after
                            // an earlier one returned true.
                            return (currentMathFormat != null && currentMathFormat.DoAction(act, commandName)) || prevResult;
                        });
                    }
                }
            }

            return actionPerformed;
        }

        #endregion

        #region Data Evaluation

        /// <summary>
        /// Compares the seven reported values one by one: a null on this side matches only a null
        /// on the other, and over a collection a mixed property reads null. The argument is
        /// dereferenced, so it must be non-null.
        /// </summary>
        public bool IsEquivalentTo(IMathFormat mathFormat)
        {
            if (this.FontFamilyName == null ? mathFormat.FontFamilyName != null : !FontFamilyName.Equals(mathFormat.FontFamilyName))
            {
                return false;
            }
            if (this.FontSize == null ? mathFormat.FontSize != null : !FontSize.Equals(mathFormat.FontSize))
            {
                return false;
            }
            if (this.IsBold == null ? mathFormat.IsBold != null : !IsBold.Equals(mathFormat.IsBold))
            {
                return false;
            }
            if (this.IsItalic == null ? mathFormat.IsItalic != null : !IsItalic.Equals(mathFormat.IsItalic))
            {
                return false;
            }
            if (this.IsUnderline == null ? mathFormat.IsUnderline != null : !IsUnderline.Equals(mathFormat.IsUnderline))
            {
                return false;
            }
            if (this.FontColor == null ? mathFormat.FontColor != null : !FontColor.Equals(mathFormat.FontColor))
            {
                return false;
            }
            if (this.HighlightColor == null ? mathFormat.HighlightColor != null : !HighlightColor.Equals(mathFormat.HighlightColor))
            {
                return false;
            }

            // elements are equivalent if we did not find any differences
            return true;
        }

        #endregion

        #region Wrappers around Some DependencyObject Methods

        private object ReadLocalValue(DependencyProperty dependencyProperty)
        {
            var value = _owner.ReadLocalValue(dependencyProperty);
            return value != DependencyProperty.UnsetValue ? value : null;
        }

        /// <summary>
        /// Maps DependencyProperty.UnsetValue to null so that callers can treat null as "no value"
        /// throughout.
        /// </summary>
        private object GetValue(DependencyProperty dependencyProperty)
        {
            var value = _owner.GetValue(dependencyProperty);
            return value != DependencyProperty.UnsetValue ? value : null;
        }

        /// <summary>
        /// Writes straight to the owner without any undo record; SetPropertyValue supplies its own
        /// undo delegate around these calls.
        /// </summary>
        private void SetValue(DependencyProperty dependencyProperty, object value)
        {
            _owner.SetValue(dependencyProperty, value);
        }

        private void ClearValue(DependencyProperty dependencyProperty)
        {
            _owner.ClearValue(dependencyProperty);
        }

        /// <summary>
        /// Assigns null through each setter, so each locally set property is cleared as a separate
        /// undoable change and unset ones are skipped.
        /// </summary>
        private void ClearAllValues()
        {
            FontFamilyName = null;
            FontSize = null;
            IsBold = null;
            IsItalic = null;
            IsUnderline = null;
            FontColor = null;
            HighlightColor = null;
        }

        #endregion

        #region Import/Export Initial Values

        /// <summary>
        /// Does nothing for owners without initial values; otherwise each initial property is
        /// assigned through the setters, where a null clears that property. Unlike the constructor,
        /// no CompoundCommand scope is opened here.
        /// </summary>
        public void RestoreInitialValues()
        {
            // cast reference to owner to type providing initial values
            var mathFormatOwnerWithInitialValue = _owner as IMathFormatOwnerWithInitialValues;
            if (mathFormatOwnerWithInitialValue == null)
            {
                return;
            }

            var initialValue = mathFormatOwnerWithInitialValue.InitialMathFormat;

            FontFamilyName = initialValue.FontFamilyName;
            FontSize = initialValue.FontSize;
            IsItalic = initialValue.IsItalic;
            IsBold = initialValue.IsBold;
            IsUnderline = initialValue.IsUnderline;
            FontColor = initialValue.FontColor;
            HighlightColor = initialValue.HighlightColor;
        }

        #endregion

        #region Property Set Tests

        /// <summary>
        /// For a leaf, this asks HasLocalValue on the owner; for a collection, it is true when any
        /// element format has the property set, tested recursively.
        /// </summary>
        private bool IsPropertySet(DependencyProperty dependencyProperty)
        {
            var mathFormatElementCollection = _owner as IMathFormatElementCollection;
            if (mathFormatElementCollection == null)
            {
                // check value on owner object directly

                return _owner.HasLocalValue(dependencyProperty);
            }

            return mathFormatElementCollection.MathFormatElements.Any(
                item => item.CurrentMathFormat != null && item.CurrentMathFormat.IsPropertySet(dependencyProperty));
        }

        public bool IsFontFamilyNameSet
        {
            get { return IsPropertySet(MathFormatAttachedProperties.FontFamilyNameProperty); }
        }

        public bool IsFontSizeSet
        {
            get { return IsPropertySet(MathFormatAttachedProperties.FontSizeProperty); }
        }

        public bool IsItalicSet
        {
            get { return IsPropertySet(MathFormatAttachedProperties.ItalicProperty); }
        }

        public bool IsBoldSet
        {
            get { return IsPropertySet(MathFormatAttachedProperties.BoldProperty); }
        }

        public bool IsUnderlineSet
        {
            get { return IsPropertySet(MathFormatAttachedProperties.UnderlineProperty); }
        }

        public bool IsFontColorSet
        {
            get { return IsPropertySet(MathFormatAttachedProperties.FontColorProperty); }
        }

        public bool IsHighlightColorSet
        {
            get { return IsPropertySet(MathFormatAttachedProperties.HighlightColorProperty); }
        }

        /// <summary>
        /// True when at least one of the seven properties has a local value anywhere under the
        /// owner.
        /// </summary>
        public bool AreAnyPropertiesSet
        {
            get
            {
                return IsFontFamilyNameSet ||
                    IsFontSizeSet ||
                    IsItalicSet ||
                    IsBoldSet ||
                    IsUnderlineSet ||
                    IsFontColorSet ||
                    IsHighlightColorSet;
            }
        }

        #endregion

        #region Import/Export Data Model

        /// <summary>
        /// Copies locally set properties, or all seven when copyInheritedProperties is true,
        /// through target's setters inside one CompoundCommand scope. The copied value is the
        /// reported one, so over a collection with mixed values a set property copies as null and
        /// clears it on target.
        /// </summary>
        public void CopyTo(IMathFormat target,
            bool copyInheritedProperties = false)
        {
            using (var commandScope = new CommandScope(new CompoundCommand()))
            {
                if (copyInheritedProperties ||
                    IsFontFamilyNameSet)
                {
                    target.FontFamilyName = FontFamilyName;
                }
                if (copyInheritedProperties ||
                    IsFontSizeSet)
                {
                    target.FontSize = FontSize;
                }
                if (copyInheritedProperties ||
                    IsItalicSet)
                {
                    target.IsItalic = IsItalic;
                }
                if (copyInheritedProperties ||
                    IsBoldSet)
                {
                    target.IsBold = IsBold;
                }
                if (copyInheritedProperties ||
                    IsUnderlineSet)
                {
                    target.IsUnderline = IsUnderline;
                }
                if (copyInheritedProperties ||
                    IsFontColorSet)
                {
                    target.FontColor = FontColor;
                }
                if (copyInheritedProperties ||
                    IsHighlightColorSet)
                {
                    target.HighlightColor = HighlightColor;
                }
            }
        }

        /// <summary>
        /// Snapshot of local values only: each unset property becomes null, even when an inherited
        /// or default value is in effect.
        /// </summary>
        public StaticMathFormat ToStaticMathFormat()
        {
            var fontFamilyName = IsFontFamilyNameSet ? FontFamilyName : null;
            var fontSize = IsFontSizeSet ? FontSize : null;
            var isItalic = IsItalicSet ? IsItalic : null;
            var isBold = IsBoldSet ? IsBold : null;
            var isUnderline = IsUnderlineSet ? IsUnderline : null;
            var fontColor = IsFontColorSet ? FontColor : null;
            var highlightColor = IsHighlightColorSet ? HighlightColor : null;

            return new StaticMathFormat(
                fontFamilyName, 
                fontSize,
                isItalic,
                isBold,
                isUnderline,
                fontColor,
                highlightColor);
        }

        /// <summary>
        /// Applies only non-null fields, so a snapshot cannot clear anything; all assignments are
        /// grouped under one CompoundCommand scope.
        /// </summary>
        public void FromStaticMathFormat(StaticMathFormat mathFormat)
        {
            using (var commandScope = new CommandScope(new CompoundCommand()))
            {
                if (mathFormat.FontFamilyName != null)
                {
                    FontFamilyName = mathFormat.FontFamilyName;
                }
                if (mathFormat.FontSize != null)
                {
                    FontSize = mathFormat.FontSize.Value;
                }
                if (mathFormat.IsItalic != null)
                {
                    IsItalic = mathFormat.IsItalic.Value;
                }
                if (mathFormat.IsBold != null)
                {
                    IsBold = mathFormat.IsBold.Value;
                }
                if (mathFormat.IsUnderline != null)
                {
                    IsUnderline = mathFormat.IsUnderline.Value;
                }
                if (mathFormat.FontColor != null)
                {
                    FontColor = mathFormat.FontColor;
                }
                if (mathFormat.HighlightColor != null)
                {
                    HighlightColor = mathFormat.HighlightColor;
                }
            }
        }

        /// <summary>
        /// Re-raises the owner's or element's event with this instance as sender and the same event
        /// args.
        /// </summary>
        private void HandleOwnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #endregion

        #region Readonly Properties

        /// <summary>
        /// SetPropertyValue refuses properties listed here for this format. Only the list of the
        /// format the action reaches, a leaf under DoAction, is consulted, and entries are never
        /// removed.
        /// </summary>
        private readonly IList<DependencyProperty> _readonlyProperties = new List<DependencyProperty>();

        private bool IsPropertyReadonly(DependencyProperty dependencyProperty)
        {
            return _readonlyProperties.Contains(dependencyProperty);
        }

        /// <summary>
        /// Writes val straight to the owner, bypassing undo, then locks the property on this
        /// instance against later changes made through SetPropertyValue.
        /// </summary>
        public void SetReadonlyProperty(DependencyProperty dependencyProperty,
            object val)
        {
            SetValue(dependencyProperty, val);
            _readonlyProperties.Add(dependencyProperty);
        }

        #endregion

        #region Persistent Data Object

        /// <summary>
        /// The "||" is grouped before "&amp;&amp;". So with copyInheritedProperties, a
        /// Specified flag is true only when the value is not null.
        /// </summary>
        public mathFormattingType GetDataObject(bool copyInheritedProperties = false)
        {
            // Numeric and boolean fields always receive a value, defaulting to 0 or false, and the
            // paired Specified flag marks whether that value counts.
            var dataObject = new mathFormattingType
            {
                FontFamily = copyInheritedProperties || IsFontFamilyNameSet ? FontFamilyName : null,
                FontSize = FontSize.GetValueOrDefault(),
                FontSizeSpecified = (copyInheritedProperties || IsFontSizeSet) && FontSize.HasValue,
                BoldSpecified = (copyInheritedProperties || IsBoldSet) && IsBold.HasValue,
                Bold = IsBold.GetValueOrDefault(),
                ItalicSpecified = (copyInheritedProperties || IsItalicSet) && IsItalic.HasValue,
                Italic = IsItalic.GetValueOrDefault(),
                UnderlineSpecified = (copyInheritedProperties || IsUnderlineSet) && IsUnderline.HasValue,
                Underline = IsUnderline.GetValueOrDefault()
            };

            // Colors are written with Color.ToString and the invariant culture, giving the
            // #AARRGGBB hex form; opaque red, for example, becomes #FFFF0000. Null is written when
            // the color is unset or unavailable.
            dataObject.ForegroundColor = (copyInheritedProperties || IsFontColorSet) && FontColor.HasValue
                ? FontColor.Value.ToString(CultureInfo.InvariantCulture)
                : null;

            dataObject.BackgroundColor = (copyInheritedProperties || IsHighlightColorSet) && HighlightColor.HasValue
                ? HighlightColor.Value.ToString(CultureInfo.InvariantCulture)
                : null;

            return dataObject;
        }

        /// <summary>
        /// Applies only fields present in the data object: FontFamily and the colors when non-null,
        /// the rest when their Specified flag is true; absent fields leave current values
        /// untouched. Null input is ignored, and because no CompoundCommand scope is opened, each
        /// assignment is a separate undoable change.
        /// </summary>
        public void SetDataObject(mathFormattingType formattingOverride)
        {
            if (formattingOverride == null)
            {
                return;
            }

            if (formattingOverride.FontFamily != null)
            {
                FontFamilyName = formattingOverride.FontFamily;
            }
            if (formattingOverride.FontSizeSpecified)
            {
                FontSize = formattingOverride.FontSize;
            }
            if (formattingOverride.BoldSpecified)
            {
                IsBold = formattingOverride.Bold;
            }
            if (formattingOverride.UnderlineSpecified)
            {
                IsUnderline = formattingOverride.Underline;
            }
            if (formattingOverride.ItalicSpecified)
            {
                IsItalic = formattingOverride.Italic;
            }
            if (formattingOverride.ForegroundColor != null)
            {
                FontColor = WpfUtils.WpfColorFromName(formattingOverride.ForegroundColor);
            }
            if (formattingOverride.BackgroundColor != null)
            {
                HighlightColor = WpfUtils.WpfColorFromName(formattingOverride.BackgroundColor);
            }
        }

        #endregion

        #region Static declarations

        /// <summary>
        /// Routed command identifiers with MathFormat as owner type; nothing in this class binds or
        /// handles them.
        /// </summary>
        public static readonly RoutedUICommand ChangeFontColorCommand = new RoutedUICommand("ChangeFontColor",
            "Change Font Color",
            typeof(MathFormat));
        public static readonly RoutedUICommand ChangeHighlightColorCommand = new RoutedUICommand("ChangeHighlightColor",
            "Change Highlight Color", typeof(MathFormat));
        public static readonly RoutedUICommand IncreaseFontSizeCommand = new RoutedUICommand("IncreaseFontSize",
            "Increase Font Size", typeof(MathFormat));
        public static readonly RoutedUICommand DecreaseFontSizeCommand = new RoutedUICommand("DecreaseFontSize",
            "Decrease Font Size", typeof(MathFormat));
        public static readonly RoutedUICommand ClearMathFormatCommand = new RoutedUICommand("ClearMathFormat",
            "Clear" +
            " Math Format", typeof(MathFormat));
        /// <summary>
        /// Raised only from HandleOwnerPropertyChanged; the setters here do not raise it, so
        /// notification depends on the owner or element formats raising their own events.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
