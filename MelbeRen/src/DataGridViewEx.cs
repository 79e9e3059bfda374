/*
 * Extends a data grid so that Enter in an edited row can raise CallAlert with that row's column-3
 * number, Escape in column 3 clears the cell, and paint exceptions are swallowed.
 */
namespace MelbeRen
{
    using System;
    using System.Windows.Forms;

    public class DataGridViewEx : DataGridView
    {
        public event AlertEventHandler CallAlert;

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // An exception from the base paint is caught and the control is invalidated, so it
                // repaints on a later cycle instead of failing.
                base.OnPaint(e);
            }
            catch
            {
                Invalidate();
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                // Commits the edit first so the cell values read below include what was just
                // typed.
                EndEdit();

                if (CurrentCell == null)
                {
                    return true;
                }

                if (Rows[CurrentCell.RowIndex].Cells[0].Value == null || Rows[CurrentCell.RowIndex].Cells[1].Value == null ||
                    Rows[CurrentCell.RowIndex].Cells[3].Value == null)
                {
                    return true;
                }

                if (CurrentCell.RowIndex >= 0)
                {
                    string Val = Rows[CurrentCell.RowIndex].Cells[3].Value.ToString();
                    short NumVal = 0;

                    // Only values that parse as a short raise the event: "120" gives Val 120,
                    // while "abc" or "40000" return without raising it.
                    if (!short.TryParse(Val, out NumVal))
                    {
                        return true;
                    }

                    if (CallAlert != null)
                    {
                        // The sender is a new object rather than this grid, and ID is always 0
                        // here.
                        CallAlert(new object(), new AlertEventArgs(CurrentCell.RowIndex, 0, NumVal));
                    }
                }
                // Enter is always reported as handled, so the base grid never moves to the next
                // row.
                return true;
            }
            else if (keyData == Keys.Escape)
            {
                if (CurrentCell != null && CurrentCell.ColumnIndex == 3)
                {
                    EndEdit();
                    CurrentCell.Value = "";
                    // Clearing the current cell deselects column 3; returning false leaves Escape
                    // marked as not handled.
                    CurrentCell = null;

                    return false;
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        public delegate void AlertEventHandler(object sender, AlertEventArgs e);
    }
}
