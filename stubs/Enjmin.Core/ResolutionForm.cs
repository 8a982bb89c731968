// Replaces the outside Enjmin.Core library (the school's shared game library, not shipped): the
// dialog that asks for the screen resolution before the game starts.
using System.Drawing;
using System.Windows.Forms;

namespace Enjmin.Core
{
    public class ResolutionForm : Form
    {
        private readonly ComboBox resolutions = new ComboBox();
        private readonly CheckBox fullscreen = new CheckBox();

        public ResolutionForm()
        {
            Text = "Resolution";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(180, 105);

            resolutions.Items.AddRange(new object[] { "800x600", "1024x768", "1280x720", "1280x800", "1280x1024", "1920x1080" });
            resolutions.SelectedIndex = 0;
            resolutions.SetBounds(10, 10, 160, 20);
            fullscreen.Text = "Fullscreen";
            fullscreen.SetBounds(10, 40, 160, 20);
            System.Windows.Forms.Button ok = new System.Windows.Forms.Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(10, 70, 75, 25);
            AcceptButton = ok;
            Controls.AddRange(new Control[] { resolutions, fullscreen, ok });
        }

        /// <summary>
        /// The list's text, such as "800x600".
        /// </summary>
        public string Resolution { get { return resolutions.Text; } }

        public bool IsFullscreen { get { return fullscreen.Checked; } }
    }
}
