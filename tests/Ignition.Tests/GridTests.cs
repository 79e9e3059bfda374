/*
 * Pressing Enter in a DataGridViewEx is checked to raise CallAlert only for a row with its first
 * column set and a fourth column that fits a short. Each test builds and shows a form with a
 * four-column grid, puts the current cell on row 1, and calls the grid's non-public
 * ProcessDialogKey with Keys.Return by reflection.
 */
using System.Reflection;
using System.Windows.Forms;
using MelbeRen;
using Xunit;

namespace Ignition.Tests
{
    public class GridTests
    {
        private static DataGridViewEx MakeGrid(object col0, object col3, out Form form)
        {
            form = new Form();
            // With no new-row placeholder, the grid holds just the two rows added below.
            var grid = new DataGridViewEx { AllowUserToAddRows = false };
            form.Controls.Add(grid);
            for (int i = 0; i < 4; i++)
            {
                grid.Columns.Add("c" + i, "c" + i);
            }
            grid.Rows.Add();
            // Row 0 stays empty, so a rowid of 1 shows that the alert came from the current row.
            grid.Rows.Add(col0, "3", "name", col3);
            form.Show();
            grid.CurrentCell = grid.Rows[1].Cells[3];
            return grid;
        }

        private static bool PressEnter(DataGridViewEx grid)
        {
            MethodInfo m = typeof(DataGridViewEx).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic);
            return (bool)m.Invoke(grid, new object[] { Keys.Return });
        }

        [Fact]
        public void EnterOnACompleteRowRaisesCallAlertWithRowAndValue()
        {
            Form form;
            DataGridViewEx grid = MakeGrid("41002", "-120", out form);
            AlertEventArgs got = null;
            grid.CallAlert += (s, e) => got = e;

            Assert.True(PressEnter(grid));
            Assert.NotNull(got);
            Assert.Equal(1, got.rowid);
            Assert.Equal((short)-120, got.Val);
            form.Close();
        }

        /// <summary>
        /// Null in column 0 leaves the row incomplete, and 40000 is above short.MaxValue, 32767.
        /// </summary>
        [Theory]
        [InlineData(null, "5")]
        [InlineData("41002", "40000")]
        public void EnterOnAnIncompleteRowOrAValueOutsideShortRaisesNothing(string col0, string col3)
        {
            Form form;
            DataGridViewEx grid = MakeGrid(col0, col3, out form);
            bool raised = false;
            grid.CallAlert += (s, e) => raised = true;

            // Enter still counts as handled when nothing is raised.
            Assert.True(PressEnter(grid));
            Assert.False(raised);
            form.Close();
        }
    }
}
