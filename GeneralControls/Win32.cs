namespace Veltelio.Postprocessor.Controls.GeneralControls
{
    /// <summary>
    /// Windows message and hit-test codes
    /// </summary>
    public static class Win32
    {
        public enum Msgs
        {
            WM_SETCURSOR = 0x0020,
        }

        public enum HitTest
        {
            HTCLIENT = 1,
        }
    }
}
