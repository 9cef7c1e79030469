/*
 * Exposes a plot region to automation scripts by wrapping one PlotControlBase and turning each
 * request into either a direct read of the control or a routed command executed with the control
 * as target. Trace, tickmark, axis-expression and commit requests go through static commands, so
 * they follow the same path as user input. Enablement and origin positioning are written to the
 * control directly. Axis-expression navigation works on the equation that is active inside the
 * plot at the moment of the call, reached through ActivePlotEquation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using JetBrains.Annotations;
using Valbeza.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Plots.Presenter;
using Valbeza.Controls.Plots.View;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    public class PlotControlBaseApi : RegionApi
    {
        /// <summary>
        /// Typed reference to the wrapped control, read or targeted by every member below.
        /// </summary>
        private readonly PlotControlBase _control;

        public PlotControlBaseApi(PlotControlBase control) : base(control, null)
        {
            _control = control;
        }

        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        public override Type RegionType => typeof(PlotControl);

        /// <summary>
        /// A new wrapper is built on each access, so it always targets the equation active at that
        /// moment; when none is active it is built around null.
        /// </summary>
        private EquationCommandsApi EqnCommands => new EquationCommandsApi(this.ActiveEquation);

        #region PlotType

        [SerializableMember]
        public PlotType PlotType
        {
            get { return _control.PlotType; }
        }

        #endregion

        #region Trace Properties

        public void SetTraceLine(LineStyle style)
        {
            // The style is passed as the command parameter with the plot control as the command
            // target; the weight and symbol setters below follow the same pattern.
            PlotControlBase.ChangeTraceLineCommand.Execute(style, _control);
        }

        public void SetTraceSymbol(TraceSymbol symbol)
        {
            PlotControlBase.ChangeTraceSymbolCommand.Execute(symbol, _control);
        }

        public void SetTraceWeight(double weight)
        {
            PlotControlBase.ChangeTraceWeightCommand.Execute(weight, _control);
        }

        public void SetTraceColor(string color)
        {
            // The color arrives as a name and is converted to a solid brush before the command
            // runs.
            var brush = new SolidColorBrush(WpfUtils.WpfColorFromName(color));
            PlotControlBase.ChangeTraceColorCommand.Execute(brush, _control);
        }

        #endregion

        #region Background, Size and Enabling

        public void SetBackground(BackgroundTypeE bgType)
        {
            // Unlike the trace setters, this goes through the RegionCommands assertion helper
            // rather than calling Execute directly.
            RegionCommands.ExecuteCommandWithAssertion(RegionCommands.ChangePlotBackgroundCommand, bgType, _control, true);
        }

        public BackgroundTypeE Background
        {
            get { return _control.PlotBackgroundType; }
        }

        [SerializableMember]
        public Size PlotGraphSize => _control.PlotGraphSize;

        /// <summary>
        /// Enabled is the inverse of HideFromCalculationContext, so a region hidden from
        /// calculation reports false.
        /// </summary>
        public bool IsEnabled => !_control.HideFromCalculationContext;

        public void SetIsEnabled(bool enable)
        {
            // Writes the flag directly, with no command involved.
            _control.HideFromCalculationContext = !enable;
        }

        #endregion

        #region Axes Setting
        [UsedImplicitly]
        public bool IsCrossedAtOriginAxes
        {
            get { return _control.HasOriginPositioning; }
        }

        [UsedImplicitly]
        public void SetCrossedAtOriginAxes(bool IsCrossed)
        {
            _control.ChangeOriginPositioning(IsCrossed);
        }
        #endregion

        #region Tickmarks
        [UsedImplicitly]
        public void ToggleShowTickmarks()
        {
            // The current ShowTickmarks value is passed as the parameter, so the command receives
            // the state being toggled from; with ticks shown, true is passed.
            PlotControl.ToggleTicks.Execute(ShowTickmarks, _control);
        }

        [UsedImplicitly]
        public void ToggleShowTickmarkValues()
        {
            PlotControl.ToggleNumbered.Execute(ShowTickmarkValues, _control);
        }

        [UsedImplicitly]
        public bool ShowTickmarks
        {
            get { return _control.ShowTicks; }
        }

        [UsedImplicitly]
        public bool ShowTickmarkValues
        {
            get { return _control.ShowNumbers; }
        }
        #endregion

        #region AxisExpressions
		[SerializableMember]
        public bool ShowAxisExpressions
        {
            get { return _control.ShowAxisExpressions; }
        }

        public EquationControlApi ActiveExpression
        {
            get
            {
                // Returns null rather than a wrapper around a null equation.
                if (ActiveEquation is null)
                    return null;

                return new EquationControlApi(ActiveEquation);
            }
        }

        protected EquationControl ActiveEquation
        {
            get
            {
                // Two-level lookup: with no active plot equation there is no active equation to
                // return.
                if (_control.ActivePlotEquation == null)
                    return null;

                return _control.ActivePlotEquation.ActiveEquation;
            }
        }

        public void MoveToPreviousAxisExpression()
        {
            // Each EqnCommands access builds its own wrapper, so the check and the move use two
            // separate wrappers around the same active equation.
            DebugTools.DevAssert(EqnCommands.CanMoveToPreviousMatrixCell(), "Execution of this command is forbidden in this content !");
            EqnCommands.MoveToPreviousMatrixCell();
        }

        public void MoveToNextAxisExpression()
        {
            DebugTools.DevAssert(EqnCommands.CanMoveToNextMatrixCell(), "Execution of this command is forbidden in this content !");
            EqnCommands.MoveToNextMatrixCell();
        }

        #endregion

        #region NumberFormatting

        /// <summary>
        /// Pairs the control's current number format with the control in a new wrapper on every
        /// read.
        /// </summary>
        public NumberFormatApi ResultNumberFormat => new NumberFormatApi(_control.CurrentNumberFormat, _control);


        [UsedImplicitly]
        public void ToggleShowAxisExpressions()
        {
            // Like the tickmark toggles, passes the current ShowAxisExpressions value as the
            // command parameter.
            RegionCommands.ShowAxisExpressionsCommand.Execute(_control.ShowAxisExpressions, _control);
        }

        public void ClearResultFormat()
        {
            // Calls the static helper with the plot control itself, not with the active equation.
            EquationCommandsApi.ClearResultFormat(_control);
        }

        #endregion

#region Graph Post-Processing

        internal static EquationItemApi[] GetEquationControlApiList(EquationList equationList)
        {
            // Fills the array in index order, one EquationItemApi per entry; an empty list yields
            // an empty array.
            var apis = new EquationItemApi[equationList.EquationCount];
            for (int i = 0; i < equationList.EquationCount; i++)
                apis[i] = new EquationItemApi(equationList.GetItem(i));

            return apis;
        }

#endregion

        public void EvaluateRegion()
        {
            // Commits with a null parameter and the plot control as target.
            EquationCommands.Commit.Execute(null, _control);
        }

        [SerializableMember]
        public MathFormatApi MathFormat
        {
            get
            {
                var isSelected = WhiteboardDependencyProperties.GetIsSelected(_control);
                // The format is exposed only while the region is active or selected; otherwise, or
                // when the control has no MathFormat, callers get null.
                var isProductOrActiveRegion = _control.IsActiveRegion || isSelected;
                if (_control.MathFormat != null && isProductOrActiveRegion)
                {
                    return new MathFormatApi(_control.MathFormat, _control);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
