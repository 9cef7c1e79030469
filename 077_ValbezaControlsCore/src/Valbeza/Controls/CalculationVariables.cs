/*
 * Holds calculation settings as WPF dependency properties: tolerances, index origin, print column
 * width and precision, working directory and random seed. Each change is reported through
 * CalculationVariableChanged as a fixed variable name plus the new value. Every property registers
 * a changed callback, and WPF calls it only when the effective value actually changes, so
 * assigning the same value again raises nothing. The directory is passed through EscapeDirectory
 * before it is reported, while the other values go out as they are, boxed as object. Handlers can
 * only attach after construction, so the metadata defaults and the value the constructor assigns
 * are never reported.
 */
using System;
using System.Windows;

namespace Valbeza.Controls
{
    public class CalculationVariables : DependencyObject
    {
        /// <summary>
        /// Names under which the settings are reported to CalculationVariableChanged; each changed
        /// callback below pairs its property with exactly one of these.
        /// </summary>
        public const string TolVarName = "mc_TOL";
        public const string CTolVarName = "mc_CTOL";
        public const string IndexOriginVarName = "mc_ORIGIN";
        public const string PRNColWidthVarName = "mc_PRNCOLWIDTH";
        public const string PRNPrecisionVarName = "mc_PRNPRECISION";
        public const string CWDVarName = "mc_CWD";
        public const string RandSeedVarName = "rand_seed";

        public CalculationVariables()
        {
            // Starts from the process directory with a trailing backslash added; no handler can be
            // attached yet, so this assignment raises no event.
            CurrentWorkingDirectory = Environment.CurrentDirectory + @"\";
        }

        /// <summary>
        /// Default 0.001; a change is reported under TolVarName with the new double.
        /// </summary>
        public static readonly DependencyProperty TolProperty =
            DependencyProperty.Register("Tol", typeof(double), typeof(CalculationVariables),
            new PropertyMetadata(0.001, HandleTolChanged));
        public double Tol
        {
            get { return (double)GetValue(TolProperty); }
            set { SetValue(TolProperty, value); }
        }

        /// <summary>
        /// Same default as Tol but reported separately under CTolVarName.
        /// </summary>
        public static readonly DependencyProperty CTolProperty =
            DependencyProperty.Register("CTol", typeof(double), typeof(CalculationVariables),
            new PropertyMetadata(0.001, HandleCTolChanged));
        public double CTol
        {
            get { return (double)GetValue(CTolProperty); }
            set { SetValue(CTolProperty, value); }
        }

        /// <summary>
        /// Default 0; a change is reported as a boxed int under IndexOriginVarName.
        /// </summary>
        public static readonly DependencyProperty IndexOriginProperty =
            DependencyProperty.Register("IndexOrigin", typeof(int), typeof(CalculationVariables),
            new PropertyMetadata(0, HandleIndexOriginChanged));
        public int IndexOrigin
        {
            get { return (int)GetValue(IndexOriginProperty); }
            set { SetValue(IndexOriginProperty, value); }
        }

        /// <summary>
        /// Default column width 8, reported as a boxed int.
        /// </summary>
        public static readonly DependencyProperty PRNColWidthProperty =
            DependencyProperty.Register("PRNColWidth", typeof(int), typeof(CalculationVariables),
            new PropertyMetadata(8, HandlePRNColWidthChanged));
        public int PRNColWidth
        {
            get { return (int)GetValue(PRNColWidthProperty); }
            set { SetValue(PRNColWidthProperty, value); }
        }

        /// <summary>
        /// Default precision 4, reported as a boxed int.
        /// </summary>
        public static readonly DependencyProperty PRNPrecisionProperty =
            DependencyProperty.Register("PRNPrecision", typeof(int), typeof(CalculationVariables),
            new PropertyMetadata(4, HandlePRNPrecisionChanged));
        public int PRNPrecision
        {
            get { return (int)GetValue(PRNPrecisionProperty); }
            set { SetValue(PRNPrecisionProperty, value); }
        }

        /// <summary>
        /// Registered without a default value, so it stays null until the constructor assigns the
        /// current directory.
        /// </summary>
        public static readonly DependencyProperty CurrentWorkingDirectoryProperty =
            DependencyProperty.Register("CurrentWorkingDirectory", typeof(string), typeof(CalculationVariables),
            new PropertyMetadata(HandleCurrentWorkingDirectoryChanged));
        public string CurrentWorkingDirectory
        {
            get { return (string)GetValue(CurrentWorkingDirectoryProperty); }
            set { SetValue(CurrentWorkingDirectoryProperty, value); }
        }

        /// <summary>
        /// Default seed 1.0, reported under RandSeedVarName.
        /// </summary>
        public static readonly DependencyProperty RandSeedProperty =
            DependencyProperty.Register("RandSeed", typeof(double), typeof(CalculationVariables),
            new PropertyMetadata(1.0, HandleRandSeedChanged));
        public double RandSeed
        {
            get { return (double)GetValue(RandSeedProperty); }
            set { SetValue(RandSeedProperty, value); }
        }

        /// <summary>
        /// Raised only from the static callbacks below, with the variable name first and the new
        /// value second; nothing is raised while no handler is attached.
        /// </summary>
        public event Delegate2<string, object> CalculationVariableChanged;

        #region Property Changed Callbacks
        /// <summary>
        /// Each callback casts d back to the owning instance and returns quietly if it is not one
        /// or has no handlers. Otherwise it forwards e.NewValue, cast to the property's registered
        /// type.
        /// </summary>
        private static void HandleTolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalculationVariables cv = d as CalculationVariables;
            if (cv != null)
            {
                if (cv.CalculationVariableChanged != null)
                {
                    cv.CalculationVariableChanged(TolVarName, (double)e.NewValue);
                }
            }
        }

        private static void HandleCTolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalculationVariables cv = d as CalculationVariables;
            if (cv != null)
            {
                if (cv.CalculationVariableChanged != null)
                {
                    cv.CalculationVariableChanged(CTolVarName, (double)e.NewValue);
                }
            }
        }

        private static void HandleIndexOriginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalculationVariables cv = d as CalculationVariables;
            if (cv != null)
            {
                if (cv.CalculationVariableChanged != null)
                {
                    cv.CalculationVariableChanged(IndexOriginVarName, (int)e.NewValue);
                }
            }
        }

        private static void HandlePRNColWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalculationVariables cv = d as CalculationVariables;
            if (cv != null)
            {
                if (cv.CalculationVariableChanged != null)
                {
                    cv.CalculationVariableChanged(PRNColWidthVarName, (int)e.NewValue);
                }
            }
        }

        private static void HandlePRNPrecisionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalculationVariables cv = d as CalculationVariables;
            if (cv != null)
            {
                if (cv.CalculationVariableChanged != null)
                {
                    cv.CalculationVariableChanged(PRNPrecisionVarName, (int)e.NewValue);
                }
            }
        }

        /// <summary>
        /// The path is escaped only when a handler listens; for example a new value C:\work is
        /// reported as C:\\work\\.
        /// </summary>
        private static void HandleCurrentWorkingDirectoryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalculationVariables cv = d as CalculationVariables;
            if (cv != null)
            {
                if (cv.CalculationVariableChanged != null)
                {
                    string escaped = EscapeDirectory((string)e.NewValue);
                    cv.CalculationVariableChanged(CWDVarName, escaped);
                }
            }
        }

        private static void HandleRandSeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalculationVariables cv = d as CalculationVariables;
            // Same behaviour as the other callbacks, with the instance and handler checks joined
            // into one condition.
            if (cv != null && cv.CalculationVariableChanged != null)
            {
                cv.CalculationVariableChanged.Invoke(RandSeedVarName, (double)e.NewValue);
            }
        }
        #endregion

        /// <summary>
        /// Makes sure the path ends with a backslash, then doubles every backslash and puts a
        /// backslash before every double quote. Null yields an empty string, not a lone separator.
        /// </summary>
        public static string EscapeDirectory(string dir)
        {
            if (dir == null) return string.Empty;
            // Appended before doubling, so the trailing separator is doubled too: C:\a becomes
            // C:\a\ and then C:\\a\\.
            if (!dir.EndsWith(@"\")) dir += @"\";
            dir = dir.Replace(@"\", @"\\");
            // Runs after the doubling so the backslash added before each quote stays single;
            // swapping the two steps would double it.
            dir = dir.Replace("\"", "\\\"");
            return dir;
        }
    }
}
