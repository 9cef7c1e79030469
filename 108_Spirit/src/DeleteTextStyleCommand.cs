using System;
using Valbeza.Controls.Core;
using Valbeza.Undo;

namespace Spirit
{
	/// <summary>
	/// Class DeleteTextStyleCommand delete a text style
	/// </summary>
    class DeleteTextStyleCommand : IUndoableCommand
    {
		public string Name => "delete text style";

		private readonly ITextStylesManager _textStylesManager;
	    private readonly Valbeza.TextStyleData _deleteTextStyleData;
	    private readonly int _deleteTextStyleDataIndex;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="deleteTextStyleData">text style which need to delete</param>
		/// <param name="textStyleManager">text style manager</param>
	    public DeleteTextStyleCommand(Valbeza.TextStyleData deleteTextStyleData, ITextStylesManager textStyleManager)
	    {
		    _textStylesManager = textStyleManager;
		    _deleteTextStyleData = deleteTextStyleData;
			// The index is captured before Do removes the style, so Undo can put it back at its
			// original position in the collection.
			_deleteTextStyleDataIndex = _textStylesManager.StylesCollection.IndexOf(_deleteTextStyleData);
		}

		/// <summary>
		/// Do the delete style command
		/// </summary>
		/// <returns>true, if this command is success, else false</returns>
		public bool Do()
        {
			_textStylesManager.RemoveStyle(_deleteTextStyleData);
			return true;
		}

		/// <summary>
		/// This command can be undone
		/// </summary>
	    public void Undo()
	    {
			// Restores the same instance at the captured index; this assumes the collection order
			// has not changed between Do and Undo.
			_textStylesManager.AddStyle(_deleteTextStyleData, _deleteTextStyleDataIndex);
		}

		/// <summary>
		/// This command can be redone
		/// </summary>
	    public void Redo()
	    {
			_textStylesManager.RemoveStyle(_deleteTextStyleData);
		}

		/// <summary>
		/// Executes this command through the command buffer so that it can be undone.
		/// </summary>
		/// <returns>true, if command executed successfully, else false</returns>
	    public bool Execute()
	    {
			// Going through the command buffer records this command so it can later be undone and
			// redone.
			return CommandBuffer.Execute(this);
		}
	}
}
