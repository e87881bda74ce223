using System.Windows.Forms;

namespace FjAutoInstall
{
    // Dependency Form: lists the software that must be installed first
    public partial class FRMDEP : Form
    {
        public FRMDEP()
        {
            InitializeComponent();
        }

        // Ready the form for display, the main form is hidden by then
        public void FRMDEP_Load()
        {
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ActiveControl = btnOK;
        }
    }
}
