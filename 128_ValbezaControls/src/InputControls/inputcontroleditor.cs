/*
 * A dialog window for editing a control's input script and, optionally, a supplied property tab.
 * The constructor builds a view model over the model and sets it as the data context. Script text
 * typed into tbScript is copied into the view model and applied when the user clicks OK or Apply,
 * or closes the window without a dialog result. A validation error left by that apply keeps the
 * window open.
 */
using DevComponents.WpfRibbon;
using Microsoft.Win32;
using Valbeza.Controls.Core;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valbeza.Controls.InputControls
{
    public partial class InputControlEditor : ControlsWindow
    {
        private readonly IInputControlEditorViewModel _viewModel;

        public InputControlEditor(string editorTitleResourceKey,
            Control compositePropertyTab, IInputControlEditorModel model)
        {
            // DataContext is set before InitializeComponent so markup bindings resolve against the
            // view model as the window loads.
            _viewModel = new InputControlEditorViewModel(model);
            DataContext = _viewModel;
            InitializeComponent();
            // Must run after InitializeComponent, because it uses named elements that only exist
            // once the markup is loaded.
            PostInitializeComponent(editorTitleResourceKey,
                compositePropertyTab, model);
            
            // Copies the text box's undo and redo availability into the view model after every
            // edit.
            tbScript.TextChanged += (sender, e) =>
            {
                _viewModel.CanRedo = tbScript.CanRedo;
                _viewModel.CanUndo = tbScript.CanUndo;
            }; 
        }

        /// <summary>
        /// The title is null if the resource is missing or is not a string. Tab 1 is removed before
        /// tab 0 so that index 0 still points at the script tab. With no property tab and a
        /// non-scriptable model, both tabs are removed.
        /// </summary>
        void PostInitializeComponent(string editorTitleResourceKey,
            Control compositePropertyTab, IInputControlEditorModel model)
        {
            Title = TryFindResource(editorTitleResourceKey) as String;
            _viewModel.IsApplyEnabled = false;

            if (compositePropertyTab != null) {
                gridPropertyEditor.Children.Add(compositePropertyTab);
            }
            else
            {
                TabControl.Items.RemoveAt(1);
            }

            if (!(model is IInputScriptableControlModel)) {
                TabControl.Items.RemoveAt(0);
            }
        }

		/// <summary>
		/// Pending text is applied only when there are unapplied edits; otherwise the last applied
		/// script stands.
		/// </summary>
		protected void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			if (_viewModel.IsApplyEnabled){
				_viewModel.InputScript = tbScript.Text;
				_viewModel.ApplyScript();
			}

			// A validation error from the apply leaves the dialog open so the user can correct the
			// script.
			if (_viewModel.ValidationError==null && IsVisible)
				DialogResult=true;
		}

		protected void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			_viewModel.CancelScript();
			DialogResult=false;
		}
		
		/// <summary>
		/// Apply stays enabled when validation fails, so the same text can be applied again after
		/// fixing it.
		/// </summary>
		private void OnApplyButtonClick(object sender, RoutedEventArgs e)
		{
			_viewModel.InputScript = tbScript.Text;
			_viewModel.ApplyScript();
			if (_viewModel.ValidationError==null)
				_viewModel.IsApplyEnabled=false;
		}

        private void ButtonUndo_OnClick(object sender, RoutedEventArgs e)
        {
            tbScript.Undo();
        }

        private void ButtonRedo_OnClick(object sender, RoutedEventArgs e)
        {
            if(tbScript.CanRedo)
                tbScript.Redo();
        }


        private void ButtonFontSizeIncrease_OnClick(object sender, RoutedEventArgs e)
        {
            // Font size moves in steps of 1 and is kept within 5 to 25.
            if(tbScript.FontSize < 25)
                tbScript.FontSize += 1;
        }

        private void ButtonFontSizeDecrease_OnClick(object sender, RoutedEventArgs e)
        {
            if(tbScript.FontSize > 5)
                tbScript.FontSize -= 1;
        }

        private void ButtonFileOpen_OnClick(object sender, RoutedEventArgs e)
        {
            // Replacing the text raises TextChanged, which enables Apply, so a loaded file still
            // needs OK or Apply to take effect.
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Script Files (*.txt)|*.txt|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog().Value == true)
            {
                var filePath = openFileDialog.FileName;

                using (var reader = new StreamReader(openFileDialog.OpenFile())) {
                    var fileContent = reader.ReadToEnd();
                    tbScript.Text = fileContent;
                }
			}
        }

        private void ButtonFileSave_OnClick(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Script Files (*.txt)|*.txt|All files (*.*)|*.*";
            if (saveFileDialog.ShowDialog().Value == true)
            {
                var filePath = saveFileDialog.FileName;

                using (var stream = saveFileDialog.OpenFile())
                {
                    if(stream != null){
                        // Encoding.UTF8.GetBytes emits no byte order mark, so the saved file holds
                        // only the encoded text.
                        var fileContentBytes = Encoding.UTF8.GetBytes(tbScript.Text);
                        stream.Write(fileContentBytes, 0, fileContentBytes.Length);
                        stream.Close();
                    }
                }
			}
        }

        private void TbScript_OnTextChanged(object sender, TextChangedEventArgs e) {
            // Any edit, including one made by loading a file, marks the script as having unapplied
            // changes.
            _viewModel.IsApplyEnabled = true;
        }

        private void TbScript_OnPreviewKeyDown(object sender, InputEventArgs e) {
            _viewModel.OnPreviewKeyDown(sender, e);
        }

        private void InfoMsgHide(object sender, RoutedEventArgs e) {
            _viewModel.IsInfoMsgHide = true;
        }

        private void InputControlEditor_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult has no value only when the window is closed without OK or Cancel, such
            // as by its close box. In that case pending edits are applied as on OK.
            if (!DialogResult.HasValue) {
                if (_viewModel.IsApplyEnabled) {
                    _viewModel.InputScript = tbScript.Text;
                    _viewModel.ApplyScript();
                }

                if (_viewModel.ValidationError != null) e.Cancel = true;
            }
        }
    }
}
