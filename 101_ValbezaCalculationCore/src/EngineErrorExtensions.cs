/*
 * Recognizes the placeholder error: false for null, otherwise true only when ErrorCode equals the
 * fixed placeholder code.
 */
namespace Valbeza.Calculation.Core
{
	public static class EngineErrorExtensions
    {
        private const string _pholderErrorCode = "bad%_placeholder";
        public static bool IsPlaceholderError(this EngineError error)
        {
            return error != null && error.ErrorCode == _pholderErrorCode;
        }
    }
}
