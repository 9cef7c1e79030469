/*
 * Describes one light of a 3D plot: its index, whether it is on, diffuse and specular colors, a
 * direction given as three separate floats, and whether the source is infinite. The constructor
 * fixes the index. Every other value is written by a Set method that hands a private TrySet method
 * to McdxConverterHelper.MCDXConverterComHelper.Invoke and ignores any exception. Plot3DLighting
 * creates these lights and keeps them in its list.
 */
using Valbeza;
using Valbeza.PersistentDataObjects;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B4F858D0-1391-48EC-B2AE-58B074628883"), ComVisible(false)]
    public class Plot3DLight : IPlot3DLight, IMathcad14Plot3DLight
    {
        public Plot3DLight(short lightIndex)
        {
            // The stored index is one more than the argument, so 0 becomes 1 and 7 becomes 8. In
            // an unchecked context, short.MaxValue would wrap to short.MinValue when cast back.
            LightIndex = (short)(lightIndex + 1);
        }

        public short LightIndex { get; private set; }

        public bool EnableLight { get; private set; }

        public void SetEnableLight([MarshalAs(UnmanagedType.VariantBool)] bool enableLight)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<bool>(TrySetEnableLight, enableLight);
            }
            catch
            {
            }
        }

        private void TrySetEnableLight(bool enableLight)
        {
            try
            {
                EnableLight = enableLight;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Diffuse and specular colors are separate properties, and each is replaced whole by its
        /// own Set method.
        /// </summary>
        public Mathcad14RgbaColor DiffuseColor { get; private set; }

        public void SetDiffuseColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(new Delegate4<byte, byte, byte, byte>(TrySetDiffuseColor), new object[] { red, green, blue, alpha });
            }
            catch
            {
            }
        }

        private void TrySetDiffuseColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                DiffuseColor = new Mathcad14RgbaColor(red, green, blue, alpha);
            }
            catch
            {
            }
        }

        public Mathcad14RgbaColor SpecularColor { get; private set; }

        public void SetSpecularColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke(new Delegate4<byte, byte, byte, byte>(TrySetSpecularColor), new object[] { red, green, blue, alpha });
            }
            catch
            {
            }
        }

        private void TrySetSpecularColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                SpecularColor = new Mathcad14RgbaColor(red, green, blue, alpha);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The components are set one at a time and never checked together or normalized. Any
        /// component not yet set stays zero.
        /// </summary>
        public float DirectionX { get; private set; }

        public void SetDirectionX(float value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<float>(TrySetDirectionX, value);
            }
            catch
            {
            }
        }

        private void TrySetDirectionX(float value)
        {
            try
            {
                DirectionX = value;
            }
            catch
            {
            }
        }

        public float DirectionY { get; private set; }

        public void SetDirectionY(float value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<float>(TrySetDirectionY, value);
            }
            catch
            {
            }
        }

        private void TrySetDirectionY(float value)
        {
            try
            {
                DirectionY = value;
            }
            catch
            {
            }
        }

        public float DirectionZ { get; private set; }

        public void SetDirectionZ(float value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<float>(TrySetDirectionZ, value);
            }
            catch
            {
            }
        }

        private void TrySetDirectionZ(float value)
        {
            try
            {
                DirectionZ = value;
            }
            catch
            {
            }
        }

        public bool InfiniteSource { get; private set; }

        /// <summary>
        /// This takes a float rather than a bool, and TrySetInfiniteSource turns it into the flag.
        /// </summary>
        public void SetInfiniteSource(float value)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<float>(TrySetInfiniteSource, value);
            }
            catch
            {
            }
        }

        private void TrySetInfiniteSource(float value)
        {
            try
            {
                // Only exactly 1 gives false, and any other value gives true. For example, 0 and
                // 0.5 both give true, and so does NaN, because NaN equals nothing.
                if (value == 1)
                {
                    InfiniteSource = false;
                }
                else
                {
                    InfiniteSource = true;
                }
            }
            catch
            {
            }
        }
    }
}
