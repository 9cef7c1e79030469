/*
 * A ribbon drop-down button that works as a selector over its IDropDownSelectorItem children,
 * keeping the checked child and the button's header in step with CurrentValue. At EndInit it
 * copies each child's header and each EmptyItems header into _headerDict, gives all copies one
 * minimum width, subscribes to each child's Click and checks the child whose value equals
 * CurrentValue. A click sets CheckedValue, pushes it to CurrentValue only under a TwoWay or
 * Default binding, and runs Command. Every CurrentValue change goes through
 * HandleCurrentValueChange to UpdateChildrenToValue, which rechecks the children and swaps in the
 * saved header copy. Containers generated later are subscribed from the generator's StatusChanged
 * handler.
 */
namespace Spirit
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Media;

    using DevComponents.WpfRibbon;

    using Valbeza;
    using Valbeza.Xml;

    using static Valbeza.DebugTools;

    public partial class DropDownSelector : ButtonDropDown
    {
        /// <summary>
        /// CurrentValue binds two-way by default, so a binding without an explicit Mode reports
        /// Default and receives clicks in SelectionChanged; every change, whether from a binding or
        /// a click, runs HandleCurrentValueChange.
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty =
            DependencyProperty.Register(
                nameof(CurrentValue),
                typeof (object), typeof (DropDownSelector),
                new FrameworkPropertyMetadata {
                    DefaultValue = null,
                    BindsTwoWayByDefault = true,
                    PropertyChangedCallback = HandleCurrentValueChange,
                });

        /// <summary>
        /// Holds the value of the last clicked item even when CurrentValue is not pushed to.
        /// </summary>
        public static readonly DependencyProperty CheckedValueProperty = DependencyProperty.Register(
                nameof(CheckedValue),
                typeof(object), typeof(DropDownSelector),
                new FrameworkPropertyMetadata() { DefaultValue = null, });

        /// <summary>
        /// Maps each item and each empty item to a copy of its header, because a WPF element can
        /// sit in only one parent; null when UpdateHeader is false, and left unset when there are
        /// no items.
        /// </summary>
        protected Dictionary<IDropDownSelectorItem, object> _headerDict;

        /// <summary>
        /// Index 0 is the fallback header source when no item matches, so the array must hold at
        /// least one entry or UpdateChildrenToValue fails.
        /// </summary>
        public EmptyDropDownSelectorItem[] EmptyItems { get; set; }
            = { new EmptyDropDownSelectorItem() };

        public DropDownSelector()
        {
            this.InitializeComponent();

            this.ItemContainerGenerator.StatusChanged += this.OnItemContainerGeneratorOnStatusChanged;
            // Set UpdateHeader to false before EndInit to skip the header copies; the header then
            // never changes.
            this.UpdateHeader = true;
        }

        private void OnItemContainerGeneratorOnStatusChanged(object sender, EventArgs e)
        {
            if (this.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            // Because SubscribeElementToClickEvent removes before it adds, repeating this on every
            // regeneration never doubles the handlers.
            this.DropDownItems
                .Select(this.GetElement)
                .Each(this.SubscribeElementToClickEvent);
        }

        public object CurrentValue
        {
            get => this.GetValue(CurrentValueProperty);
            set => this.SetValue(CurrentValueProperty, value);
        }

        public object CheckedValue
        {
            get => this.GetValue(CheckedValueProperty);
            set => this.SetValue(CheckedValueProperty, value);
        }

        public bool UpdateHeader { get; set; }

        protected IEnumerable<IDropDownSelectorItem> DropDownItems
            => this.Items.OfType<IDropDownSelectorItem>();

        public override void EndInit()
        {
            this.SaveHeaders();

            foreach (var child in this.DropDownItems)
            {
                // EndInit is called after the ItemContainerGenerator.Status is Generated, I can use this information..

                this.SubscribeElementToClickEvent(this.GetElement(child));

                // Both values null counts as a match; otherwise Equals is used, which is stricter
                // than MatchValueToItem. For example, a string item value "12" against an int
                // CurrentValue of 12 fails here but matches later.
                if ((child.Value == null && this.CurrentValue == null) // One of the items is indeed null
                    || (child.Value != null && child.Value.Equals(this.CurrentValue)))
                {
                    child.IsChecked = true;
                    // Do not break here, I need to subscribe the children events, make sure this isn't the last child..
                }

                // An item marked IsChecked in markup also sets the header, even when its value
                // differs; if several are checked, the last one's header wins.
                if (child.IsChecked)
                {
                    this.UpdateHeaderFromChildItem(child); // Default Header
                }
            }

            base.EndInit();
        }

        /// <summary>
        /// Returns the item itself when it is its own container; otherwise returns the first visual
        /// child of the generated container, first measuring it at unbounded size so its template
        /// applies if it has no children yet. Returns null otherwise.
        /// </summary>
        private DropDownSelectorItem GetElement(object item)
        {
            if (this.IsItemItsOwnContainer(item))
            {
                return item as DropDownSelectorItem;
            }

            if (this.ItemContainerGenerator.ContainerFromItem(item) is UIElement value)
            {
                if (VisualTreeHelper.GetChildrenCount(value) == 0)
                {
                    value.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                }

                if (DevAssert(VisualTreeHelper.GetChildrenCount(value) > 0).Passed)
                {
                    return VisualTreeHelper.GetChild(value, 0) as DropDownSelectorItem;
                }
            }

            return null;
        }

        private void SubscribeElementToClickEvent(DropDownSelectorItem element)
        {
            if (element != null)
            {
                // Removing before adding keeps at most one SelectionChanged handler per element,
                // since both EndInit and the generator callback subscribe.
                element.Click -= this.SelectionChanged;
                element.Click += this.SelectionChanged;
            }
        }

        private void SaveHeaders()
        {
            if (this.UpdateHeader == false)
            {
                this._headerDict = null;
                return;
            }

            // With no items, _headerDict keeps its earlier value, null at first, so
            // UpdateHeaderFromChildItem later does nothing.
            if (this.Items.Count == 0)
            {
                return;
            }

            this._headerDict = new Dictionary<IDropDownSelectorItem, object>(this.Items.Count + this.EmptyItems.Length);

            // Every copy gets the widest copy's width as MinWidth, so the button keeps one width.
            // For example, widths 40, 65 and 30 all get MinWidth 65. If no copy is a
            // FrameworkElement, maxWidth stays 0 and the check in SetHeadersMinimumWidth skips the
            // step.
            var maxWidth = 0.0;
            foreach (var child in this.DropDownItems.Concat(this.EmptyItems))
            {
                this.AddMeasuredDuplicateElemToHeaderDict(child, ref maxWidth);
            }

            this.SetHeadersMinimumWidth(maxWidth);
        }

        protected void SetHeadersMinimumWidth(double maxWidth)
        {
            if (DevAssert(maxWidth > 0).Passed && AssertNotNull(this._headerDict).Passed)
            {
                foreach (var header in this._headerDict.Values.OfType<FrameworkElement>())
                {
                    header.MinWidth = maxWidth;
                }
            }
        }

        protected void AddMeasuredDuplicateElemToHeaderDict(IDropDownSelectorItem item, ref double maxWidth)
        {
            if (AssertNotNull(this._headerDict).Failed)
            {
                return;
            }

            // Dictionary.Add throws on a duplicate key, so the same item listed twice makes
            // SaveHeaders throw.
            var copy = Duplicate(item.Header);
            this._headerDict.Add(item, copy);

            // Set max width to the Dictionary header.
            if (copy is FrameworkElement headerElem)
            {
                // Measuring at infinite size gives each header its natural width.
                headerElem.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                var width = headerElem.DesiredSize.Width;
                if (width > maxWidth)
                {
                    maxWidth = width;
                }
            }
        }

        protected static void HandleCurrentValueChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dropDownSelector = d as DropDownSelector;

            DevAssert(dropDownSelector != null);

            dropDownSelector.UpdateChildrenToValue(e.NewValue);
        }

        protected void UpdateChildrenToValue(object newValue)
        {
            // A hook that runs before matching; the base version does nothing.
            this.EnsureItemHeader(newValue);

            var itemToCheck = (IDropDownSelectorItem)null;

            var m_renderer = this.DropDownItems;

            // Every matching child is checked and the rest unchecked; if several match, the last
            // one supplies the header.
            foreach (var child in m_renderer)
            {
                if (MatchValueToItem(child, newValue) == true)
                {
                    child.IsChecked = true;
                    itemToCheck = child;
                }
                else
                {
                    child.IsChecked = false;
                }
            }

            // Empty items are searched only when no real item matched, and the first match wins.
            // They are only matched and never checked, since setting their IsChecked asserts.
            if (itemToCheck == null)
            {
                foreach (var emptyItem in this.EmptyItems)
                {
                    if (MatchValueToItem(emptyItem, newValue) == true)
                    {
                        itemToCheck = emptyItem;
                        break;
                    }
                }
            }

            this.UpdateHeaderFromChildItem(itemToCheck ?? this.EmptyItems[0]);
        }

        protected virtual void EnsureItemHeader(object newValue)
        {
            return;
        }

        /// <summary>
        /// When both values are non-null they are compared by ToString text, so an int 12 matches a
        /// string "12". Otherwise reference equality applies, so null matches only null.
        /// </summary>
        protected static bool MatchValueToItem(IDropDownSelectorItem childItem, object value)
        {
            var childValue = childItem.Value;
            if (value != null && childValue != null)
            {
                return value.ToString().Equals(childValue.ToString());
            }

            return value == childValue;
        }

        protected virtual void UpdateHeaderFromChildItem(IDropDownSelectorItem item)
        {
            // With no dictionary the header is left as it is; a missing key fails the assertion
            // and also leaves it.
            if (this._headerDict != null && DevAssert(this._headerDict.TryGetValue(item, out var duplicateHeader)).Passed)
            {
                DevAssert(this.UpdateHeader);
                this.Header = duplicateHeader;
            }
        }

        protected virtual void SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (sender is IDropDownSelectorItem castItem)
            {
                this.CheckedValue = castItem.Value;

                // Only a binding whose mode is TwoWay, set or by default, receives the click. Any
                // other binding is not pushed to, and without a push CurrentValue, the checks and the
                // header stay as they were.
                var binding = BindingOperations.GetBinding(this, CurrentValueProperty);

                if ((binding != null) && (binding.Mode == BindingMode.TwoWay || binding.Mode == BindingMode.Default))
                {
                    this.CurrentValue = this.CheckedValue;
                }

                // The command runs on every click, whatever the binding mode, with
                // CommandParameter.
                this.Command?.Execute(this.CommandParameter);
            }
        }

        /// <summary>
        /// A string becomes a new TextBlock, other objects go through XmlHelper.CreateXamlCopy, and
        /// null stays null. The empty item's default string.Empty header becomes an empty
        /// TextBlock.
        /// </summary>
        private static object Duplicate(object obj)
        {
            if (obj != null)
            {
                if (obj is string text)
                {
                    return new TextBlock { Text = text };
                }

                return XmlHelper.CreateXamlCopy(obj);
            }

            return null;
        }
    }
}
