using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
namespace Valbeza.Controls.Core{/// <summary>
/// Freezable providing expanded font related options control
/// Also provides Typeface and GlyphRun lookup
/// </summary>
public class ExtendedFont:System.Windows.Freezable,
ICloneable{private static readonly
IDictionary<string,GlyphRun> GlyphRunCache=
new Dictionary<string,GlyphRun>();
/// <summary>
/// Current Typeface of the ExtendedFont
/// </summary>
private Typeface _fontTypeface;
/// <summary>
/// Current GlyphRun of the upper case M
/// </summary>
private GlyphRun _M_Run;
/// <summary>
/// Current GlyphRun of the lower case n
/// </summary>
private GlyphRun _n_Run;
/// <summary>
/// Current GlyphRun of the lower case j
/// </summary>
private GlyphRun _j_Run;
/// <summary>
/// Current GlyphTypeface of the current font
/// </summary>
private GlyphTypeface _glyphTypeface;
/// <summary>
/// Adjustment of baseline based on the current font
/// </summary>
private double _baselineAdjustment;
/// <summary>
/// Incremented once for every change of any font property, before FormatChanged fires, so a holder
/// can compare the number to tell whether text it measured earlier is stale.
/// </summary>
public int RevisionNumber{get;private set;}
#region properties
/// <summary>
/// Identifies the <see cref='System.Windows.Documents.TextElement.FontFamily'/> dependency property.
/// </summary>
public static readonly DependencyProperty FontFamilyProperty=
TextElement.FontFamilyProperty.AddOwner(typeof(ExtendedFont),
new FrameworkPropertyMetadata(HandleExtendedFontPropertyChanged,CoerceFontFamily));
/// <summary>
/// Identifies the <see cref='System.Windows.Documents.TextElement.FontSize'/> dependency property.
/// </summary>
public static readonly DependencyProperty FontSizeProperty=
TextElement.FontSizeProperty.AddOwner(typeof(ExtendedFont),
new FrameworkPropertyMetadata(HandleExtendedFontPropertyChanged));
/// <summary>
/// Identifies the <see cref='System.Windows.Documents.TextElement.FontWeight'/> dependency property.
/// </summary>
public static readonly DependencyProperty FontWeightProperty=
TextElement.FontWeightProperty.AddOwner(typeof(ExtendedFont),
new FrameworkPropertyMetadata(HandleExtendedFontPropertyChanged));
/// <summary>
/// Identifies the <see cref='System.Windows.Documents.TextElement.FontStyle'/> dependency property.
/// </summary>
public static readonly DependencyProperty FontStyleProperty=
TextElement.FontStyleProperty.AddOwner(typeof(ExtendedFont),
new FrameworkPropertyMetadata(HandleExtendedFontPropertyChanged));
/// <summary>
/// Identifies the <see cref='System.Windows.Documents.Inline.TextDecorations'/> dependency property.
/// </summary>
public static readonly DependencyProperty TextDecorationsProperty=
Inline.TextDecorationsProperty.AddOwner(typeof(ExtendedFont),
new FrameworkPropertyMetadata(HandleExtendedFontPropertyChanged));
/// <summary>
/// Identifies the <see cref='System.Windows.Documents.TextElement.Foreground'/> dependency property.
/// </summary>
public static readonly DependencyProperty ForegroundProperty=
TextElement.ForegroundProperty.AddOwner(typeof(ExtendedFont),
new FrameworkPropertyMetadata(HandleExtendedFontPropertyChanged));
/// <summary>
/// Identifies the <see cref='System.Windows.Documents.TextElement.FontStretch'/> dependency property.
/// </summary>
public static readonly DependencyProperty FontStretchProperty=
TextElement.FontStretchProperty.AddOwner(typeof(ExtendedFont),
new FrameworkPropertyMetadata(HandleExtendedFontPropertyChanged));
static ExtendedFont(){}
/// <summary>
/// A family that cannot yield a GlyphTypeface for the current style, weight and stretch is replaced
/// by FontConstants.DefaultMathFontFamily, so FontFamily always names something the renderer can
/// load.
/// </summary>
private static object CoerceFontFamily(DependencyObject d,Object basevalue){
ExtendedFont font=d as ExtendedFont;
FontFamily basefontfamily=basevalue as FontFamily;
// Values that are not a FontFamily, or an owner that is not an ExtendedFont, pass through
// unchanged.
if(font==null||basefontfamily==null){return basevalue;}
//check the font specified in datacontext
//whether or not it can create a valid GlyphTypeface
//if not, we use the default MathFontFamily
#pragma warning disable CA1806
GlyphTypeface g;
// The bool result is ignored. The out value is null when no GlyphTypeface exists, and the next
// line tests that null.
new Typeface(basefontfamily,
font.FontStyle,font.FontWeight,
font.FontStretch).TryGetGlyphTypeface(out g);
#pragma warning restore CA1806
return g==null?FontConstants.DefaultMathFontFamily:basevalue;
}
/// <summary>
/// A font family collection. You must specify a font family to use.
/// The font family collection is a list and is searched in the order specified.
/// Therefore, you can specify more than one font family. If the first font family
/// is not available, for example, because it is not installed, the next
/// font family in the collection will be used.
/// </summary>
/// <value>The font family.</value>
/// <example>This example shows how to use FontFamily to change the font families in
///     outline text with three specified font families in the FontFamily collection.
///     <para><code lang="XML">
///     &lt;!-- Font families, set by markup. --&gt;
///       &lt;Polygon
///         Stroke="Navy"
///         Fill="CornflowerBlue"
///         StrokeThickness="4"&gt;
///              &lt;TextBlock.TextDecorations&gt;
///                 &lt;TextDecoration Location="Strikethrough" /&gt;
///              &lt;/TextBlock.TextDecorations&gt;
///         &lt;Polygon.Points&gt;
///            &lt;Point X="16" Y="16" /&gt;
///            &lt;Point X="30" Y="2" /&gt;
///            &lt;Point X="300" Y="2" /&gt;
///            &lt;Point X="300" Y="52" /&gt;
///            &lt;Point X="16" Y="52" /&gt;
///         &lt;/Polygon.Points&gt;
///      &lt;/Polygon&gt;
///     </code>
///     <code lang=" XAML">
///     <!-- Font Families set by markup. -->
///     <Polygon
///       Stroke="Navy"
///       Fill="CornflowerBlue"
///       StrokeThickness="4"
///       FontFamily="Lucida Handwriting, Comic Sans, Times New Roman">
///            <TextBlock.TextDecorations>
///               <TextDecoration Location="Strikethrough" />
///            </TextBlock.TextDecorations>
///       <Polygon.Points>
///          <Point X="16" Y="16" />
///          <Point X="30" Y="2" />
///          <Point X="300" Y="2" />
///          <Point X="300" Y="52" />
///          <Point X="16" Y="52" />
///       </Polygon.Points>
///    </Polygon>
///     </code>
///     <para>This markup produces output like the following:</para>
///     <para><img src="FontFamily2.png" /></para>
///     </para>
/// </example>
public FontFamily FontFamily{get{return (FontFamily)GetValue(FontFamilyProperty);}
set{SetValue(FontFamilyProperty,value);}}
/// <summary>
/// The font size, in units of measurement.
/// </summary>
/// <value>The font size</value>
public double FontSize{get{return (double)GetValue(FontSizeProperty);}
set{SetValue(FontSizeProperty,value);}}
/// <summary>
/// The text font weight.
/// </summary>
/// <value>The font weight.</value>
/// <example>
/// This example shows how to specify FontWeight as Bold.
/// <code lang="XML">
///     &lt;TextBlock
///         FontWeight="Bold"&gt;This text is bold weight.&lt;/TextBlock&gt;
///  </code>
///  <code lang=" XAML">
///  <TextBlock
///         FontWeight="Bold">This text is bold weight.</TextBlock>
///  </code>
/// <para>This markup produces output like the following:</para>
/// <para><img src="FontWeight.png" /></para>
/// </example>
public FontWeight FontWeight{get{return (FontWeight)GetValue(FontWeightProperty);}
set{SetValue(FontWeightProperty,value);}}
/// <summary>
/// The text font style.
/// </summary>
/// <value>The font style.</value>
/// <example>
/// This example shows the different FontStyle values applied to TextBlock controls.
/// <code lang="XML">
///     &lt;!-- FontStyles defined in-line. --&gt;
///     &lt;TextBlock
///         FontStyle="Normal"&gt;Normal (no style) Text&lt;/TextBlock&gt;
///       &lt;TextBlock
///         FontStyle="Italic"&gt;Italic Text&lt;/TextBlock&gt;
///       &lt;TextBlock
///         FontStyle="Oblique"&gt;Oblique Text&lt;/TextBlock&gt;
///  </code>
///  <code lang=" XAML">
///   <!-- FontStyles defined in-line. -->
/// <TextBlock
///         FontStyle="Normal">Normal (no style) Text</TextBlock>
///       <TextBlock
///         FontStyle="Italic">Italic Text</TextBlock>
///       <TextBlock
///         FontStyle="Oblique">Oblique Text</TextBlock>
///  </code>
/// <para>This markup produces output like the following:</para>
/// <para><img src="FontStyle2.png" /></para>
/// </example>
public FontStyle FontStyle{get{return (FontStyle)GetValue(FontStyleProperty);}
set{SetValue(FontStyleProperty,value);}}
/// <summary>
/// Gets or sets the text decorations.
/// </summary>
/// <value>The text decorations.</value>
/// <example>
/// This example shows how to add <see cref="TextDecoration"/> (a collection of <see cref="TextDecoration"/> objects)
/// to <see cref="TextBlock"/> controls.
/// <code lang="XML">
///   &lt;!-- Text Decoration Examples. --&gt;
///   &lt;TextBlock TextDecorations="Underline"&gt;
///     Underlined Text
///   &lt;/TextBlock&gt;
///   &lt;TextBlock TextDecorations="Strikethrough"&gt;
///     Strikethrough Text
///   &lt;/TextBlock&gt;
///   &lt;TextBlock TextDecorations="Underline, Strikethrough"&gt;
///     Underlined, Strikethrough Text
///   &lt;/TextBlock&gt;
///   &lt;TextBlock TextDecorations="OverLine"&gt;
///     OverLined Text
///   &lt;/TextBlock&gt;
///   &lt;TextBlock TextDecorations="OverLine"&gt;
///     OverLiend, Underlined, and Strikethrough Text
///     &lt;TextBlock.TextDecorations&gt;
///       &lt;TextDecoration Location="OverLine"/&gt;
///       &lt;TextDecoration Location="Underline"/&gt;
///       &lt;TextDecoration Location="Strikethrough"/&gt;
///     &lt;/TextBlock.TextDecorations&gt;
///   &lt;/TextBlock&gt;
///  </code>
///  <code lang="XAML">
///   <!-- Text Decoration Examples. -->
/// <TextBlock TextDecorations="Underline">
///     Underlined Text
///   </TextBlock>
///   <TextBlock TextDecorations="Strikethrough">
///     Strikethrough Text
///   </TextBlock>
///   <TextBlock TextDecorations="Underline, Strikethrough">
///     Underlined, Strikethrough Text
///   </TextBlock>
///   <TextBlock TextDecorations="OverLine">
///     OverLined Text
///   </TextBlock>
///   <TextBlock TextDecorations="OverLine">
///     OverLiend, Underlined, and Strikethrough Text
///     <TextBlock.TextDecorations>
///       <TextDecoration Location="OverLine"/>
///       <TextDecoration Location="Underline"/>
///       <TextDecoration Location="Strikethrough"/>
///     </TextBlock.TextDecorations>
///   </TextBlock>
///  </code>
/// <para>This markup produces output like the following:</para>
/// <para><img src="TextDecoration3.png" /></para>
/// </example>
public TextDecorationCollection TextDecorations{get{return (TextDecorationCollection)GetValue(TextDecorationsProperty);}
set{SetValue(TextDecorationsProperty,value);}}
/// <summary>
/// Gets or sets brush for how text is drawn on the canvas
/// </summary>
/// <value>The foreground.</value>
/// <example>
/// This example shows how to set one color to another from a set of different colors.
/// <code lang="XML">
/// &lt;StackPanel Background="White" HorizontalAlignment="Center" VerticalAlignment="Center" Orientation="Vertical" &gt;
///
/// &lt;!-- Brushes can be used in many places in WPF,
///      but this example shows how they can be applied as a
///      colored background or as colored text.  --&gt;
///
/// &lt;StackPanel.Resources&gt;
///   &lt;LinearGradientBrush
///     x:Key="MyGradientBrush"
///     StartPoint="0,0"
///     EndPoint="1,1"&gt;
///     &lt;GradientStop Color="Yellow" Offset="0.0"/&gt;
///     &lt;GradientStop Color="Orange" Offset="0.25"/&gt;
///     &lt;GradientStop Color="Red" Offset="0.75"/&gt;
///     &lt;GradientStop Color="DarkRed" Offset="1.0"/&gt;
///   &lt;/LinearGradientBrush&gt;
/// &lt;/StackPanel.Resources&gt;
///
///   &lt;!-- Create some panels with the gradient brushes. --&gt;
///   &lt;Border BorderBrush="Black" BorderThickness="0.5" HorizontalAlignment="Center" VerticalAlignment="Center" &gt;
///   &lt;!-- Apply the gradient to a 40pt text block. --&gt;
///   &lt;TextBlock
///   FontSize="40"
///   FontWeight="Bold"
///   Foreground="{StaticResource MyGradientBrush}"&gt;
///   Hello, World
///   &lt;/TextBlock&gt;
///   &lt;/Border&gt;
///  &lt;/StackPanel&gt;
///  </code>
///  <code lang=" XAML">
///  <!-- Create some panels with the gradient brushes. -->
///  Text Block
///  </code>
/// <para>This markup produces output like the following:</para>
/// <para><img src="Background5.png" /></para>
/// </example>
public Brush Foreground{get{return (Brush)GetValue(ForegroundProperty);}
set{SetValue(ForegroundProperty,value);}}
/// <summary>
/// Gets or sets a value that indicates the degree to which a font
/// should be normal, compressed, or extended.
/// This is up to the font designer.
/// </summary>
/// <example>
///     This example shows various FontStretch values applied to spans of text
///     in TextBlock controls.
///     <para><code lang="XML">
///         &lt;!-- Show various examples of FontStretch as applied to different fonts
///              to produce "items" menu text. --&gt;
///         &lt;TextBlock Foreground="Black" FontFamily="Georgia" FontSize="11" Width="150"   Margin="10,0,0,0"&gt;
///           &lt;TextBlock.Inlines&gt;
///             &lt;Span FontStretch="Normal" FontWeight="Bold"&gt;New&lt;/Span&gt;
///             &lt;Span&gt; P&lt;/Span&gt;
///             &lt;Span FontStretch="Condensed"&gt;roject&lt;/Span&gt;
///           &lt;/TextBlock.Inlines&gt;
///         &lt;/TextBlock&gt;
///       &lt;TextBlock Foreground="Black" FontFamily="Verdana" FontSize="11" Width="150"   Margin="10,0,0,0"&gt;
///           &lt;TextBlock.Inlines&gt;
///             &lt;Span FontStretch="Normal" FontWeight="Normal"&gt;Close S&lt;/Span&gt;
///             &lt;Span FontStretch="Normal" FontWeight="Bold"&gt;o&lt;/Span&gt;
///             &lt;Span&gt;l&lt;/Span&gt;
///             &lt;Span FontStretch="SemiExpanded"&gt;ution&lt;/Span&gt;
///           &lt;/TextBlock.Inlines&gt;
///         &lt;/TextBlock&gt;
///           &lt;TextBlock Foreground="Black" FontFamily="Segoe UI" FontSize="11" Width="150"   Margin="10,0,0,0"&gt;
///           &lt;TextBlock.Inlines&gt;
///             &lt;Span FontStretch="Normal" FontWeight="Normal"&gt;E&lt;/Span&gt;
///             &lt;Span FontStretch="Expanded"&gt;xit&lt;/Span&gt;
///           &lt;/TextBlock.Inlines&gt;
///         &lt;/TextBlock&gt;
///     </code>
///     <code lang=" XAML">
///   <!-- Show various examples of FontStretch as applied to different fonts
///              to produce "items" menu text. -->
/// <TextBlock Foreground="Black" FontFamily="Georgia" FontSize="11" Width="150"   Margin="10,0,0,0">
///           <TextBlock.Inlines>
///             <Span FontStretch="Normal" FontWeight="Bold">New</Span>
///             <Span> P</Span>
///             <Span FontStretch="Condensed">roject</Span>
///           </TextBlock.Inlines>
///         </TextBlock>
///       <TextBlock Foreground="Black" FontFamily="Verdana" FontSize="11" Width="150"   Margin="10,0,0,0">
///           <TextBlock.Inlines>
///             <Span FontStretch="Normal" FontWeight="Normal">Close S</Span>
///             <Span FontStretch="Normal" FontWeight="Bold">o</Span>
///             <Span>l</Span>
///             <Span FontStretch="SemiExpanded">ution</Span>
///           </TextBlock.Inlines>
///         </TextBlock>
///           <TextBlock Foreground="Black" FontFamily="Segoe UI" FontSize="11" Width="150"   Margin="10,0,0,0">
///           <TextBlock.Inlines>
///             <Span FontStretch="Normal" FontWeight="Normal">E</Span>
///             <Span FontStretch="Expanded">xit</Span>
///           </TextBlock.Inlines>
///         </TextBlock>
///     </code>
///     <para>This markup produces output like the following:</para>
///     <para><img src="FontStretch.png" /></para>
///     </para>
/// </example>
public FontStretch FontStretch{get{return (FontStretch)GetValue(FontStretchProperty);}
set{SetValue(FontStretchProperty,value);}}
/// <value>The font typeface.</value>
public Typeface FontTypeface{get{base.ReadPreamble();return _fontTypeface;}}
/// <value>The lower case n run.</value>
public GlyphRun n_Run{get{base.ReadPreamble();return _n_Run;}}
/// <summary>
/// Safes the compute ink bounding box.
/// </summary>
/// <returns>Rect.</returns>
/// <param name="glyphRun">Glyph run.</param>
/// <value>The safe compute ink bounding box.</value>
public static Rect SafeComputeInkBoundingBox(GlyphRun glyphRun){Rect boundingBox=glyphRun.ComputeInkBoundingBox();
// Ink is empty for glyphs that draw nothing, such as a space. In that case a box is built from the
// origin to the first advance width and the baseline origin's Y. Example: an advance of 4.2 and a
// baseline Y of 12 give a 4.2 by 12 rect. glyphRun must not be null.
if(!boundingBox.IsEmpty){return boundingBox;}
//fpr a run with no text such as a space, we need to look for the advance width instead
double width=1.0;
// A run without advance widths still gets a one-unit-wide box.
if(glyphRun.AdvanceWidths.Count>0){width=glyphRun.AdvanceWidths[0];}
return new Rect(new Point(0,0),new Point(width,glyphRun.BaselineOrigin.Y));}
/// <value>The lower case j run.</value>
public GlyphRun j_Run{get{base.ReadPreamble();return _j_Run;}}
/// <value>The glyph typeface.</value>
public GlyphTypeface GlyphTypeface{get{base.ReadPreamble();return _glyphTypeface;}}
/// <value>The baseline adjustment.</value>
public double BaselineAdjustment{get{base.ReadPreamble();return _baselineAdjustment;}}
#endregion
/// <summary>
/// Delegate triggered when one of the DependencyPropertyis in this class are changed.
/// </summary>
public event Delegate1<DependencyPropertyChangedEventArgs> FormatChanged;
//handles changes to all the DependencyProperty declared in this class
private static void HandleExtendedFontPropertyChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
{if(!(d is ExtendedFont ef)){return;}
// A frozen brush cannot be edited in place. The colour can then change only by assigning this
// property, which recalculates and raises FormatChanged. Brushes that cannot freeze are stored as
// they are.
if(e.Property==ForegroundProperty)
{var brush=e.NewValue as Brush;if(DebugTools.AssertNotNull(brush).Passed&&brush.CanFreeze)
{brush.Freeze();}}
// Every property, including Foreground and TextDecorations, bumps the revision and rebuilds the
// typeface and reference runs.
ef.RevisionNumber++;
// FormatChanged is raised only after CalculateTypeface, so handlers already read the new typeface,
// glyph runs and baseline adjustment.
ef.CalculateTypeface();if(ef.FormatChanged!=null){ef.FormatChanged(e);}}
/// <summary>
/// No derived state is built here. FontTypeface, GlyphTypeface and the glyph runs stay null, and
/// BaselineAdjustment stays zero, until a property changes. CreateInstanceCore relies on this
/// constructor.
/// </summary>
public ExtendedFont(){}
/// <summary>
/// Initializes a new instance of the <see cref="ExtendedFont"/> class.
/// </summary>
/// <param name="fontFamily">Font family.</param>
/// <param name="fontSize">Font size.</param>
/// <param name="fontStyle">Font style.</param>
/// <param name="fontWeight">Font weight.</param>
/// <param name="fontStretch">Font stretch.</param>
/// <param name="textDecorations">Text decorations.</param>
/// <param name="foreground">Foreground.</param>
public ExtendedFont(FontFamily fontFamily,double fontSize,
FontStyle fontStyle,FontWeight fontWeight,
FontStretch fontStretch,TextDecorationCollection
textDecorations,Brush foreground)
{FontFamily=fontFamily;
// FontFamily was set and coerced above while style, weight and stretch still held their defaults,
// so the coercion check saw those defaults. Each assignment that changes a value recalculates the
// typeface on its own.
FontSize=fontSize;
FontStyle=fontStyle;
FontWeight=fontWeight;
FontStretch=fontStretch;
TextDecorations=textDecorations;
//EE wants to have SolidColorBrush of Colors.Black to be
//evaluated as Brushes.Black, which is frozen
//so that it will reuse cached GlyphRun more often
if(foreground is SolidColorBrush scb&&scb.Color==Colors.Black)
{Foreground=Brushes.Black;}
else{Foreground=foreground;}
// This runs even when every assignment above matched an existing value and raised no change. That
// way the derived members are set once the constructor returns.
CalculateTypeface();
}
/// <summary>
/// Family, style, weight and stretch come from the typeface. There are no decorations, and the
/// foreground is Brushes.Black.
/// </summary>
public ExtendedFont(Typeface typeface,double fontSize):
this(typeface.FontFamily,fontSize,typeface.Style,typeface.Weight,typeface.Stretch,new
     TextDecorationCollection(),Brushes.Black){}
/// <summary>
/// The cache is static, shared by all instances and never trimmed, so every distinct text, font and
/// size stays for the life of the process. The key is the three parts concatenated, e.g. "M"
/// followed by the font URI and "12". Foreground is not in the key because a GlyphRun carries no
/// brush. With caching disabled, every call builds a new run.
/// </summary>
public static GlyphRun GenerateGlyphRun(string text,Uri fontUri,double fontSize)
{if(!ControlSettings.Instance.EnableFontCaching)
{return CreateGlyphRun(text,fontUri,fontSize);}
//Key is the glyph text, then font, then size
var key=$"{text}{fontUri}{fontSize}";
if(!GlyphRunCache.TryGetValue(key,out GlyphRun result))
{result=CreateGlyphRun(text,fontUri,fontSize);
// A null run is returned but not stored, so that text is rebuilt on every later call.
if(result!=null)
{
GlyphRunCache.Add(key,result);}}
return result;}
private static GlyphRun CreateGlyphRun(string text,Uri fontUri,double fontSize){
// Glyphs shapes the Unicode string with the font file at fontUri at the given em size, so fontUri
// must identify a loadable font.
var g=new Glyphs{FontRenderingEmSize=fontSize,FontUri=fontUri,UnicodeString=text};
return g.ToGlyphRun();}
/// <summary>
/// This reads GlyphTypeface, so it may be called only after CalculateTypeface has assigned
/// _glyphTypeface.
/// </summary>
private GlyphRun GenerateGlyphRun(string text){
return GenerateGlyphRun(text,GlyphTypeface.FontUri,FontSize);}
/// <summary>
/// Calculates the Typeface based on the change of various properties
/// call by the the DependencyPropertyChanged in this class
/// </summary>
private void CalculateTypeface()
{
//WritePreamble is part of the Freezable semantics which
//notify the system that changes are about to take place
base.WritePreamble();
// Built from the coerced FontFamily plus the current style, weight and stretch.
_fontTypeface = new Typeface(FontFamily,
FontStyle, FontWeight, FontStretch);
// When the typeface yields no GlyphTypeface, the font packed in this assembly is loaded instead,
// so the runs below always have a font URI to use.
if(!FontTypeface.TryGetGlyphTypeface(out _glyphTypeface))
{_glyphTypeface=new GlyphTypeface(
new Uri("pack://application:,,,/Valbeza.Controls.Core;component/Fonts/mathcadunimathprime.otf"));}
// This must follow the GlyphTypeface assignment, since GenerateGlyphRun takes its font URI from
// it.
_M_Run = GenerateGlyphRun("M");
_n_Run = GenerateGlyphRun("n");
_j_Run = GenerateGlyphRun("j");
var run = GenerateGlyphRun('-'.ToString());
// The Bottom (Y plus Height) of the hyphen's ink box becomes the baseline adjustment. Ink spanning
// y=-5.2 to y=-4.0 gives -4.0. If the hyphen draws nothing, the fallback box makes this the run's
// baseline origin Y.
_baselineAdjustment = SafeComputeInkBoundingBox(run).Bottom;
// WritePostscript raises the Freezable change notification once for the whole recalculation.
base.WritePostscript();}
/// <summary>
/// The copy is built through the public constructor. As a result it is unfrozen, a black
/// SolidColorBrush becomes Brushes.Black, and the TextDecorations collection is shared rather than
/// copied. An unfrozen Foreground is cloned so the copy does not share it.
/// </summary>
public ExtendedFont Clone()
{Brush b=Foreground;
if(DebugTools.DevAssert(b.IsFrozen).Failed)
{b=b.Clone();}
return new ExtendedFont(FontFamily,FontSize,FontStyle,
FontWeight, FontStretch,TextDecorations,
b);}
object ICloneable.Clone(){return Clone();}
/// <summary>
/// Only values that differ are assigned, because every assignment on the target recalculates its
/// typeface, bumps its revision and raises FormatChanged. A null target is ignored. FontFamily is
/// copied first, so its coercion uses the target's old style, weight and stretch.
/// </summary>
public void CopyTo(ExtendedFont target)
{if(target==null){return;}
if(!target.FontFamily.Equals(FontFamily))
{target.FontFamily=FontFamily;}
if(!target.FontSize.Equals(FontSize)){target.FontSize=FontSize;}
if(!target.FontWeight.Equals(FontWeight))
{target.FontWeight=FontWeight;}
if(!target.FontStyle.Equals(FontStyle))
{target.FontStyle=FontStyle;}
if(!target.FontStretch.Equals(FontStretch))
{target.FontStretch=FontStretch;}
if(!target.TextDecorations.Equals(TextDecorations))
{target.TextDecorations=TextDecorations;}
if(!target.Foreground.Equals(Foreground))
{target.Foreground=Foreground;}}
/// <summary>
///Implementation of Freezable.CreateInstanceCore.
///</summary>
///<return>Returns a new ExtendedFont instance.</return>
protected override Freezable CreateInstanceCore(){
// Freezable cloning creates the instance here and then copies the property values into it.
return new ExtendedFont();}}}
