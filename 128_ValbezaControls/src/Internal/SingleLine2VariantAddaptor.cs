/*
 * Presents one VisualMathNode through the IVisualVariantLineBinaryOperatorValues interface as
 * either the bottom line or the top line of a binary-operator layout, chosen by the firstNode
 * flag. The offsets are fixed at zero. Each line-specific getter returns the node's baseline,
 * height or width for the side the adaptor stands for, and for the other side raises a development
 * assertion and returns 0. The adaptor never reports itself as multiline and keeps no measure call
 * number.
 */
using System.Windows;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    internal class SingleLine2VariantAddaptor: IVisualVariantLineBinaryOperatorValues
    {
        private readonly VisualMathNode _mathNode;
        /// <summary>
        /// True makes the wrapped node the bottom line, because the BottomLine getters answer only
        /// then; false makes it the top line.
        /// </summary>
        private readonly bool _firstNode;

        public SingleLine2VariantAddaptor(VisualMathNode mathNode, bool firstNode)
        {
            _mathNode = mathNode;
            _firstNode = firstNode;
        }

        public virtual double InBottomLineVOffset
        {
            get { return 0;}
            set
            {
                // Zero is accepted silently. Any other value only triggers the development
                // assertion and is dropped, so the getter keeps returning 0.
                if (value != 0)
                    DebugTools.DevAssert(false, null);
            }
        }

        public virtual double InTopLineVOffset
        {
            get { return 0; }
            set { if (value != 0) DebugTools.DevAssert(false, null);}
        }

        public virtual double InHOffset
        {
            get { return 0; }
            set { if (value != 0) DebugTools.DevAssert(false, null); }
        }

        public virtual double BottomLineBaseLine
        {
            get
            {
                // Asking the wrong role for its baseline asserts and falls through to 0, so
                // callers must query only the side this adaptor was built for.
                if (_firstNode)
                    return _mathNode.TextBaselineY;
                DebugTools.DevAssert(false, null);
                return 0;
            }
        }

        public virtual double TopLineBaseLine
        {
            get
            {
                if (! _firstNode)
                    return _mathNode.TextBaselineY;
                DebugTools.DevAssert(false, null);
                return 0;
            }
        }
        
        public virtual double BottomLineHeight
        {
            get {
                if (_firstNode)
                    return _mathNode.DesiredSize.Height;
                DebugTools.DevAssert(false, null);
                return 0; }
        }

        public virtual double TopLineHeight
        {
            get
            {
                if (!_firstNode)
                    return _mathNode.DesiredSize.Height;
                DebugTools.DevAssert(false, null);
                return 0;
            }
        }

        public virtual double BottomLineWidth
        {
            get
            {
                if (_firstNode)
                    return _mathNode.DesiredSize.Width;
                DebugTools.DevAssert(false, null);
                return 0;
            }
        }

        public virtual double TopLineWidth
        {
            get
            {
                if (!_firstNode)
                    return _mathNode.DesiredSize.Width;
                DebugTools.DevAssert(false, null);
                return 0;
            }
        }
        public virtual double TotalHeight
        {
            get
            {
                // This holds in both roles and reads DesiredSize, so it is meaningful only after
                // the node has been measured.
                return _mathNode.DesiredSize.Height;
            }
        }

        public double TotalLinesHeightAboveBottom
        {
            get { return 0; }
        }

        public virtual bool IsMultiline
        {
            get { return false; }
        }

        public bool UseZeroCache { get; set; }

        public int MeasureCallFromRoot { get { return 0; } }

        /// <summary>
        /// The number passed in is ignored and any call asserts, so MeasureCallFromRoot stays 0.
        /// </summary>
        public void SetMeasureCallFromRoot(int callNumber)
        {
            DebugTools.DevAssert(false, null);
        }
    }
}
