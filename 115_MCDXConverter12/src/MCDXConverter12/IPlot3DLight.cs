/*
 * Configures one 3D light: an enable flag, RGBA diffuse and specular colours, a direction and an
 * infinite-source value.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B6BDF897-88C1-4916-974B-D244F80358D4")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DLight
    {
        void SetEnableLight([MarshalAs(UnmanagedType.VariantBool)] bool enableLight);
        void SetDiffuseColor(Byte red, Byte green, Byte blue, Byte alpha);
        void SetSpecularColor(Byte red, Byte green, Byte blue, Byte alpha);
        /// <summary>
        /// The direction is set one float component at a time, so a client makes three calls to
        /// give a full vector.
        /// </summary>
        void SetDirectionX(Single value);
        void SetDirectionY(Single value);
        void SetDirectionZ(Single value);
        void SetInfiniteSource(Single value);
    }

}
