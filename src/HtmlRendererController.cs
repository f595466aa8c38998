/*
 * Forwards mouse down, up, move and leave events from grid cells to four handlers supplied by the
 * owner. Each handler is called before the base controller's own processing. The handlers are
 * fixed at construction and shared by every cell that uses this controller.
 */
using System;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using System.Windows.Forms;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    public class HtmlRendererController : ControllerBase
    {
        private EventHandler<MouseEventArgs> m_mouseDownHandler;
        private EventHandler<MouseEventArgs> m_mouseUpHandler;
        private EventHandler<MouseEventArgs> m_mouseMoveHandler;
        private EventHandler<EventArgs> m_mouseLeaveHandler;

        /// <summary>
        /// None of the four handlers is checked for null before it is invoked, so each argument
        /// must be non-null or the matching mouse event will throw.
        /// </summary>
        public HtmlRendererController(EventHandler<MouseEventArgs> a_mouseDownHandler,
            EventHandler<MouseEventArgs> a_mouseUpHandler,
            EventHandler<MouseEventArgs> a_mouseMoveHandler, 
            EventHandler<EventArgs> a_mouseLeaveHandler)
        {
            m_mouseDownHandler = a_mouseDownHandler;
            m_mouseUpHandler = a_mouseUpHandler;
            m_mouseMoveHandler = a_mouseMoveHandler;
            m_mouseLeaveHandler = a_mouseLeaveHandler;
        }

        public override void OnMouseDown(CellContext sender, MouseEventArgs e)
        {
            // The handler receives the CellContext as its sender object.
            m_mouseDownHandler.Invoke(sender, e);
            base.OnMouseDown(sender, e);
        }

        public override void OnMouseUp(CellContext sender, MouseEventArgs e)
        {
            m_mouseUpHandler.Invoke(sender, e);
            base.OnMouseUp(sender, e);
        }

        public override void OnMouseMove(CellContext sender, MouseEventArgs e)
        {
            m_mouseMoveHandler.Invoke(sender, e);
            base.OnMouseMove(sender, e);
        }

        public override void OnMouseLeave(CellContext sender, EventArgs e)
        {
            // Mouse leave passes plain EventArgs, unlike the other three events, which pass
            // MouseEventArgs.
            m_mouseLeaveHandler.Invoke(sender, e);
            base.OnMouseLeave(sender, e);
        }
    }
}
