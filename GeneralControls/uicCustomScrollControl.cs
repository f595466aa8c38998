using System.Windows.Forms;

namespace Veltelio.Postprocessor.Controls.GeneralControls
{
    /// <summary>
    /// Base of the scrolling controls: where the vertical scroll bar stands and how many lines there are to scroll
    /// </summary>
    public class uicCustomScrollControl : UserControl
    {
        private bool m_vScrollBarLeftAlign;

        /// <summary>
        /// Puts the vertical scroll bar on the left side
        /// </summary>
        public virtual bool VScrollBarLeftAlign
        {
            get { return m_vScrollBarLeftAlign; }
            set { m_vScrollBarLeftAlign = value; }
        }

        /// <summary>
        /// Count of the lines to scroll
        /// </summary>
        public virtual int TotalLinesCount
        {
            get { return 0; }
        }
    }
}
