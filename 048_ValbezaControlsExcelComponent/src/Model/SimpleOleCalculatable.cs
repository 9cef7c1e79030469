/*
 * Plain OLE calculatable that records at construction whether it is a fragment. While it is
 * connected to the engine, a debug check confirms that each assigned RL starts with "(fragment"
 * exactly when it is a fragment.
 */
using Valbeza.Calculation.Core.Support;

namespace Valbeza.Controls.ExcelComponent.Model
{
    public class SimpleOleCalculatable : SimpleCalculatable, IOleBaseComponentCalculatableChild
    {
        private readonly bool _isFragment;

        public SimpleOleCalculatable(bool isFragment)
        {
            _isFragment = isFragment;
        }

        public Pair<bool, bool> IsFragment
        {
            // Second is always true.
            get { return new Pair<bool, bool> { First = _isFragment, Second = true }; }
        }

        public bool IsConnectedToTheEngine { get; set; }

        public override string Rl
        {
            get { return base.Rl; }
            set
            {
                base.Rl = value;
                DebugTools.DevAssert(!IsConnectedToTheEngine || Rl.StartsWith("(fragment") == IsFragment.First);
            }
        }
    }
}
