/*
 * Holds the ordered, observable list of named text styles for a worksheet and keeps style names
 * unique. LoadWorkSheetStyles rebuilds that list from the styles supplied with a worksheet, from
 * the shared TextStylesDictionary resources, and from legacy styles, then resolves BasedOn links
 * between them. Creating, adding, removing and updating styles all work on StylesCollection. When
 * a style is updated, every style that inherits from it, directly or through a chain, is
 * collected, restyled and handed to TextStyleChangedHandler. StyleCollectionChanged is raised
 * after creating, removing or updating a style; PropertyChanged is raised only when the whole
 * collection is replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using JetBrains.Annotations;
using Valbeza.Core;

namespace Valbeza.Controls.Core
{
    public class TextStylesCollectionManager : ITextStylesManager, INotifyPropertyChanged
    {
        public event Delegate0 StyleCollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        private ObservableCollection<TextStyleData> _stylesCollection = new ObservableCollection<TextStyleData>();

        private readonly TextStyleChangedHandler _textStyleChangedHandler;
        /// <summary>
        /// Prefix of the resource key under which each dictionary style stores its display name;
        /// "Style." is six characters long.
        /// </summary>
        private const string StyleResourceKey = "Style.";

        public ObservableCollection<TextStyleData> StylesCollection
        {
            get
            {
                return _stylesCollection;
            }
            // Replacing the collection raises PropertyChanged but not StyleCollectionChanged, so
            // StyleCollectionChanged listeners are not told when LoadWorkSheetStyles swaps in a
            // new list.
            set
            {
                _stylesCollection = value;
                FirePropertyChanged("StylesCollection");
            }
        }

        public TextStyleChangedHandler TextStyleChangedHandler
        {
            get { return _textStyleChangedHandler; }
        }

        public TextStylesCollectionManager()
        {
            _textStyleChangedHandler = new TextStyleChangedHandler();
        }

        #region StandardMethods

        /// <summary>
        /// If the requested key is already in use, the key is regenerated, and the new key is
        /// written back into arg itself. The returned key is the one actually stored, which can
        /// differ from the one the caller asked for.
        /// </summary>
        public string StyleCreateRequest(TextFormat arg)
        {
            if (GetTextStyleDataByKey(arg.StyleKey) != null)
            {
                arg.StyleKey = TextStyleBase.TextStyleUniqueKeyGenerator(arg.StyleKey);
            }
            var textStyle = new TextStyle(arg.StyleKey, arg, false);
            return CreateAndAddStyle(textStyle.Name, textStyle.StyleKey, textStyle.Style, textStyle.BasedOnKey);
        }

        /// <summary>
        /// Keys the result by StyleKey, so two entries with the same key make ToDictionary throw.
        /// </summary>
        public Dictionary<string, ITextStyleObject> ToTextStyleDictionary(bool basedOnValues = true)
        {
            return StylesCollection.ToDictionary(textStyleData => textStyleData.StyleKey, textStyleData => (ITextStyleObject)new TextStyle(textStyleData, basedOnValues));
        }

        private void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        
        #endregion

        #region StylesFunctions

        /// <summary>
        /// AddStyle may rename the style and always puts non-legacy styles at index 0. The key is
        /// returned unchanged, and listeners are notified after the insert.
        /// </summary>
        public string CreateAndAddStyle(string styleName, string styleKey, Style style, string basedOnKey)
        {
            var newStyle = new TextStyleData(styleName, styleKey, style, basedOnKey);
            AddStyle(newStyle);
            if (StyleCollectionChanged != null)
                StyleCollectionChanged();
            return newStyle.StyleKey;
        }

        /// <summary>
        /// If the name ends with a "(n)" counter, the counter is incremented; otherwise " (1)" is
        /// appended. This repeats until no entry in StylesCollection has the name. For example,
        /// "Title" becomes "Title (1)" and "Title (4)" becomes "Title (5)". Only the first "(n)"
        /// match is examined, and if it is not at the end a new " (1)" is appended. Uniqueness is
        /// checked only against StylesCollection, not against any other list a caller may be
        /// building.
        /// </summary>
        private string RenameStyleNameToCounter(string styleName)
        {
            do
            {
                var re = new Regex(@"[(](?<counter>[0-9]+)[)]");
                var res = re.Matches(styleName);
                if (res.Count > 0 && styleName.EndsWith(res[0].Value))
                {
                    int counter;
                    Int32.TryParse(res[0].Groups["counter"].Value, out counter);
                    counter++;
                    styleName = styleName.Replace(res[0].Value, "(" + counter + ")");
                }
                else
                {
                    styleName += " (1)";
                }
            } while (GetTextStyleDataByName(styleName) != null);
            return styleName;
        }

        /// <summary>
        /// Order matters. Worksheet styles are loaded first, so dictionary styles with the same key
        /// are skipped. Both go into a SortedList keyed by display name, so they come out sorted by
        /// name. Legacy styles are appended after that sorted block, and BasedOn resolution runs
        /// last, when every possible base style is present.
        /// </summary>
        public void LoadWorkSheetStyles([NotNull]IReadOnlyDictionary<string, ITextStyleObject> textStyles)
        {
            var styleCollection = new SortedList<string, TextStyleData>();
            LoadWorkSheetStylesFromFile(styleCollection, textStyles);
            LoadWorkSheetEmbeddedStyles(styleCollection, textStyles);
            var list = styleCollection.Values.ToList();
            LoadWorkSheetLegacyStyles(list, textStyles);
            LoadWorkSheetBasedOnStyles(list);
            StylesCollection = new ObservableCollection<TextStyleData>(list);
        }


        /// <summary>
        /// Keys starting with "Legacy" are left for LoadWorkSheetLegacyStyles. Every value is cast
        /// to TextStyle when it is added, so all non-legacy entries must be TextStyle instances.
        /// SortedList.Add throws if two styles share a display name.
        /// </summary>
        protected void LoadWorkSheetStylesFromFile(SortedList<string, TextStyleData> stylesCollection, [NotNull]IReadOnlyDictionary<string, ITextStyleObject> textStyles)
        {
            foreach (var textStyle in textStyles)
            {
                if (textStyle.Key.StartsWith("Legacy"))
                {
                    continue;
                }

                // Convert to the Exis FontFamily .. like "Name:ExistingFontName"
                // Needed for backward compatibility.
                var ts = textStyle.Value as TextStyle;
                if (ts != null)
                {
                    if (ts.FontFamily != null)
                    {
                        // A source containing the embedded-font delimiter is rebuilt against the
                        // application pack URI, so that it resolves from application resources.
                        if (ts.FontFamily.Source.Contains(FontConstants.EmbedFontDelimiter))
                        {
                            ts.FontFamily = new FontFamily(new System.Uri("pack://application:,,,"), ts.FontFamily.Source);
                        }
                        // When this font family is not installed on the system, the reference is
                        // redirected to the copy bundled in this assembly's Fonts resources; the
                        // next check does the same for the second family.
                        if (ts.FontFamily.Source.Equals("Mathcad UniMath Prime") && !Fonts.SystemFontFamilies.Contains(new FontFamily("Mathcad UniMath Prime")))
                        {
                            ts.FontFamily = new FontFamily(new System.Uri("pack://application:,,,"), "Valbeza.Controls.Core;component/Fonts/#" + "Mathcad UniMath Prime");
                        }
                        if (ts.FontFamily.Source.Equals("Mathcad UniMath") && !Fonts.SystemFontFamilies.Contains(new FontFamily("Mathcad UniMath")))
                        {
                            ts.FontFamily = new FontFamily(new System.Uri("pack://application:,,,"), "Valbeza.Controls.Core;component/Fonts/#" + "Mathcad UniMath");
                        }
                        // Negative margin sides are clamped to zero and non-negative ones are
                        // kept. For example, a margin of left -2, top 3, right 0, bottom -1
                        // becomes 0, 3, 0, 0.
                        if (ts.Margin != null && (ts.Margin.Value.Top < 0 || ts.Margin.Value.Right < 0 || ts.Margin.Value.Bottom < 0 || ts.Margin.Value.Left < 0))
                        {
                            ts.Margin = new Thickness(System.Math.Max(0, ts.Margin.Value.Left),
                                                        System.Math.Max(0, ts.Margin.Value.Top),
                                                        System.Math.Max(0, ts.Margin.Value.Right),
                                                        System.Math.Max(0, ts.Margin.Value.Bottom));
                        }

                    }
                }

                var styleName = textStyle.Value.Name ?? textStyle.Key;
                // These three layout keys still get the font fixes above but are not turned into
                // list entries.
                if (textStyle.Key != "areaLayoutStyle" &&
                    textStyle.Key != "headerLayoutStyle" &&
                    textStyle.Key != "footerLayoutStyle")
                {
                    string basedOnKey = null;
                    if (textStyle.Value.BasedOnKey.IsNotEmpty())
                    {
                        basedOnKey = textStyle.Value.BasedOnKey;
                    }

                    // A root style (one with no base) that has no decorations is given an explicit
                    // empty collection, so a value is always present.
                    if (textStyle.Value.TextDecorations == null && textStyle.Value.BasedOnKey.IsNullOrEmpty())
                    {
                        textStyle.Value.TextDecorations = new TextDecorationCollection();
                    }

                    stylesCollection.Add(styleName, new TextStyleData(styleName, textStyle.Key, ((TextStyle)textStyle.Value).Style, basedOnKey));
                }
            }
        }

        /// <summary>
        /// Appends in dictionary order rather than by name, so legacy styles follow the sorted
        /// block. The value is cast to TextStyle, as in the worksheet loader.
        /// </summary>
        protected void LoadWorkSheetLegacyStyles(IList<TextStyleData> stylesCollection, [NotNull]IReadOnlyDictionary<string, ITextStyleObject> textStyles)
        {
            foreach (var textStyle in textStyles)
            {               
                if (textStyle.Key.StartsWith("Legacy"))
                {
                    var styleName = textStyle.Value.Name ?? textStyle.Key;
                    string basedOnKey = null;
                    if (textStyle.Value.BasedOnKey.IsNotEmpty())
                    {
                        basedOnKey = textStyle.Value.BasedOnKey;
                    }

                    if (textStyle.Value.TextDecorations == null && textStyle.Value.BasedOnKey.IsNullOrEmpty())
                    {
                        textStyle.Value.TextDecorations = new TextDecorationCollection();
                    }

                    stylesCollection.Add(new TextStyleData(styleName, textStyle.Key, ((TextStyle)textStyle.Value).Style, basedOnKey));
                }
            }
        }

        /// <summary>
        /// For each style with a base key, both the style and its base are rebuilt as TextStyle
        /// objects, and UpdateBasedOn is applied against the full list. The result replaces the
        /// entry's Style. The base is looked up by key with FirstOrDefault, so when keys repeat the
        /// first match wins.
        /// </summary>
        protected void LoadWorkSheetBasedOnStyles(IList<TextStyleData> stylesCollection)
        {
            foreach (var textStyleData in stylesCollection)
            {
                if (textStyleData.BaseOnKey.IsNotEmpty())
                {
                    var textStyle = new TextStyle(textStyleData, true);
                    var basedOnTextStyle = new TextStyle(stylesCollection.FirstOrDefault(styleData => styleData.StyleKey == textStyleData.BaseOnKey), true);
                    textStyle.UpdateBasedOn(basedOnTextStyle, stylesCollection, true);
                    textStyleData.Style = textStyle.Style;
                }
            }
        }

        /// <summary>
        /// Adds only resource entries whose value is a Style, whose key is a string, and whose key
        /// was not already supplied by the worksheet. Worksheet styles therefore override built-in
        /// ones with the same key.
        /// </summary>
        protected void LoadWorkSheetEmbeddedStyles(SortedList<string, TextStyleData> stylesCollection, [NotNull]IReadOnlyDictionary<string, ITextStyleObject> textStyles)
        {
            foreach (DictionaryEntry resource in TextStylesDictionary.Instance)
            {                
                var currentStyle = resource.Value as Style;
                if (currentStyle != null)
                {
                    var key = resource.Key as string;
                    if (key != null && !textStyles.ContainsKey(key))
                    {
                        string basedOnKey = null;
                        // The display name is read from the style's own resources under "Style."
                        // plus the key.
                        var styleName = (string)currentStyle.Resources[StyleResourceKey + resource.Key];

                        // Only the "Normal" style gets its text properties taken from the
                        // worksheet's areaLayoutStyle.
                        if (key == "Normal")
                        {
                            currentStyle = UpdateStyleToLimbo(currentStyle, textStyles);
                        }

                        if (currentStyle.BasedOn != null)
                        {
                            // The base style's key is recovered from the first of its resource
                            // keys that contains "Style.". Dropping the first six characters
                            // turns, for example, "Style.Heading" into "Heading".
                            var colString = new string[currentStyle.BasedOn.Resources.Count];
                            currentStyle.BasedOn.Resources.Keys.CopyTo(colString, 0);

                            basedOnKey = colString.FirstOrDefault(resourceKey => resourceKey.Contains(StyleResourceKey));
                            basedOnKey = basedOnKey?.Substring(6);
                        }

                        // RenameStyleNameToCounter checks only StylesCollection, so this loop
                        // repeats the rename until the name is also free in the list being built
                        // here, which SortedList.Add requires.
                        while (stylesCollection.ContainsKey(styleName))
                        {
                            styleName = RenameStyleNameToCounter(styleName);
                        }

                        stylesCollection.Add(styleName, new TextStyleData(styleName, key, currentStyle, basedOnKey));
                    }
                }
            }
        }

        /// <summary>
        /// Works only when the worksheet supplies areaLayoutStyle, and that entry must be a
        /// TextFormat. The style is cloned first, so the shared dictionary instance is not changed.
        /// Setters are matched by property name, and only setters that already exist get new
        /// values; none are added. Each entry in Setters is cast to Setter.
        /// </summary>
        protected Style UpdateStyleToLimbo(Style style, [NotNull]IReadOnlyDictionary<string, ITextStyleObject> textStyles)
        {
            if (textStyles.ContainsKey("areaLayoutStyle"))
            {
                style = TextStyleBase.CloneStyle(style);
                var mathLayoutStylesTextData = (TextFormat)textStyles["areaLayoutStyle"];
                var setterBase = (Setter)style.Setters.FirstOrDefault(prop => ((Setter)prop).Property.Name == TextElement.FontFamilyProperty.Name);
                if (setterBase != null)
                    setterBase.Value = mathLayoutStylesTextData.FontFamily;

                setterBase = (Setter)style.Setters.FirstOrDefault(prop => ((Setter)prop).Property.Name == TextElement.FontSizeProperty.Name);
                if (setterBase != null)
                    setterBase.Value = mathLayoutStylesTextData.FontSize;

                setterBase = (Setter)style.Setters.FirstOrDefault(prop => ((Setter)prop).Property.Name == TextElement.ForegroundProperty.Name);
                if (setterBase != null)
                    setterBase.Value = mathLayoutStylesTextData.Foreground;

                setterBase = (Setter)style.Setters.FirstOrDefault(prop => ((Setter)prop).Property.Name == TextElement.BackgroundProperty.Name);
                if (setterBase != null)
                    setterBase.Value = mathLayoutStylesTextData.Background;

                setterBase = (Setter)style.Setters.FirstOrDefault(prop => ((Setter)prop).Property.Name == TextElement.FontWeightProperty.Name);
                if (setterBase != null)
                    setterBase.Value = mathLayoutStylesTextData.FontWeight;

                setterBase = (Setter)style.Setters.FirstOrDefault(prop => ((Setter)prop).Property.Name == TextElement.FontStyleProperty.Name);
                if (setterBase != null)
                    setterBase.Value = mathLayoutStylesTextData.FontStyle;

                setterBase = (Setter)style.Setters.FirstOrDefault(prop => ((Setter)prop).Property.Name == TextBlock.TextDecorationsProperty.Name);
                if (setterBase != null)
                    setterBase.Value = mathLayoutStylesTextData.TextDecorations;
            }

            return style;
        }

        public bool IsUniqueTextStyleDataName(string textStyleName)
        {
            return GetTextStyleDataByName(textStyleName) == null;
        }

        public bool IsUniqueStyleObject(Style textStyle)
        {
            return GetTextStyleDataByStyle(textStyle) == null;
        }

        /// <summary>
        /// A duplicate display name is renamed with a counter before insertion. By default a style
        /// goes to the front of the list, but a key starting with "Legacy" overrides any location
        /// and places it at the end.
        /// </summary>
        public void AddStyle(TextStyleData textStyleData, int location = 0)
        {
            if (StylesCollection.FirstOrDefault(x => x.StyleName == textStyleData.StyleName) != null)
            {
                textStyleData.StyleName = RenameStyleNameToCounter(textStyleData.StyleName);
            }

            if (textStyleData.StyleKey.StartsWith("Legacy"))
            {
                location = StylesCollection.Count;
            }
            StylesCollection.Insert(location, textStyleData);
        }

        public void RemoveStyle(TextStyleData textStyleData)
        {
            StylesCollection.Remove(textStyleData);
            if (StyleCollectionChanged != null)
                StyleCollectionChanged();
        }

        /// <summary>
        /// The key must already exist, because the found entry is used without a null check. The
        /// edited style comes first in the collected list, followed by every style that inherits
        /// from it. That whole list is handed to TextStyleChangedHandler before
        /// StyleCollectionChanged is raised.
        /// </summary>
        public void UpdateTextStyleData(string name, string key, Style style, string basedOnKey)
        {
            var styleCompositeCollection = new List<TextStyleData>();
            var textStyleData = GetTextStyleDataByKey(key);
            // The old base style is passed as a clone, so that later changes to the live base do
            // not alter it.
            textStyleData.UpdateStyle(name, style, basedOnKey, TextStyleBase.CloneStyle(textStyleData.Style.BasedOn));
            styleCompositeCollection.Add(textStyleData);

            UpdateTextStyleDataBasedOn(textStyleData, styleCompositeCollection);
            _textStyleChangedHandler.UpdateStyle(styleCompositeCollection);

            if (StyleCollectionChanged != null)
                StyleCollectionChanged();
        }

        /// <summary>
        /// Styles already collected are skipped, and every other style is tested for inheritance
        /// from the updated key.
        /// </summary>
        private void UpdateTextStyleDataBasedOn(TextStyleData updatedTextStyleData, ICollection<TextStyleData> collection)
        {
            foreach (TextStyleData textStyleData in StylesCollection)
            {
                if (!collection.Contains(textStyleData))
                    KeyIsBasedOnKey(updatedTextStyleData.StyleKey, textStyleData, collection);
            }
        }

        /// <summary>
        /// The method walks up the BasedOn chain first, so ancestors are collected before their
        /// descendants. A style is collected if its base is the updated key or its base was already
        /// collected. For example, with C based on B, B based on A, and A updated: the collection
        /// starts as {A}. Visiting C recurses into B, whose base is A, so B is added. Back at C, B
        /// is now in the collection, so C is added too.
        /// </summary>
        private void KeyIsBasedOnKey(string styleKey, TextStyleData textStyleData, ICollection<TextStyleData> collection)
        {
            if (textStyleData.BaseOnKey != null)
            {
                var basedOnTextData = GetTextStyleDataByKey(textStyleData.BaseOnKey);

                if (basedOnTextData != null && textStyleData.BaseOnKey != styleKey && !collection.Contains(basedOnTextData))
                {
                    KeyIsBasedOnKey(styleKey, basedOnTextData, collection);
                }

                // Each collected style gets a cloned Style whose BasedOn points at its base's
                // current Style, with the base's OldStyle passed along.
                if (textStyleData.BaseOnKey == styleKey || collection.Contains(basedOnTextData))
                {
                    collection.Add(textStyleData);
                    var style = TextStyleBase.CloneStyle(textStyleData.Style);
                    style.BasedOn = basedOnTextData?.Style;
                    textStyleData.UpdateStyle(textStyleData.StyleName, style, textStyleData.BaseOnKey, basedOnTextData.OldStyle);
                }
            }
        }
        #endregion

        #region SearchFunctions

        /// <summary>
        /// These lookups return the first match or null; names and keys are compared
        /// case-sensitively.
        /// </summary>
        public TextStyleData GetTextStyleDataByName(string styleName)
        {
            return StylesCollection.FirstOrDefault(styleData => styleData.StyleName == styleName);
        }

        public TextStyleData GetTextStyleDataByKey(string styleKey)
        {
            return StylesCollection.FirstOrDefault(styleData => styleData.StyleKey == styleKey);
        }

        public TextStyleData GetTextStyleDataByStyle(Style textStyle)
        {
            // Compares by reference, so an equal but separate Style instance does not match.
            return StylesCollection.FirstOrDefault(styleData => styleData.Style == textStyle);
        }

        #endregion
    }
}
