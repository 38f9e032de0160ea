using System.Drawing;
using System.Windows.Forms;
using Valnenix.PowerControls.Sql.Properties;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// The main window's size, position and state as saved in the settings; a position of -1
    /// means none was saved yet.
    /// </summary>
    public class MainWindowUserSettings
    {
        public Size Size
        {
            get { return new Size(Settings.Default.MainFormWindowWidth, Settings.Default.MainFormWindowHeight); }
        }

        public Point Location
        {
            get { return new Point(Settings.Default.MainFormWindowLocationX, Settings.Default.MainFormWindowLocationY); }
        }

        public bool IsLocationDefined
        {
            get { return Settings.Default.MainFormWindowLocationX != -1 && Settings.Default.MainFormWindowLocationY != -1; }
        }

        public FormWindowState State
        {
            get { return (FormWindowState)Settings.Default.MainFormWindowState; }
        }
    }
}
