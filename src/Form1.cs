/*
 * Defines the main window form; its constructor only runs the designer-generated component setup.
 */
using System.Windows.Forms;

namespace Spider
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }
    }
}
