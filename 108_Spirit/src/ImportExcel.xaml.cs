/*
 * A WPF window that lets the user pick an Excel workbook, reads it on a worker thread and shows
 * its sheets in a preview until the user confirms with Insert. A Browse click runs the file dialog
 * between addon hooks, disables the grid and starts LoadExcel with the addon-resolved path.
 * LoadExcel posts its UI work back through the Dispatcher, ending in OnExcelLoaded, which binds
 * the sheets and enables the grid again. Closing the window aborts and joins a loader thread that
 * is still running.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using AssertionE = Valbeza.AssertionE;
using static Valbeza.DebugTools;
using Valbeza.Controls.Core.Excel;

namespace Spirit
{
		/// <summary>
		/// ImportExcel.xaml の相互作用ロジック
		/// </summary>
		public partial class ImportExcel : Window
		{
				/// <summary>
				/// Held so OnClosing can abort a load in progress; it is set in OnBrowseClick and
				/// cleared only after an abort.
				/// </summary>
				private System.Threading.Thread _loadExcelThread;

				#region constructors
				public ImportExcel()
				{
						InitializeComponent();
				}
				#endregion constructors

				#region properties
				public string SelectedRange
				{
						get { return (string)GetValue(SelectedRangeProperty); }
						set { SetValue(SelectedRangeProperty, value); }
				}
				public static readonly DependencyProperty SelectedRangeProperty = DependencyProperty.Register("SelectedRange", typeof(string), typeof(ImportExcel));
				
				public string FileName {
						get {return (string)GetValue(FileNameProperty); }
						set {SetValue(FileNameProperty, value); }
				}
				public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(ImportExcel));

				public string SelectedColumns
				{
						get { return (string)GetValue(SelectedColumnsProperty); }
						set { SetValue(SelectedColumnsProperty, value); }
				}
				public static readonly DependencyProperty SelectedColumnsProperty = DependencyProperty.Register("SelectedColumns", typeof(string), typeof(ImportExcel));

				public string SelectedRows
				{
						get { return (string)GetValue(SelectedRowsProperty); }
						set { SetValue(SelectedRowsProperty, value); }
				}
				public static readonly DependencyProperty SelectedRowsProperty = DependencyProperty.Register("SelectedRows", typeof(string), typeof(ImportExcel));

				public bool SelectionValid
				{
						get { return (bool)GetValue(SelectionValidProperty); }
						set { SetValue(SelectionValidProperty, value); }
				}
				public static readonly DependencyProperty SelectionValidProperty = DependencyProperty.Register("SelectionValid", typeof(bool), typeof(ImportExcel));

				public double Zoom
				{
						get { return (double)GetValue(ZoomProperty); }
						set { SetValue(ZoomProperty, value); }
				}
				/// <summary>
				/// Zoom reads as 1.0 until something sets it.
				/// </summary>
				public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(ImportExcel), new FrameworkPropertyMetadata(1.0));

				public bool FileLoaded {
					get {return (bool)GetValue(FileLoadedProperty); }
					set {SetValue(FileLoadedProperty, value); }
				}
				public static readonly DependencyProperty FileLoadedProperty = DependencyProperty.Register("FileLoaded", typeof(bool), typeof(ImportExcel), new FrameworkPropertyMetadata(false));
				
				public bool WorksheetHasData {
						get {return (bool)GetValue(WorksheetHasDataProperty); }
						set {SetValue(WorksheetHasDataProperty, value); }
				}
				public static readonly DependencyProperty WorksheetHasDataProperty = DependencyProperty.Register("WorksheetHasData", typeof(bool), typeof(ImportExcel), new FrameworkPropertyMetadata(false));

				#endregion properties

				#region eventHandlers

				private void OnBrowseClick(object sender, RoutedEventArgs e)
				{
					OpenFileDialog dlg = new OpenFileDialog()
					{
						Title = Resources["ExcelOpenFileDialogTitle"] as String,
						Filter = Resources["ExcelOpenFileDialogFilter"] as String
					};

					// When the text box already holds a path, the dialog opens in that file's
					// folder with its name preselected.
					if (!String.IsNullOrEmpty(txtFileName.Text))
					{
						dlg.FileName = System.IO.Path.GetFileName(txtFileName.Text);
						dlg.InitialDirectory = System.IO.Path.GetDirectoryName(txtFileName.Text);
					}

					// Addons receive the dialog by ref before it is shown, and the closing hook
					// runs whatever the dialog result is.
					SpiritMainWindow.Addons.CallAddonsOnOpenDialogOpening(ref dlg);
					bool? dialogResult = dlg.ShowDialog();
					SpiritMainWindow.Addons.CallAddonsOnOpenDialogClosing();

					if (dialogResult == true)
					{
						string resolvedFileName = SpiritMainWindow.Addons.CallAddonsToGetResolvedFileNameForOpen(dlg.FileName);

						// Disable the mouse and process the excel file in a separate
						// thread so that the UI doesn't appear hung or inoperable.
						Mouse.OverrideCursor = Cursors.AppStarting;
						// The whole grid, including Browse and Insert, stays disabled until
						// OnExcelLoaded, or a failed load, enables it again.
						_mainGrid.IsEnabled = false;

						// A background thread does not keep the process alive, and a running one
						// reports exactly ThreadState.Background, which OnClosing tests.
						_loadExcelThread = new System.Threading.Thread(LoadExcel)
						{
							IsBackground = true,
						};
						_loadExcelThread.Start(resolvedFileName);
					}
				}
				#endregion eventHandlers

				private void BeginInvoke(Action action)
				{
					// Calls posted at the same priority run in queue order, so LoadExcel's three
					// posts run as: wait cursor, OnExcelLoaded, cursor reset.
					Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, action);
				}

				private void BeginInvoke<T1,T2>(Action<T1,T2> action, T1 param1, T2 param2)
				{
					Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, action, param1, param2);
				}
				
				private void LoadExcel(Object parameter)
				{
						try
						{
								string excelFilePath = parameter as string;
								// Only a string path goes on to the reader; anything else returns
								// here without posting UI work.
								if (AssertionE.Failed == DevAssert(null != excelFilePath))
										return;

								ExcelReader excelReader = new ExcelReader();
								// The workbook is read here on the worker thread; any exception
								// from it reaches the general catch below.
								excelReader.LoadExcelBook(excelFilePath);

								BeginInvoke(() =>
								{
										Mouse.OverrideCursor = Cursors.Wait;
										// Cancel stays off while OnExcelLoaded fills the preview,
										// and the third post turns it back on.
										_cancelButton.IsEnabled = false;
								});

								BeginInvoke(OnExcelLoaded, excelFilePath, excelReader);			

								BeginInvoke(() =>
								{
										Mouse.OverrideCursor = null;
										_cancelButton.IsEnabled = true;
								});
						}
						catch (System.Threading.ThreadAbortException)
						{
								// ResetAbort stops ThreadAbortException from being rethrown at the
								// end of this catch, so the thread ends normally after the cursor
								// reset is posted.
								System.Threading.Thread.ResetAbort();

								BeginInvoke(() =>
									{
											Mouse.OverrideCursor = null;
									});
						}
						catch (Exception ex)
						{
								BeginInvoke(() =>
								{
										Mouse.OverrideCursor = null;
										_mainGrid.IsEnabled = true;
										// The message from the worker thread is shown on the UI
										// thread, with the window title as the caption.
										MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
								});
						}
				}

				private void OnExcelLoaded(string resolvedFileName, ExcelReader er)
				{
						FileName = resolvedFileName;
						preview.ItemsSource = er.WorkBook.Sheets;
						// The preview opens on the first sheet of the workbook.
						preview.SelectedIndex = 0;
						FileLoaded = true;
						_mainGrid.IsEnabled = true;
				}

				protected override void OnClosing(CancelEventArgs e)
				{
						base.OnClosing(e);

						// The exact comparison matches only a running background thread; a thread
						// that has finished, or whose state carries more flags such as
						// WaitSleepJoin, makes this return without aborting.
						if (null == _loadExcelThread || _loadExcelThread.ThreadState != System.Threading.ThreadState.Background)
								return;

						_loadExcelThread.Abort();
						// Join blocks until the abort handler has run, so the thread has ended
						// before the window finishes closing.
						_loadExcelThread.Join();
						_loadExcelThread = null;
				}

				private void OnInsertClick(object sender, RoutedEventArgs e) {
						// Setting DialogResult closes a window opened with ShowDialog and hands
						// true back to the caller.
						DialogResult = true;
				}
		}
}
