/*
 * A dialog for editing the cloud ID. The text box starts with the given ID, New ID fills it with
 * one from UserIDManager.CreateID, and OK stays enabled only while UserIDManager.VerifyID accepts
 * the text. Pressing OK copies the text into newID. Cancel or closing the window leaves newID at
 * "", so callers can tell the two apart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CloudDictionaries
{
    /// <summary>
    /// Asks for the cloud ID; newID stays empty unless OK is pressed.
    /// </summary>
    public class NewUID : Form
    {
        public string newID = "";
        private TextBox textID = new TextBox { Location = new Point(12, 12), Width = 300 };
        private Button buttonCreate = new Button { Text = "New ID", Location = new Point(12, 44) };
        private Button buttonOK = new Button { Text = "OK", Location = new Point(156, 44), DialogResult = DialogResult.OK };
        private Button buttonCancel = new Button { Text = "Cancel", Location = new Point(237, 44), DialogResult = DialogResult.Cancel };

        public NewUID(string currentID)
        {
            Text = "Cloud ID";
            ClientSize = new Size(324, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.AddRange(new Control[] { textID, buttonCreate, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;

            textID.TextChanged += (sender, e) => buttonOK.Enabled = UserIDManager.VerifyID(textID.Text);
            buttonCreate.Click += (sender, e) => textID.Text = UserIDManager.CreateID();
            buttonOK.Click += (sender, e) => newID = textID.Text;
            textID.Text = currentID;
            // The TextChanged handler does not run when currentID is "", because the text box is
            // already empty, so the OK state is set here as well.
            buttonOK.Enabled = UserIDManager.VerifyID(textID.Text);
        }
    }
}
