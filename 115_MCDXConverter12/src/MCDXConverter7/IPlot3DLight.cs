using System;
using System.Runtime.InteropServices;

namespace MCDXConverter7
{
    /// <summary>
    /// Represents plot3d light in 3d region.
    /// </summary>
    [Guid("AC07A55C-E76D-41D1-A707-C21C9F526EC1")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DLight
    {
        /// <summary>
        /// Sets the flag to enable light.
        /// </summary>
        /// <param name="enableLight">The enable light.</param>
        void SetEnableLight([MarshalAs(UnmanagedType.VariantBool)]
                             bool enableLight);

        /// <summary>
        /// Sets the color of the diffuse.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        /// <param name="alpha">The alpha.</param>
        void SetDiffuseColor(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// Sets the color of the specular.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        /// <param name="alpha">The alpha.</param>
        void SetSpecularColor(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// Sets the direction x.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetDirectionX(float value);

        /// <summary>
        /// Sets the direction y.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetDirectionY(float value);

        /// <summary>
        /// Sets the direction z.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetDirectionZ(float value);

        /// <summary>
        /// Sets the infinite source.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetInfiniteSource(float value);
    }

    /// <summary>
    /// Represents plot3d lighting for 3d region.
    /// </summary>
    [Guid("A7387C87-2F96-4DBF-81FD-CBCFA09DB347")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DLighting
    {
        /// <summary>
        /// Creates the plot3D light.
        /// </summary>
        /// <param name="lightIndex">Index of the light.</param>
        /// <returns>The instance of IPlot3DLight.</returns>
        IPlot3DLight CreatePlot3DLight(short lightIndex);

        /// <summary>
        /// Sets the flag to enable lighting.
        /// </summary>
        /// <param name="enableLighting">The enable lighting.</param>
        void SetEnableLighting([MarshalAs(UnmanagedType.VariantBool)]
                                bool enableLighting);

        /// <summary>
        /// Sets the color of the ambient light.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        /// <param name="alpha">The alpha.</param>
        void SetAmbientLightColor(byte red, byte green, byte blue, byte alpha);
    }
}
