/*
 * Stores a set of boolean options as bits of one integer and gives fixed bit positions readable
 * names. Options reads and writes single bits after a range check, and AxisOptions and PlotOptions
 * add named predicates over those positions. AxisOptions also carries the lower and upper axis
 * limits, which QuickTrace reads when it picks its sampling domain.
 */
using Lorrevex;
using Mpl.Run;
using System;

namespace Efi
{
    class Options
    {
        #region Constructors
        public Options (int bits)
        {
            this.bits = bits;
        }
        #endregion

        #region Properties
        private int bits = 0x0;
        #endregion

        #region Access
        private void CheckIndex (int index)
        {
            // Negative indices and indices above 32 throw IndexOutOfRangeException before any
            // shift is done.
            if (index < 0 || index > 32)
            {
                throw new IndexOutOfRangeException ();
            }
        }
        public bool GetBit (int index)
        {
            CheckIndex (index);
            return (bits & (1 << index)) != 0;
        }
        public void SetBit (int index, bool b)
        {
            CheckIndex (index);
            if (b)
            {
                bits |= 1 << index;
            }
            else
            {
                // Clearing ANDs with the complement of the single-bit mask, so all other bits are
                // left as they were.
                bits &= ~(1 << index);
            }
        }
        #endregion
    }
    /****************************************
     * Name: AxisOptions 
     * Desc: Supports special adjust for boolean
     *       options and contains a temp limit 
     *       used by "ul n1, n2 ll n1, n2" options
     ***************************************/
    class AxisOptions : Options
    {
        /// <summary>
        /// QuickTrace treats Util.MARKER in ll or ul as no user limit; both fields start at 0.
        /// </summary>
        public double ll = 0;
        public double ul = 0;

        public AxisOptions (int bits)
            : base (bits)
        { }

        /// <summary>
        /// Bit 0 marks the upper limit as automatic and bit 1 the lower; QuickTrace's domain
        /// trimming moves only the bounds flagged here.
        /// </summary>
        public bool isULAuto ()
        {
            return GetBit (0);
        }
        public bool isLLAuto ()
        {
            return GetBit (1);
        }
        public bool isM1Auto ()
        {
            return GetBit (2);
        }
        public bool isM2Auto ()
        {
            return GetBit (3);
        }
        public bool isAutoscale ()
        {
            return GetBit (4);
        }
        public bool isLog ()
        {
            return GetBit (5);
        }
        public bool isCategory ()
        {
            return GetBit (6);
        }
    }

    class PlotOptions : Options
    {
        #region Constructors
        public PlotOptions (int bits)
            : base (bits)
        { }
        #endregion

        #region options
        /// <summary>
        /// Bits 0 to 2 here are independent of the AxisOptions bits at the same positions, since
        /// each object holds its own integer.
        /// </summary>
        public bool isPolar ()
        {
            return GetBit (0);
        }
        public bool equalScales ()
        {
            return GetBit (1);
        }
        public bool hasY2 ()
        {
            return GetBit (2);
        }
        #endregion
    }
}
