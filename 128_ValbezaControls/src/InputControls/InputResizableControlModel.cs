/*
 * Exposes a resizable input control's height and width by reading and writing them straight
 * through to its data object, which the constructor stores along with the engine factory.
 */
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Implements basic functionality of resizeable input control
    /// </summary>
    public abstract class InputResizableControlModel : InputControlModel, IInputResizableControlModel
    {
        /// <summary>
        /// The cast runs on each access, so data lacking the resizable data interface throws an
        /// invalid cast here, not in the constructor.
        /// </summary>
        private IInputResizableControlData Data => (IInputResizableControlData)_data;

        ///<inheritdoc/>
        public override void Dispose()
        {
        }

        ///<inheritdoc/>
        public InputResizableControlModel(IInputControlEngineFactory factory, IInputControlDataCalculatedValue data)
        {
            _data = data;
            _engineFactory = factory;
        }

        ///<inheritdoc/>
        public double Height
        {
            get { return Data.Height; }
            set { Data.Height = value; }
        }

        ///<inheritdoc/>
        public double Width
        {
            get { return Data.Width; }
            set { Data.Width = value; }
        }
    }
}
