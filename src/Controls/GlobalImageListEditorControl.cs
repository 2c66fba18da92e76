/*
 * Shows a sorted, check-on-click list of strings that fills the control, and reports which of them
 * are checked. The constructor first builds the layout, then adds each given property, checked
 * when it also appears in the selected array. The Selected property reads the checked items back.
 */
namespace Quest.Toad.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Control for editing the image list.
    /// </summary>
    public sealed class GlobalImageListEditorControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;

        private CheckedListBox clbAssignments;

        private string[] savedSelected;

        /// <summary>
        /// Releases the unmanaged resources used by the control and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if releasing managed and unmanaged resources; <see langword="false"/> if releasing only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Sorted = true makes the list box reorder items as they are added, so Selected returns
        /// them in alphabetical display order rather than input order.
        /// </summary>
        private void InitializeComponent()
        {
            this.clbAssignments = new CheckedListBox();
            this.SuspendLayout();
            // 
            // clbAssignments
            // 
            this.clbAssignments.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.clbAssignments.CheckOnClick = true;
            this.clbAssignments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clbAssignments.FormattingEnabled = true;
            this.clbAssignments.Location = new System.Drawing.Point(0, 0);
            this.clbAssignments.Name = "clbAssignments";
            this.clbAssignments.Size = new System.Drawing.Size(128, 105);
            this.clbAssignments.Sorted = true;
            this.clbAssignments.TabIndex = 1;
            // 
            // GlobalImageListEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.clbAssignments);
            this.Name = "GlobalImageListEditorControl";
            this.Size = new System.Drawing.Size(128, 106);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalImageListEditorControl"/> class.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="selected">The selected.</param>
        public GlobalImageListEditorControl(string[] properties, string[] selected)
        {

            this.InitializeComponent();

            savedSelected = selected;

            this.clbAssignments.Items.Clear();
            // A null properties array leaves the list empty instead of throwing.
            if (properties != null)
            {
                foreach (string property in properties)
                {
                    // Array.IndexOf compares each property with the selected entries, so a null
                    // selected array checks nothing, and a duplicate property string becomes a
                    // separate item.
                    this.clbAssignments.Items.Add(property, selected == null ? false : Array.IndexOf(selected, property) > -1);
                }
            }
        }

        /// <summary>
        /// Gets the selected.
        /// </summary>
        /// <value>The selected.</value>
        public string[] Selected
        {
            get
            {
                List<string> items = new List<string>();
                for (int i = 0; i < this.clbAssignments.CheckedItems.Count; i++)
                {
                    items.Add((string) this.clbAssignments.CheckedItems[i]);
                }
                // Returns null rather than an empty array when nothing is checked, so callers must
                // handle null.
                return items.Count > 0 ? items.ToArray() : null;
            }
        }
    }
}
