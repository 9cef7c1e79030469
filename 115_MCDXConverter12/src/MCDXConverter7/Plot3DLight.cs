/*
 * Holds the lighting model of a 3D plot. Plot3DLighting carries the global enable flag and ambient
 * color and builds Plot3DLight objects, appending each to LightModels in creation order. Each
 * Plot3DLight stores its own enable flag, diffuse and specular colors, direction components and
 * source flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter7
{
    [Guid("A07986EE-CFDA-46C0-B9CB-FB0A3272968F")]
    [ComVisible(false)]
    public class Plot3DLight : IPlot3DLight, IMathcad14Plot3DLight
    {
        public Plot3DLight(Int16 lightIndex)
        {
            // The stored index is the argument plus one, so 0 becomes 1 and 7 becomes 8. The sum
            // is computed as an int and narrowed to short, which in the default unchecked context
            // wraps 32767 to -32768.
            LightIndex = (short)(lightIndex + 1);
        }

        public Int16 LightIndex { get; private set; }
        
        public bool EnableLight { get; private set; }

        public void SetEnableLight([MarshalAs(UnmanagedType.VariantBool)] bool enableLight)
        {
            EnableLight = enableLight;
        }

        public Mathcad14RgbaColor DiffuseColor { get; private set; }

        public void SetDiffuseColor(byte red, byte green, byte blue, byte alpha)
        {
            DiffuseColor = new Mathcad14RgbaColor(red, green, blue, alpha);
        }

        public Mathcad14RgbaColor SpecularColor { get; private set; }

        public void SetSpecularColor(byte red, byte green, byte blue, byte alpha)
        {
            SpecularColor = new Mathcad14RgbaColor(red, green, blue, alpha);
        }

        public float DirectionX { get; private set; }

        public void SetDirectionX(float value)
        {
            DirectionX = value;
        }
        
        public float DirectionY { get; private set; }
        
        public void SetDirectionY(float value)
        {
            DirectionY = value;
        }

        public float DirectionZ { get; private set; }

        public void SetDirectionZ(float value)
        {
            DirectionZ = value;
        }

        public bool InfiniteSource { get; private set; }

        public void SetInfiniteSource(float value)
        {
            // Only a value exactly equal to 1.0 gives false. Values such as 0.0, 0.5 or 2.0 all
            // give true, and so does NaN.
            InfiniteSource = (value != 1.0);
        }
    }

    [Guid("AF348B70-8764-4FAA-AB8E-9CE09831243E")]
    [ComVisible(false)]
    public class Plot3DLighting : IPlot3DLighting, IMathcad14Plot3DLighting
    {
        public IList<IMathcad14Plot3DLight> LightModels { get; private set; }

        public Plot3DLighting()
        {
            // Capacity 8 is an initial size, not a limit. CreatePlot3DLight keeps adding beyond
            // it, and a repeated index adds a separate entry.
            LightModels = new List<IMathcad14Plot3DLight>(8);
        }
        
        public IPlot3DLight CreatePlot3DLight(Int16 lightIndex)
        {
            IMathcad14Plot3DLight mathcad14Plot3DLight = new Plot3DLight(lightIndex);
            LightModels.Add(mathcad14Plot3DLight);
            return mathcad14Plot3DLight as IPlot3DLight;
        }

        public bool EnableLighting { get; private set; }

        public void SetEnableLighting([MarshalAs(UnmanagedType.VariantBool)] bool enableLighting)
        {
            EnableLighting = enableLighting;
        }

        public Mathcad14RgbaColor AmbientLightColor { get; private set; }

        public void SetAmbientLightColor(byte red, byte green, byte blue, byte alpha)
        {
            AmbientLightColor = new Mathcad14RgbaColor(red, green, blue, alpha);
        }
    }
}
