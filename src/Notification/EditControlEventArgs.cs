/*
 * Pairs a Windows Forms control with its IEditControl for edit-related notifications; both fields
 * are public and may be reassigned after construction.
 */
using System;
using System.Windows.Forms;
using Quest.Toad.Gui;

namespace Quest.Toad.Notification
{
    // Control edit (textbox, listview, listbox) related notification arguments
    public sealed class EditControlEventArgs : EventArgs
    {
        public Control Control;
        public IEditControl EditControl;

        public EditControlEventArgs(Control control, IEditControl editControl)
        {
            Control = control;
            EditControl = editControl;
        }
    }

}
