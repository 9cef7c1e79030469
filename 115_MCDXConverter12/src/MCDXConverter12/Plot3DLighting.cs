/*
 * Collects the lights of a 3D plot and the settings shared by all of them: whether lighting is on
 * and the ambient color. CreatePlot3DLight builds a Plot3DLight through
 * McdxConverterHelper.MCDXConverterComHelper.Invoke, adds it to LightModels and returns it,
 * letting any exception escape. The two Set methods drop exceptions, like the Set methods of the
 * other plot classes.
 */
using Valbeza;
using Valbeza.PersistentDataObjects;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("BEF6C147-ADA6-4D9E-B5F1-44D8263224AC"), ComVisible(false)]
    public class Plot3DLighting : IPlot3DLighting, IMathcad14Plot3DLighting
    {
        public IList<IMathcad14Plot3DLight> LightModels { get; private set; }

        public Plot3DLighting()
        {
            // The 8 is only the starting capacity, and the list grows if more lights are created.
            this.LightModels = new List<IMathcad14Plot3DLight>(8);
        }

        public IPlot3DLight CreatePlot3DLight(short lightIndex)
        {
            try
            {
                return McdxConverterHelper.MCDXConverterComHelper.Invoke<IPlot3DLight, short>(TryCreatePlot3DLight, lightIndex);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Each call appends a new light without checking whether its index is already used, so
        /// calling twice with 0 gives two entries, both with LightIndex 1. The list keeps creation
        /// order, not index order.
        /// </summary>
        private IPlot3DLight TryCreatePlot3DLight(short lightIndex)
        {
            try
            {
                IMathcad14Plot3DLight plot3DLight = new Plot3DLight(lightIndex);
                this.LightModels.Add(plot3DLight);
                return plot3DLight as IPlot3DLight;
            }
            catch
            {
                throw;
            }

        }

        public bool EnableLighting { get; private set; }

        /// <summary>
        /// EnableLighting is false until a call succeeds, and it is stored apart from each light's
        /// own EnableLight.
        /// </summary>
        public void SetEnableLighting([MarshalAs(UnmanagedType.VariantBool)] bool enableLighting)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetEnableLighting, enableLighting);
            }
            catch
            {
            }
        }

        private void TrySetEnableLighting(bool enableLighting)
        {
            try
            {
                EnableLighting = enableLighting;
            }
            catch
            {
            }
        }

        public Mathcad14RgbaColor AmbientLightColor { get; private set; }

        /// <summary>
        /// The four channels are stored as one new Mathcad14RgbaColor that replaces the previous
        /// ambient color.
        /// </summary>
        public void SetAmbientLightColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(new Delegate4<byte, byte, byte, byte>(TrySetAmbientLightColor), new object[] { red, green, blue, alpha });
            }
            catch
            {
            }
        }

        private void TrySetAmbientLightColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                AmbientLightColor = new Mathcad14RgbaColor(red, green, blue, alpha);
            }
            catch
            {
            }
        }
    }
}
