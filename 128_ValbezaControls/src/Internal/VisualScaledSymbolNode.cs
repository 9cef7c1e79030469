/*
 * Draws a glyph's geometry through a ScaleTransform so the symbol can be stretched to a target
 * height. Measuring refreshes the glyph, scales it to the available height and reports the bounds
 * of the transformed geometry. OnRender draws that same transformed geometry in the font's
 * foreground brush. Clones share the transform instance with the node they were copied from.
 */
using System;
using System.Windows;
using System.Windows.Media;

using Valbeza.Controls.Core;

namespace Valbeza.Controls.Internal;

///<summary>
///This class is only used to display symbols to form nesting fences. 
///It avoides filling the font manager cache with a lot symbols of varying height, 
///these symbols are scaled and therefore visually impair aesthetics.
///</summary> 
internal class VisualScaledSymbolNode : VisualSymbolNode, System.ICloneable
{
   /// <summary>
   /// The same instance is handed to clones, so rescaling one node also rescales its clones.
   /// </summary>
   ScaleTransform _scaleFactor = new ();

   public VisualScaledSymbolNode(char symbol) : base(symbol)
   {
   }

   public VisualScaledSymbolNode(String symbol) : base(symbol)
   {
   }

   public override double EffectiveBaselineY
   {
      get { return DesiredSize.Height; }
   }
   public override Geometry Geometry
   {
      get
      {
         Geometry result = base.Geometry;
         // Attaches the scale to the geometry from the base class, so the bounds used for
         // measuring and the drawing both include it.
         result.Transform = _scaleFactor;
         return result;
      }
   }

   public void ScaleToHeight(double height)
   {
      var actualSize = new Size(_inkBounds.Width, _inkBounds.Height);
      // Glyphs already taller than the target are left unscaled; the transform never shrinks them.
      if (actualSize.Height > height)
      {
         _scaleFactor.ScaleX = 1;
         _scaleFactor.ScaleY = 1;
         return;
      }
      // ScaleY is the ratio of the target height to the ink height. For example, ink 10 and target
      // 50 gives ScaleY 5, which is above 4, so ScaleX becomes 5/3 ≈ 1.67. A target of 30 gives
      // ScaleY 3 and ScaleX 1.
      _scaleFactor.ScaleY = height / actualSize.Height;
      if (_scaleFactor.ScaleY > 4)
      {
         _scaleFactor.ScaleX = _scaleFactor.ScaleY / 3.0;
      }
      else
      {
         _scaleFactor.ScaleX = 1;
      }
   }

   protected override void OnRender(DrawingContext dc)
   {
      dc.DrawGeometry(Font.Foreground, null, Geometry);
   }

   protected override Size MeasureStaticLayout(Size availableSize)
   {
      UpdateText(Font);
      // The available height is used as the target height for the scale.
      ScaleToHeight(availableSize.Height);

      return new Size(Geometry.Bounds.Width, Geometry.Bounds.Height);
   }

   #region ICloneable Members

   object System.ICloneable.Clone()
   {
      return Clone();
   }

   public VisualScaledSymbolNode Clone()
   {
      VisualScaledSymbolNode visualSymbol = new VisualScaledSymbolNode(_symbol);
      visualSymbol.MathFormat.SetPropertiesFrom(MathFormat, true);
      // The transform is shared by reference, not copied.
      visualSymbol._scaleFactor = _scaleFactor;

      return visualSymbol;
   }
   #endregion
}
