namespace Valbeza.Calculation.Core
{
    /// <summary>
    /// 계산수행하는 컨트롤을 공통으로 관리하는 인터페이스
    /// </summary>
    public interface ICalcWithState
    {
        /// <summary>
        /// isOptionOn defaults to false, so callers passing only a state get the option-off
        /// behaviour.
        /// </summary>
        void SetState(CalculatableState state, bool isOptionOn = false);
        bool IsScriptableControl { get; }
    }
}
