/*
 * Registers two AutoCAD commands: one opens a MainWindow, the other builds a DatabaseCreator.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Windows.Media.Animation;
using taltaren;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

[assembly: CommandClass(typeof(taltaren.CommandClass))]

namespace taltaren
{
    public class CommandClass
    {
        [CommandMethod("galririo-translator")]
        public void PM()
        {
            MainWindow PallWindow = new MainWindow();
            // Show returns at once, so the command ends while the window stays open.
            PallWindow.Show();
        }
        [CommandMethod("galririo-parser")]
        public void galririo_td()
        {
            // The instance is never stored or used, so the command's only effect is whatever the
            // constructor does.
            DatabaseCreator dbcr = new DatabaseCreator();
        }
    }
}
