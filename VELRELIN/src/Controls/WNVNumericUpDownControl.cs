/*
 * Extends NumericUpDown so that typed entries stay within Minimum..Maximum as unsigned 64-bit
 * values, in decimal or hexadecimal. OnKeyDown copies the current Value into _oldValue.
 * OnTextChanged parses the inner edit box and writes that copy back when the typed number is out
 * of range. cursorPosition and valueChanged pass a caret position from the code that rewrites the
 * text to the OnTextChanged call that the rewrite triggers. Exceptions are logged through
 * ErrorLogHandler instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TALVINIA.TCE.ExceptionManager.ErrorLogHandler;

namespace VELRELIN.Controls
{
    public class WNVNumericUpDownControl : NumericUpDown
    {
        public WNVNumericUpDownControl() { }
        // for preventing data loss to old value if user entered invalid numeric 
        private ulong _oldValue = 0;
        /// <summary>
        /// Caret index saved before code rewrites the text, so it can be put back one position to
        /// the left afterwards.
        /// </summary>
        int cursorPosition = 0;
        /// <summary>
        /// Set just before a programmatic Text rewrite so that the resulting OnTextChanged restores
        /// the caret; it is cleared there.
        /// </summary>
        bool valueChanged = false;
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            try
            {
                // Sign, decimal-point and comma keys are swallowed before the base handler sees
                // them, because both parse paths read the text as an unsigned integer.
                if (e.KeyChar == '.' || e.KeyChar == '-' || e.KeyChar == '+' || e.KeyChar == ',')
                {
                    e.Handled = true;
                }
                base.OnKeyPress(e);
            }
            catch (Exception ex)
            {
                ErrorLog err = new ErrorLog(ex.Message, ex.StackTrace);

                ErrorLogHandler.Instance.AddErrorLog(err, null);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            try
            {
                // Controls[1] is cast to the TextBox holding the typed characters, and every check
                // reads from it.
                if (!string.IsNullOrWhiteSpace(((TextBox)Controls[1]).Text))
                {
                    ulong val = 0;
                    // Text that cannot be parsed, such as letters or a number beyond the ulong
                    // range, throws and is only logged, so the text stays as typed.
                    if (Hexadecimal)
                        val = ulong.Parse(((TextBox)Controls[1]).Text, System.Globalization.NumberStyles.HexNumber);
                    else
                        val = Convert.ToUInt64(((TextBox)Controls[1]).Text);
                    if ((decimal)val > Maximum || (decimal)val < Minimum)
                    {
                        valueChanged = true;
                        // Example: with Maximum 255 and text "25", typing 6 gives "256". Caret 3
                        // is saved and "25" is written back, and the nested OnTextChanged call
                        // moves the caret to 2.
                        cursorPosition = ((TextBox)Controls[1]).SelectionStart;
                        ((TextBox)Controls[1]).Text =
                            (Hexadecimal) ? (_oldValue).ToString("X") : (_oldValue).ToString();
                    }
                    else
                    {
                        _oldValue = val;
                    }
                }
                else
                {
                    // Empty or blank text resets both Value and the saved value to zero and clears
                    // the box.
                    _oldValue = (ulong)(Value = ((ulong)0));
                    ((TextBox)Controls[1]).Text = string.Empty;
                }
                // This runs in the nested call triggered by a Text assignment above or in
                // DeleteText. The flag is cleared there, so the outer call skips this block.
                if (valueChanged)
                {
                    if (cursorPosition > 0)
                    {
                        ((TextBox)Controls[1]).SelectionStart = cursorPosition - 1;
                    }
                    valueChanged = false;
                }
            }
            catch (Exception ex)
            {
                ErrorLog err = new ErrorLog(ex.Message, ex.StackTrace);
                ErrorLogHandler.Instance.AddErrorLog(err, null);
            }
            // Called outside the try, so TextChanged handlers are still raised when parsing fails.
            base.OnTextChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
               
                    // Snapshot before each key so a rejected entry falls back to the value shown
                    // at that moment.
                    _oldValue = (ulong)Value;
                

            }
            catch (Exception ex)
            {
                ErrorLog err = new ErrorLog(ex.Message, ex.StackTrace);
                ErrorLogHandler.Instance.AddErrorLog(err, null);
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Applies a cut or delete to the text directly. A selection is removed, otherwise the
        /// single character at the caret is removed, and nothing happens when the caret is at the
        /// end. Example: "1234" with caret 1 and no selection becomes "134".
        /// </summary>
        public void DeleteText()
        {
            try
            {
                // handling cut(x) operation
                int selectionIndex = ((TextBox)Controls[1]).SelectionStart;
                string text = Text;
                // if text is empty or cursor is at the end, no need to delete
                if (selectionIndex < text.Length)
                {
                    string sel = ((TextBox)Controls[1]).SelectedText;
                    // A selection made only of whitespace counts as no selection.
                    if (!string.IsNullOrWhiteSpace(sel))
                    {
                        text = text.Remove(selectionIndex, sel.Length);
                    }
                    else
                    {
                        string begin = text.Substring(0, selectionIndex);
                        string end = text.Substring(selectionIndex + 1);
                        // delete operation
                        if (selectionIndex != text.Length - 1)
                        {
                            text = begin + end;
                        }
                        else// backspace operation
                        {
                            text = begin;
                        }
                    }
                    // Setting these before Text makes the resulting OnTextChanged put the caret at
                    // selectionIndex - 1, or leave it alone when selectionIndex is 0.
                    cursorPosition = selectionIndex;
                    valueChanged = true;
                    ((TextBox)Controls[1]).Text = text;

                }

            }
            catch (Exception ex)
            {
                ErrorLog err = new ErrorLog(ex.Message, ex.StackTrace);
                ErrorLogHandler.Instance.AddErrorLog(err, null);
            }
        }
    }
}
