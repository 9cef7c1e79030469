using Valbeza;
using Valbeza.Controls.InputControls;
using Xunit;

namespace Controls.Tests
{
    // The editable combo box's table: a top row of units and rows of a name and its values.
    public class ComboBoxTableModelTests
    {
        [Fact]
        public void RemovingTheSelectedLastRowSelectsTheNewLastRow()
        {
            var model = new ComboBoxTableModel();
            model.InsertRow(1, Direction.Down);
            model.SelectedTableRowIndex = 2;

            Assert.True(model.RemoveRow(2));

            Assert.Equal(2, model.Rows);
            Assert.Equal(1, model.SelectedTableRowIndex);
        }
    }
}
