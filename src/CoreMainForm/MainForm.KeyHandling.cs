/*
 * Filters and rewrites keystrokes in the form's WPF text boxes, choosing rules by each box's Tag
 * string, and handles the related focus, mouse and key-down events. PreviewKeyDown runs first for
 * a key: it blocks the key through e.Handled, edits Text and CaretIndex itself, or lets the key
 * through to the TextBox. KeyButtonDown then deals with Tab and Return and blocks keys that
 * CheckInput or CheckIfDecimal report. The TabPressed flag set in KeyButtonDown is read and
 * cleared by GotKeyboardFocus, which selects the whole text of the newly focused box.
 * _shouldSelect carries state from MouseEnter and MouseLeave to MouseMove. GotKeyboardFocus also
 * records the focused box, normalizes numeric text and calls PreProcessControl and UpdateCtrls.
 */
using System.Windows.Input;
using CoreFormModel;
using CoreCommonTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using CoreMain;
using CoreEventManager;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using CoreInfo;
using CoreWarningManager;
using CoreSharedResources;

namespace CoreMainForm
{
    public partial class MainForm : FormControlEvent
    {
        /// <summary>
        /// Runs in stages: calculation mode first, then a key whitelist per Tag, then shared
        /// editing rules for the numeric tags (L, LF, LS, D, DD, DS, DDS, F, FD, FS and
        /// DataGrid_OnlyNumbers). The sender must be a TextBox with a non-null Tag, because both
        /// are dereferenced without a check. An e.Handled set in an early stage is never cleared
        /// later, so later stages can only add blocking or edit the text.
        /// </summary>
        public void PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox txt = sender as TextBox;

            // Cached once for the later stages; the earlier blocks call txt.Tag.ToString() again
            // and get the same string.
            string tag = txt.Tag.ToString();

            // Returning before any filtering leaves the key entirely to the TextBox's default
            // handling.
            if (!IsFocusable(txt))
            {
                return;
            }


            // In calculation mode, Shift with the D0 key starts an expression. If the text already
            // holds "=", that key is swallowed; otherwise the whole text is replaced by "=" and
            // the key is consumed.
            if (MainCore.BerakningshjalpObject.IsValidForBerakningshjalp(txt))
            {
                if (e.Key == Key.D0 && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)))
                {
                    if (txt.Text.Contains("="))
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        // Replacing the text discards the previous value. A caret at 1 makes the
                        // next typed characters follow the "=".
                        txt.Text = "=";
                        txt.CaretIndex = 1;
                        e.Handled = true;
                        return;
                    }
                }

                // Once an "=" is present, Return, Tab and OemBackTab skip this check and fall
                // through to the tag rules. A key accepted by IsKeyValidForCalculation returns at
                // once and bypasses every tag rule below. A rejected key is marked handled but
                // still runs through the remaining stages.
                if (txt.Text.Contains("="))
                    if (e.Key != Key.Return && e.Key != Key.Return && e.Key != Key.Tab && e.Key != Key.OemBackTab)
                    {
                        if (MainCore.Calculation.IsKeyValidForCalculation(e.Key))
                        {
                            return;
                        }
                        else
                        {    
                            e.Handled = true;
                        }
                    }
            }

            // For A and AF, only key values 34–43 and 74–83, the two minus keys, the D key, Back,
            // Delete, Left, Right, Tab, Shift and Return get through. Every other key is blocked,
            // and no length limit is applied.
            if (txt.Tag.ToString() == "A" || txt.Tag.ToString() == "AF")
            {
                if (
                    ((int)e.Key < 34 || (int)e.Key > 43)
                    && ((int)e.Key < 74 || (int)e.Key > 83)
                    && e.Key != Key.Subtract
                    && e.Key != Key.OemMinus
                    && e.Key != Key.D
                    && e.Key != Key.Back
                    && e.Key != Key.Delete
                    && e.Key != Key.Left
                    && e.Key != Key.Right
                    && e.Key != Key.Tab
                    && e.Key != Key.LeftShift
                    && e.Key != Key.RightShift
                    && e.Key != Key.Return
                    && e.Key != Key.Return
                    )
                {
                    e.Handled = true;
                }
            }
            else if (txt.Tag.ToString() == "P")
            {
                // P uses the same whitelist as A without the D key, and it adds a length cap in
                // the branch below.
                if (
                    ((int)e.Key < 34 || (int)e.Key > 43)
                    && ((int)e.Key < 74 || (int)e.Key > 83)
                    && e.Key != Key.Subtract
                    && e.Key != Key.OemMinus
                    && e.Key != Key.Back
                    && e.Key != Key.Delete
                    && e.Key != Key.Left
                    && e.Key != Key.Right
                    && e.Key != Key.Tab
                    && e.Key != Key.LeftShift
                    && e.Key != Key.RightShift
                    && e.Key != Key.Return
                    && e.Key != Key.Return
                    )
                {
                    e.Handled = true;
                }
                else if (
                    ((int)e.Key >= 34 && (int)e.Key <= 43)
                    || e.Key == Key.Subtract
                    || e.Key == Key.OemMinus)
                {
                    // The cap looks only at Length, so at 9 characters even typing over a
                    // selection is blocked. Only the 34–43 range and the minus keys are capped;
                    // keys in the 74–83 range fall into neither branch.
                    if (txt.Text.Length == 9)
                    {
                        e.Handled = true;
                    }
                }
            }
            else if (txt.Tag.ToString() == "ORG" || txt.Tag.ToString() == "ORG2")
            {
                // ORG and ORG2 accept a wider set: both numeric key ranges, plus and minus keys,
                // editing and navigation keys, and values 90–113. Any key outside this set reaches
                // the else branch and is blocked.
                if (((int)e.Key >= 34 && (int)e.Key <= 43)
                    || ((int)e.Key >= 74 && (int)e.Key <= 83)
                    || e.Key == Key.Subtract
                    || e.Key == Key.OemMinus
                    || e.Key == Key.OemPlus
                    || e.Key == Key.Add
                    || e.Key == Key.Back
                    || e.Key == Key.Delete
                    || e.Key == Key.Left
                    || e.Key == Key.Right
                    || e.Key == Key.Tab
                    || e.Key == Key.LeftShift
                    || e.Key == Key.RightShift
                    || e.Key == Key.Return
                    || e.Key == Key.Return
                    || (int)e.Key >= 90 && (int)e.Key <= 113
                    )
                {
                    if ((int)e.Key >= 34 && (int)e.Key <= 43)
                    {
                        // The 11-character cap applies only when nothing is selected, so a
                        // selection can still be overtyped at full length.
                        if (String.IsNullOrEmpty(txt.SelectedText))
                        {
                            if (txt.Text.Length == 11)
                            {
                                e.Handled = true;
                            }
                        }
                    }
                    else if (e.Key == Key.Subtract
                        || e.Key == Key.OemMinus
                        || e.Key == Key.OemPlus
                        || e.Key == Key.Add)
                    {

                        // Only one sign character is allowed. A plus or minus key is blocked if
                        // the text already contains "+" or "-", or if it has 11 characters. With a
                        // selection, both checks are skipped.
                        if (String.IsNullOrEmpty(txt.SelectedText))
                        {
                            if (txt.Text.Contains("+") || txt.Text.Contains("-"))
                            {
                                e.Handled = true;
                            }
                            else if (txt.Text.Length == 11)
                            {
                                e.Handled = true;
                            }
                        }
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }
            else if (txt.Tag.ToString() == "CX" || txt.Tag.ToString() == "CXS" || txt.Tag.ToString() == "CXN" || txt.Tag.ToString() == "CXF")
            {
                // The CX tags act as a check mark toggled by Space: "X" becomes empty, and any
                // other text becomes "X". Other keys pass through this branch unfiltered.
                if (e.Key == Key.Space)
                {
                    if (txt.Text == "X")
                    {
                        txt.Text = "";
                    }
                    else
                    {
                        txt.Text = "X";
                    }
                    e.Handled = true;
                }
            }
            else if (txt.Tag.ToString() == "Z1" || txt.Tag.ToString() == "Z1_S1")
            {
                // Z1 and Z1_S1 take the two numeric key ranges and editing keys, and they also
                // allow End and Home. Sign keys are not allowed.
                if (
                    ((int)e.Key < 34 || (int)e.Key > 43)
                    && ((int)e.Key < 74 || (int)e.Key > 83)
                    && e.Key != Key.Back
                    && e.Key != Key.Delete
                    && e.Key != Key.Left
                    && e.Key != Key.Right
                    && e.Key != Key.End
                    && e.Key != Key.Home
                    && e.Key != Key.Tab
                    && e.Key != Key.LeftShift
                    && e.Key != Key.RightShift
                    && e.Key != Key.Return
                    && e.Key != Key.Return
                    )
                {
                    e.Handled = true;
                }
            }
            else if (txt.Tag.ToString() == "Z2")
            {
                if (
                    ((int)e.Key < 34 || (int)e.Key > 43)
                    && ((int)e.Key < 74 || (int)e.Key > 83)
                    ||
                    Keyboard.IsKeyDown(Key.LeftShift)
                    || Keyboard.IsKeyDown(Key.RightShift)
                    )
                {
                    if (
                        e.Key != Key.OemComma
                        && e.Key != Key.Decimal
                        && e.Key != Key.Subtract
                        && e.Key != Key.OemMinus
                        && e.Key != Key.Back
                        && e.Key != Key.Delete
                        && e.Key != Key.Space
                        && e.Key != Key.Left
                        && e.Key != Key.Right
                        && e.Key != Key.End
                        && e.Key != Key.Home
                        && e.Key != Key.Tab
                        && e.Key != Key.LeftShift
                        && e.Key != Key.RightShift
                        && e.Key != Key.Return
                        && e.Key != Key.Return
                        && e.Key != Key.U
                        && e.Key != Key.I
                        && e.Key != Key.B
                        )
                    {
                        // Keys still left pass if they are D8 or D9 with LeftShift, or any key
                        // while RightShift is down. Everything else is blocked. For example,
                        // LeftShift+D5 reaches the final else and is blocked.
                        if (e.Key == Key.D8 && Keyboard.IsKeyDown(Key.LeftShift))
                        {
                        }
                        else if (Keyboard.IsKeyDown(Key.RightShift))
                        {
                        }
                        else if (e.Key == Key.D9 && Keyboard.IsKeyDown(Key.LeftShift))
                        {
                        }
                        else if (Keyboard.IsKeyDown(Key.RightShift))
                        {
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                }
            }

            // This is a separate if and not part of the else-if chain, so it runs after whichever
            // tag branch above matched. It allows the two numeric ranges and the basic editing
            // keys only.
            if (txt.Tag.ToString() == "DataGrid_OnlyNumbers")
            {
                if (
                    ((int)e.Key < 34 || (int)e.Key > 43)
                    && ((int)e.Key < 74 || (int)e.Key > 83)
                    && e.Key != Key.Back
                    && e.Key != Key.Delete
                    && e.Key != Key.Left
                    && e.Key != Key.Right
                    && e.Key != Key.Tab
                    && e.Key != Key.LeftShift
                    && e.Key != Key.RightShift
                    && e.Key != Key.Return
                    && e.Key != Key.Return
                    )
                {
                    e.Handled = true;
                }
            }

            // While Shift is held, a key in 34–43 returns here and skips the rest of the method,
            // including the CheckInput stage. Numeric tags block the key first; other tags let it
            // through.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {

                if ((int)e.Key >= 34 && (int)e.Key <= 43)
                {
                    if (tag == "L" || tag == "LF" || 
                        tag == "LS" || tag == "D" || 
                        tag == "DS" || tag == "DDS" || 
                        tag == "DD" || tag == "F" || 
                        tag == "FD" || tag == "FS" ||
                        tag == "DataGrid_OnlyNumbers")
                    {
                        e.Handled = true;
                    }
                    return;
                }
            }

            // Space is never allowed into a numeric field, and the method stops here for those
            // tags.
            if (e.Key == Key.Space)
            {
                if (tag == "L" || tag == "LF" || tag == "LS" ||
                    tag == "D" || tag == "DS" || tag == "DDS" ||
                    tag == "DD" || tag == "F" || tag == "FS" ||
                    tag == "FD" || tag == "DataGrid_OnlyNumbers")
                {
                    e.Handled = true;
                    return;
                }
            }
            else if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.V) ||
                (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.V))
            {
                if (txt.Text == "" || txt.SelectedText != "")
                {
                    if (tag == "L" || tag == "LF" || tag == "LS" ||
                      tag == "D" || tag == "DS" || tag == "DDS" ||
                      tag == "DD" || tag == "F" || tag == "FD" ||
                      tag == "FS" || tag == "DataGrid_OnlyNumbers")
                    {
                        _copyPaste = true;
                        return;
                    }
                }

                if (tag == "L" || tag == "LF" || tag == "LS" ||
                    tag == "D" || tag == "DS" || tag == "DDS" ||
                    tag == "DD" || tag == "F" || tag == "FD" ||
                    tag == "FS" || tag == "DataGrid_OnlyNumbers")
                {
                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key == Key.Back)
            {
                #region LongClass
                // For a negative value with a single digit, Back keeps a placeholder. For "-5"
                // with the caret at 2, the digit becomes "0", giving "-0" with the caret at 1. For
                // "-0" with the caret at the end, only the caret moves to 1. Any other length gets
                // the TextBox's normal Back.
                if (tag == "L" || tag == "LF" || tag == "LS")
                {
                    if (txt.Text.Contains("-"))
                    {
                        int length = txt.Text.Length;
                        int caretIndex = txt.CaretIndex;

                        if (length == 2 && caretIndex == 2 && txt.Text[1] != '0')
                        {
                            string text = txt.Text;
                            text = text.Remove(1, 1);
                            text = text.Insert(1, "0");
                            txt.Text = text;
                            txt.CaretIndex = text.Length - 1;
                            e.Handled = true;
                            return;
                        }
                        else if (length == 2 && caretIndex == 2 && txt.Text[1] == '0')
                        {
                            txt.CaretIndex = 1;
                            e.Handled = true;
                            return;
                        }
                    }
                }
                #endregion

                #region DecimalClass
                else if (tag == "D" || tag == "DS" || tag == "DDS" ||
                    tag == "DD" || tag == "F" || tag == "FD" || tag == "FS")
                {
                    // commaPos is -1 when the text has no comma. Each branch below assumes a
                    // "digits,decimals" layout with at most a leading "-".
                    int commaPos = txt.Text.IndexOf(',');

                    int caret = txt.CaretIndex;

                    // The caret sits right after a single integer digit. For "0,00" the caret only
                    // moves to 0 and the key is swallowed. For "5,00" the digit is replaced,
                    // giving "0,00". e.Handled stays false there, so the TextBox's own Back still
                    // runs after the change.
                    if (caret == 1 && commaPos == 1)
                    {
                        if (txt.Text[0] == '0')
                        {
                            txt.CaretIndex = 0;
                            e.Handled = true;
                            return;
                        }

                        string text = txt.Text;

                        text = text.Remove(0, 1);
                        text = "0" + text;

                        txt.Text = text;

                        return;
                    }
                    else if (commaPos != -1 && commaPos == (caret - 1)
                        && String.IsNullOrEmpty(txt.SelectedText))
                    {
                        txt.CaretIndex = commaPos;
                        e.Handled = true;
                        return;
                    }
                    else if (caret > commaPos && !String.IsNullOrEmpty(txt.SelectedText))
                    {
                        string text = txt.Text;


                        try
                        {
                        string zeroText = null;

                        // Contains("D") is true for D, DS, DDS, DD and FD, which cut 2 characters
                        // and append "00". Only F and FS cut 4 and append "0000". For "12,34" with
                        // the caret at 3 and tag D, the result is "12," + "00" = "12,00".
                        zeroText = tag.Contains("D") || tag.Contains("DS") ? "00" : "0000";

                        int diff = tag.Contains("D") || tag.Contains("DS") ? 2 : 4;


                        text = text.Remove(caret, diff);

                        text += zeroText;

                        txt.Text = text;
                        txt.CaretIndex = caret;
                        }
                        catch
                        {
                            e.Handled = true;
                        }

                        e.Handled = true;

                        return;
                    }
                    else if (caret > commaPos && commaPos != -1)
                    {
                        string text = txt.Text;

                        text = text.Remove(caret - 1, 1);
                        text = text.Insert(caret - 1, "0");
                        txt.Text = text;
                        txt.CaretIndex = caret - 1;
                        e.Handled = true;
                        return;
                    }
                    else if (caret == 2 && commaPos == 2 &&
                        txt.Text.Contains("-"))
                    {
                        string text = txt.Text;

                        text = text.Remove(caret - 1, 1);
                        text = text.Insert(caret - 1, "0");
                        txt.Text = text.Replace("-", "");

                        return;
                    }
                    else if (!String.IsNullOrEmpty(txt.SelectedText) && !txt.SelectedText.Contains(","))
                    {
                        string zero = null;
                        string sel = null;

                        zero = txt.Text.Replace("-", "");
                        zero = txt.Text.Contains("-") ? zero.Substring(0, commaPos - 1) : zero.Substring(0, commaPos);

                        sel = txt.SelectedText.Replace("-", "");

                        long zeroLong = FormatString.StringToLong(zero);
                        long selLong = FormatString.StringToLong(sel);

                        if (zeroLong == selLong)
                        {
                            zero = txt.Text.Replace("-", "");
                            zero = zero.Remove(0, sel.Length);
                            zero = "0" + zero;
                            txt.Text = zero;
                            e.Handled = true;
                            return;
                        }

                    }
                    else if (caret == commaPos && txt.SelectedText.Contains(","))
                    {
                        txt.CaretIndex = commaPos;
                        e.Handled = true;
                        return;
                    }
                    else if (!String.IsNullOrEmpty(txt.SelectedText) && txt.SelectedText.Contains(","))
                    {
                        txt.Text = "";
                        return;
                    }

                }
                #endregion
            }

            else if (e.Key == Key.Delete)
            {
                #region DecimalClass

                // The Delete rules mirror the Back rules but look at the character after the
                // caret. These branches do not return, but the L block below cannot match the same
                // tags.
                if (tag == "D" || tag == "DS" || tag == "DDS" ||
                    tag == "DD" || tag == "F" || tag == "FD" || tag == "FS")
                {
                    int commaPos = txt.Text.IndexOf(',');

                    int caret = txt.CaretIndex;

                    // Delete just before the comma only steps over it. For "12,50" with the caret
                    // at 2, the caret ends at 3 and the text is unchanged.
                    if (commaPos == caret)
                    {
                        txt.CaretIndex = commaPos + 1;
                        e.Handled = true;
                    }
                    else if (String.IsNullOrEmpty(txt.SelectedText) && caret == 0 && commaPos == 1)
                    {
                        if (txt.Text[0] == '0')
                        {
                            txt.CaretIndex = commaPos + 1;
                        }
                        else
                        {
                            string text = txt.Text;
                            text = text.Remove(caret, 1);
                            text = "0" + text;
                            txt.Text = text;
                            txt.CaretIndex = caret + 1;
                        }

                        e.Handled = true;
                    }
                    else if (caret > commaPos && String.IsNullOrEmpty(txt.SelectedText))
                    {
                        string text = txt.Text;


                        try
                        {
                            text = text.Remove(caret, 1);

                        
                        text += "0";
                        txt.Text = text;
                        txt.CaretIndex = caret;
                        }
                        catch
                        {
                            e.Handled = true;
                        }

                        e.Handled = true;
                    }
                    else if (caret > commaPos && !String.IsNullOrEmpty(txt.SelectedText))
                    {
                        string text = txt.Text;

                        try
                        {
                        string zeroText = null;

                        zeroText = tag.Contains("D") || tag.Contains("DS") ? "00" : "0000";

                        int diff = tag.Contains("D") || tag.Contains("DS") ? 2 : 4;


                        text = text.Remove(caret, diff);

                        text += zeroText;

                        txt.Text = text;
                        txt.CaretIndex = caret;
                        }
                        catch
                        {
                            e.Handled = true;
                        }

                        e.Handled = true;
                    }
                    else if (caret == 1 && commaPos == 2 && txt.Text.Contains("-"))
                    {
                        string text = txt.Text.Replace("-", "");
                        text = text.Remove(0, 1);
                        text = "0" + text;
                        txt.Text = text;
                        e.Handled = true;

                    }
                    else if (!String.IsNullOrEmpty(txt.SelectedText) && !txt.SelectedText.Contains(","))
                    {
                        string zero = null;
                        string sel = null;

                        zero = txt.Text.Replace("-", "");
                        zero = txt.Text.Contains("-") ? zero.Substring(0, commaPos - 1) : zero.Substring(0, commaPos);

                        sel = txt.SelectedText.Replace("-", "");

                        long zeroLong = FormatString.StringToLong(zero);
                        long selLong = FormatString.StringToLong(sel);

                        if (zeroLong == selLong)
                        {
                            zero = txt.Text.Replace("-", "");
                            zero = zero.Remove(0, sel.Length);
                            zero = "0" + zero;

                            txt.Text = zero;

                            e.Handled = true;
                        }
                    }
                    else if (!String.IsNullOrEmpty(txt.SelectedText) && txt.SelectedText.Contains(","))
                    {
                        txt.Text = "";
                    }

                }
                #endregion
                #region LongClass

                // For "-5" with the caret at 1, Remove(1) truncates to "-" and "0" is inserted,
                // giving "-0" with the caret at 2, the end. This keeps the placeholder digit after
                // the sign.
                if (tag == "L" || tag == "LF" || tag == "LS")
                {
                    int length = txt.Text.Length;
                    int caretIndex = txt.CaretIndex;

                    if (txt.Text.Contains("-") && caretIndex == 1 && length == 2)
                    {
                        txt.Text = txt.Text.Remove(1);
                        txt.Text = txt.Text.Insert(1, "0");
                        txt.CaretIndex = txt.Text.Length;
                        e.Handled = true;
                        return;
                    }

                }
                #endregion
            }
            else if (e.Key == Key.Add)
            {
                #region LongClass

                // The numeric-keypad plus makes a negative value positive by removing the first
                // character. This relies on the minus branch below, which only ever inserts "-" at
                // index 0. Without a "-", the key is not handled here.
                if (tag == "L" || tag == "LF" || tag == "LS" ||
                    tag == "D" || tag == "DS" || tag == "DDS" ||
                    tag == "DD" || tag == "F" || tag == "FD" ||
                    tag == "FS")
                {
                    if (txt.Text.Contains("-"))
                    {
                        int caretIndex = txt.CaretIndex;

                        string zeroText = null;

                        zeroText = txt.Text;
                        zeroText = zeroText.Remove(0, 1);

                        txt.Text = zeroText;
                        // The caret moves left by one to stay after the same character. From index
                        // 0 it goes to the end of the shortened text.
                        if (caretIndex > 0)
                        {

                            txt.CaretIndex = caretIndex - 1;
                        }
                        else
                        {
                            txt.CaretIndex = zeroText.Length; ;
                        }

                        e.Handled = true;
                        return;
                    }
                }
                #endregion
            }
            else if (e.Key == Key.OemMinus || e.Key == Key.Subtract)
            {
                #region LongClass
                // Either minus key toggles the sign instead of typing a character. Without a "-",
                // one is inserted at index 0. An empty box first gets the tag group's zero value:
                // "0", "0,00" or "0,0000".
                if (tag == "L" || tag == "LF" || tag == "LS" ||
                    tag == "D" || tag == "DS" || tag == "DDS" ||
                    tag == "DD" || tag == "F" || tag == "FD" ||
                    tag == "FS")
                {
                    if (!(txt.Text.Contains("-")))
                    {

                        int caretIndex = txt.CaretIndex;

                        string text = "";

                        if (tag == "L" || tag == "LF" || tag == "LS")
                        {
                            text = txt.Text == "" ? "0" : txt.Text;
                        }
                        else if (tag == "D" || tag == "DD" || tag == "DS" || tag == "DDS")
                        {
                            text = txt.Text == "" ? "0,00" : txt.Text;
                        }
                        else if (tag == "F" || tag == "FD" || tag == "FS")
                        {
                            text = txt.Text == "" ? "0,0000" : txt.Text;
                        }

                        text = text.Insert(0, "-");
                        txt.Text = text;

                        // Index 1 always exists, because the text is at least "-" plus the zero
                        // value. When the value starts with 0, the caret goes before the comma in
                        // decimal tags, or before the last character in L tags. For an empty D
                        // box, the result is "-0,00" with the caret at 2.
                        if (txt.Text[1] == '0')
                        {


                            if (tag != "L" && tag != "LF" && tag != "LS")
                            {
                                txt.CaretIndex = text.IndexOf(',');
                            }
                            else
                            {
                                txt.CaretIndex = text.Length - 1;
                            }
                        }
                        else
                        {
                            // From caret 0, L tags place the caret at the end, and D and F tags
                            // place it at the comma, or at the end if there is no comma.
                            if (caretIndex == 0)
                            {
                                if (tag == "L" || tag == "LS" || tag == "LF")
                                {
                                    txt.CaretIndex = text.Length - 0;
                                    e.Handled = true;
                                    return;
                                }
                            }

                            if (caretIndex == 0)
                            {
                                if (tag == "D" || tag == "DS" || tag == "DDS" ||
                                    tag == "DD" || tag == "F" || tag == "FD" ||
                                    tag == "FS")
                                {
                                    int commaPos = text.IndexOf(',');

                                    if (commaPos != -1)
                                    {
                                        txt.CaretIndex = commaPos;
                                        e.Handled = true;
                                        return;
                                    }

                                    txt.CaretIndex = txt.Text.Length;
                                    e.Handled = true;
                                    return;
                                }

                            }

                            // Otherwise the caret moves right by one to stay after the same
                            // character. For "12,50" with the caret at 1, the result is "-12,50"
                            // with the caret at 2.
                            if (caretIndex > 0)
                            {
                                txt.CaretIndex = caretIndex + 1;
                            }
                        }
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        // With a minus present, the first character is removed. The caret is
                        // placed the same way as when adding a sign, but it moves left. For "-12"
                        // with the caret at 3, the result is "12" with the caret at 2.
                        int caretIndex = txt.CaretIndex;

                        string text = txt.Text;

                        text = text.Remove(0, 1);
                        txt.Text = text;

                        if (caretIndex == 0)
                        {
                            if (tag == "L" || tag == "LS" || tag == "LF")
                            {
                                txt.CaretIndex = text.Length - 0;
                                e.Handled = true;
                                return;
                            }
                        }

                        if (caretIndex == 0)
                        {
                            if (tag == "D" || tag == "DS" || tag == "DDS" ||
                                tag == "DD" || tag == "F" || tag == "FD" ||
                                tag == "FS")
                            {
                                int commaPos = text.IndexOf(',');

                                if (commaPos != -1)
                                {
                                    txt.CaretIndex = commaPos;
                                    e.Handled = true;
                                    return;
                                }

                                txt.CaretIndex = txt.Text.Length;
                                e.Handled = true;
                                return;
                            }

                        }

                        if (caretIndex > 0)
                        {

                            txt.CaretIndex = caretIndex - 1;
                        }

                        e.Handled = true;
                        return;
                    }
                }
                #endregion
            }
            else if (e.Key == Key.OemComma || e.Key == Key.Decimal)
            {
                #region DecimalClass
                // The comma key in a decimal field jumps the caret to just after the comma. An
                // empty box is first set to "0,00". For "12,50", the caret ends at 3. e.Handled is
                // not set here.
                if (tag == "D" || tag == "DD" || tag == "DS" || tag == "DDS")
                {
                    if (txt.Text == "")
                    {
                        txt.Text = "0,00";
                    }
                    txt.CaretIndex = txt.Text.IndexOf(',') + 1;
                    return;
                }

                // This is the same jump for the four-decimal tags, whose empty value is "0,0000".
                if (tag == "F" || tag == "FD" || tag == "FS")
                {
                    if (txt.Text == "")
                    {
                        txt.Text = "0,0000";
                    }
                   txt.CaretIndex = txt.Text.IndexOf(',') + 1;
                    return;
                }
                #endregion
            }
            else if (!CheckInput(txt, e))
            {
                if (tag == "L" || tag == "LS" || tag == "LF")
                {

                    int length = txt.Text.Length;
                    int caretIndex = txt.CaretIndex;

                    // For "-0" with the caret at the end, or a two-character negative value with
                    // the caret at 1, the text is cut to "-". The typed digit then becomes the
                    // only digit.
                    if (txt.Text.Contains("-"))
                    {
                        if (length == 2 && caretIndex == 2 && txt.Text[1] == '0')
                        {

                            string text = txt.Text;

                            text = text.Remove(1, 1);
                            txt.Text = text;
                            txt.CaretIndex = txt.Text.Length;
                            return;
                        }
                        else if (caretIndex == 1 && length == 2)
                        {
                            txt.Text = txt.Text.Remove(1, 1);
                            txt.CaretIndex = txt.Text.Length;
                            return;
                        }
                    }
                    else
                    {

                        // The branch order matters. A leading "0" with the caret at 1 is removed,
                        // so typing 7 gives "7" and not "07". A single character with the caret at
                        // 0 is cleared. Typing 0 in front of a leading zero is swallowed.
                        if ((txt.Text != "") && txt.Text[0] == '0' && caretIndex == 1)
                        {
                            string text = txt.Text;

                            text = text.Remove(0, 1);
                            txt.Text = text;
                            return;
                        }
                        else if (caretIndex == 0 && length == 1)
                        {
                            txt.Text = txt.Text.Remove(0, 1);
                            return;
                        }
                        else if ((txt.Text != "") && txt.Text[0] == '0' && (e.Key == Key.D0 || e.Key == Key.NumPad0))
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                }

                else if (tag == "D" || tag == "DD" || tag == "DS" || tag == "DDS" || tag == "F" || tag == "FD" || tag == "FS")
                {

                    int commaPos = txt.Text.IndexOf(',');

                    int caretIndex = txt.CaretIndex;

                    // Typing over a selection starts from an empty value. The local copies are
                    // reset, so the steps below treat the box as empty.
                    if (!String.IsNullOrEmpty(txt.SelectedText))
                    {
                        txt.Text = "";
                        commaPos = -1;
                        caretIndex = 0;
                    }

                    // If there is no comma, ",00" is appended and the caret is put before the
                    // comma, so the typed digit lands in the integer part. For "" the result is
                    // ",00" with the caret at 0.
                    if (commaPos == -1 && (tag == "D" || tag == "DD" || tag == "DS" || tag == "DDS"))
                    {
                        txt.Text = txt.Text.Insert(txt.Text.Length, ",00");
                        txt.CaretIndex = txt.Text.IndexOf(',');

                        return;
                    }

                    // The four-decimal tags replace the whole text with ",0000" rather than
                    // appending. Any comma-less content is dropped.
                    if (commaPos == -1 && (tag == "F" || tag == "FD" || tag == "FS"))
                    {
                        txt.Text = ",0000";
                        txt.CaretIndex = txt.Text.IndexOf(',');

                        return;
                    }

                    // A non-zero digit typed before or after a lone leading zero replaces that
                    // zero. For "0,50", typing 3 removes the "0", leaving ",50" for the TextBox to
                    // insert into.
                    if (caretIndex == 0 && commaPos == 1
                        && txt.Text[0] == '0' && (e.Key != Key.D0 && e.Key != Key.NumPad0))
                    {
                        string text = txt.Text;
                        text = text.Remove(caretIndex, 1);
                        txt.Text = text;
                        return;
                    }

                    if (caretIndex == 1 && commaPos == 1
                        && txt.Text[0] == '0' && (e.Key != Key.D0 && e.Key != Key.NumPad0))
                    {
                        string text = txt.Text;
                        text = text.Remove(0, 1);
                        txt.Text = text;

                        return;
                    }

                    // For a negative value such as "-0,00" with the caret at 2, the placeholder
                    // zero is removed, giving "-,00" with the caret at 1. This runs for any key
                    // that reaches this point, zero keys included.
                    if (txt.Text.Contains("-") && txt.Text.Length == 5 && caretIndex == 2 && txt.Text[1] == '0')
                    {
                        string text = txt.Text;
                        text = text.Remove(1, 1);
                        txt.Text = text;

                        txt.CaretIndex = 1;
                        return;
                    }

                    // A 0 typed after a lone leading zero is swallowed, so "00,50" cannot form.
                    if (caretIndex == 1 && commaPos == 1
                        && txt.Text[0] == '0')
                    {
                        if (e.Key == Key.D0 || e.Key == Key.NumPad0)
                        {
                            e.Handled = true;
                            return;
                        }
                    }

                    // A 0 typed directly after the minus is swallowed.
                    if (txt.Text.Contains("-") && caretIndex == 1)
                    {
                        if (e.Key == Key.D0 || e.Key == Key.NumPad0)
                        {
                            e.Handled = true;
                            return;
                        }
                    }

                    // A 0 typed at the very start is blocked unless the comma is at index 0. For
                    // "5,00" with the caret at 0, the 0 is blocked; for ",00" it is allowed.
                    // commaPos can no longer be -1 here, because the two comma-less cases above
                    // returned.
                    if (caretIndex == 0 && commaPos != 0)
                    {
                        if (e.Key == Key.D0 || e.Key == Key.NumPad0)
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when focus moves between two different non-null elements. Focus arriving when
        /// the old focus was null skips every step, including the select-all from Tab.
        /// </summary>
        public void GotKeyboardFocus(object sender,
            KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus == null)
            {
                return;
            }


            if (!(e.NewFocus == null)
            && !(e.OldFocus == null)
            && e.NewFocus != e.OldFocus)
            {

                // The sender must be a TextBox, because txt is used without a null check once
                // IsFocusable accepts it.
                TextBox txt = sender as TextBox;

                if (!IsFocusable(txt))
                {
                    return;
                }

                // The box is stored in lastFocusedTextBox and reported to the EventManager
                // singleton with the form, multiple and page numbers and its field number. Both
                // are updated before the text is normalized.
                lastFocusedTextBox = txt;

                CoreEventManager.EventManager.Instance.SetLastFocusedElement(FormNo, MultNo,
                PageNo, ControlNoToFieldNo(txt.Name));

                string tag = txt.Tag.ToString();


                // Numeric fields lose all spaces while being edited, and editable ones switch to
                // left alignment. For "1 234,50", the text becomes "1234,50".
                if (tag == "L" || tag == "LF" || tag == "LS" || tag == "D" || tag == "DD"
                    || tag == "DS" || tag == "DDS" || tag == "F" || tag == "FD" || tag == "FS")
                {
                    string text = txt.Text;

                    text = text.Replace(" ", "");

                    txt.Text = text;

                    if (!txt.IsReadOnly)
                    {
                        txt.TextAlignment = TextAlignment.Left;
                    }
                }

                double doubleValue;
                // Only D and DS get two fixed decimals, and only F gets four. DD, DDS, FD and FS
                // keep their text as typed.
                if (tag == "D" || tag == "DS")
                {
                    if (txt.Text != "" && double.TryParse(txt.Text, out doubleValue))
                    {
                        // Parses with the current culture; text that is not numeric is left as
                        // it is. Example: "1234,5" is shown as "1234,50" when the culture uses a
                        // decimal comma.
                        txt.Text = string.Format("{0:0.00}", doubleValue);
                    }
                }
                else if (tag == "F")
                {
                    // This parses with the current culture like the D case. With a decimal-comma
                    // culture, "3,5" becomes "3,5000".
                    if (txt.Text != "" && double.TryParse(txt.Text, out doubleValue))
                    {
                        txt.Text = string.Format("{0:0.0000}", doubleValue);
                    }
                }

                // TabPressed is set by KeyButtonDown, so only Tab navigation selects the whole
                // text, and typing then replaces the value. Clearing the flag stops a later mouse
                // or Return focus change from selecting all.
                if (TabPressed)
                {
                    txt.SelectAll();
                    TabPressed = false;
                }

                // Unnamed boxes skip this. PreProcessControl gets the control number for the name,
                // and UpdateCtrls runs after it.
                if (txt.Name != "")
                {
                    this.PreProcessControl(this.GetControlNo(txt.Name));
                    UpdateCtrls();
                }
            }
        }


        /// <summary>
        /// Arms a one-time select-all for the first drag after the pointer enters a box. MouseMove
        /// consumes the arm.
        /// </summary>
        public void MouseEnter(object sender, MouseEventArgs e)
        {
            _shouldSelect = true;

            e.Handled = true;
        }

        /// <summary>
        /// Leaving the box disarms the select-all, so a drag that starts elsewhere does not trigger
        /// it.
        /// </summary>
        public void MouseLeave(object sender, MouseEventArgs e)
        {
            _shouldSelect = false;
            e.Handled = true;
        }
        /// <summary>
        /// The sender must be a TextBox. Every move event is marked handled, whether or not
        /// anything was selected.
        /// </summary>
        public void MouseMove(object sender, MouseEventArgs e)
        {
            TextBox txt = sender as TextBox;

            if (e.LeftButton == MouseButtonState.Pressed && _shouldSelect)
            {
                // The whole text is selected only if the box has text and no selection yet. The
                // flag is cleared either way, so later drags select normally until the pointer
                // re-enters.
                if (txt.Text != "" && txt.SelectedText == "")
                {
                    txt.SelectAll();
                }

                _shouldSelect = false;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Handles the bubbling key-down after PreviewKeyDown. Nothing here runs while
        /// MainCore.showDebugInfo is set.
        /// </summary>
        public void KeyButtonDown(object sender, KeyEventArgs e)
        {
            if (MainCore.showDebugInfo)
            {
                return;
            }

            TextBox txt = sender as TextBox;

            // While a calculation expression with "=" is being typed, every key except Return, Tab
            // and OemBackTab is left alone. This matches the calculation rule in PreviewKeyDown.
            if (MainCore.BerakningshjalpObject.IsValidForBerakningshjalp(txt) && txt.Text.Contains("="))
            {
                if (e.Key != Key.Return && e.Key != Key.Return && e.Key != Key.Tab && e.Key != Key.OemBackTab)
                {
                    return;
                }
            }

            bool key = false;
            bool decimalKey = false;

            switch (e.Key)
            {
                // Tab is not marked handled, so normal focus navigation still happens. The flag
                // tells GotKeyboardFocus on the next box to select its text.
                case Key.Tab:
                    {
                       
                        TabPressed = true;
                        break;
                    }
                // Return moves focus to the next control and is then marked handled by the check
                // below, so the box never receives a newline.
                case Key.Return:
                    {
                        FocusNextCtrl(FocusNavigationDirection.Next);
                        break;
                    }
                default:
                    {
                        // A true result from CheckInput means the key is blocked. CheckIfDecimal
                        // is consulted only when CheckInput returns false, and a true result from
                        // it also blocks the key.
                        key = CheckInput(txt, e);

                        if (!key)
                        {
                            decimalKey = CheckIfDecimal(txt, e);
                        }
                        break;
                    }
            }

            if (key || decimalKey || e.Key == Key.Return)
            {
                // F1 is exempt from e.Handled, so it keeps reaching other handlers. F1 can only
                // arrive here through the default branch.
                if (e.Key != Key.F1)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Moves keyboard focus to the ScrollViewer that hosts the form's Canvas, or the Grid when
        /// Canvas is null. It walks up from the templated ContentControl through a Canvas and a
        /// Viewbox. If there is no templated ContentControl, the method returns without changing
        /// focus.
        /// </summary>
        private void SetFocusOnScrollViewer()
        {
            if (Canvas != null || Grid != null)
            {
                try
                {
                    System.Windows.Controls.ContentControl cc = null;

                    if (Canvas != null)
                    {
                        cc = Canvas.TemplatedParent as ContentControl;
                    }
                    else if (Grid != null)
                    {
                        cc = Grid.TemplatedParent as ContentControl;
                    }

                    if (cc == null)
                    {
                        return;
                    }

                    // Each "as" cast yields null when the tree has a different shape, and the
                    // following dereference throws. The catch turns any such failure into clearing
                    // keyboard focus.
                    ScrollViewer sv = (((cc.Parent as Canvas).Parent as Viewbox).Parent as ScrollViewer);
                    sv.Focus();

                }
                catch
                {
                    Keyboard.ClearFocus();
                }
            }
        }
    }
}
