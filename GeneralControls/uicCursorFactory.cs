using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Veltelio.Postprocessor.Controls.GeneralControls
{
    /// <summary>
    /// Creates cursors from the resources embedded in an assembly
    /// </summary>
    public static class uicCursorFactory
    {
        public static Cursor CreateCursor(Assembly a_assembly, string a_resourceName)
        {
            using (Stream stream = a_assembly.GetManifestResourceStream(a_resourceName))
            {
                return new Cursor(stream);
            }
        }
    }
}
