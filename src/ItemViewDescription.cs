/*
 * Renders an item's HTML description inside a grid cell that may span several columns, using an
 * HtmlRenderer container. The grid calls PrepareView to record the cell position and then
 * OnDrawContent. OnDrawContent picks one column of the span, lays out and paints the whole HTML
 * there, and then sets the grid row to the measured height. The public mouse handlers must be
 * subscribed to the grid's events so the container sees clicks. Clicked links in two custom
 * schemes are raised as events that carry a file name.
 */
using System;
using System.Windows.Forms;

using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Virtual;
using Veltelio.Postprocessor.Controls.GeneralControls;
using HtmlRenderer.Entities;
using System.Drawing;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    public class ItemViewDescription : ItemView
    {
        private Grid m_grid;
        private Cell m_cell;
        private HtmlRenderer.HtmlContainer m_container;
        /// <summary>
        /// Grid position of the cell being drawn, set by PrepareView. OnDrawContent uses its column
        /// and ChangeRowHeight uses its row, so PrepareView has to run before drawing.
        /// </summary>
        private Position m_contextPosition = Position.Empty;

        public ItemViewDescription(Grid a_grid, ICellVirtual a_cell)
        {
            Background = new BackgroundSolid();

            m_grid = a_grid;
            m_cell = a_cell as Cell;

            m_container = new HtmlRenderer.HtmlContainer(null, true);
            m_container.AvoidAsyncImagesLoading = true;
            m_container.AvoidImagesLateLoading = true;
            m_container.UseGdiPlusTextRendering = false;
            // Image requests are passed on through this class's ImageLoad event so the owner can
            // supply the images. Asynchronous and late image loading are switched off just above.
            m_container.ImageLoad += (sender, e) =>
              {
                  ImageLoad(sender, e);
                  return;
              };
            m_container.LinkClicked += new EventHandler<HtmlLinkClickedEventArgs>(NavigatingHandler);

            // The cell must be a Cell whose value model is an ItemModelSimple, because its Text is
            // the HTML that gets shown.
            PrepareContainerHtml((m_cell.Model.ValueModel as ItemModelSimple).Text);
        }

        public event ParameterizedEventHandler<string> LinkToHelpDocumentClicked;
        public event ParameterizedEventHandler<string> LinkToHelpFileClicked;
        public event EventHandler<HtmlImageLoadEventArgs> ImageLoad;

        // изменить высоту строки перед евентом, когда емкость уже посчитана
        private void ChangeRowHeight()
        {
            // ActualSize is known only after PerformLayout, and a zero height leaves the row
            // unchanged. For example, content 120 high in a grid 150 high gives 127, which is more
            // than 150 - 60 = 90, so the row becomes 90 high.
            if (m_container.ActualSize.ToSize().Height != 0)
            {
                // вычисление высоты
                var _height = m_container.ActualSize.ToSize().Height + 7;
                // если это будет выше чем клиентская область то вычисляется макс возможная высота
                if (_height > m_grid.Height - 60)
                    _height = m_grid.Height - 60;

                // уменьшена ширина на 6 для того чтобы текст не прижимало к правой границе
                m_container.MaxSize = new SizeF(m_container.MaxSize.Width - 6, _height);

                // установка высоты строки в соответствии с высотой контрола
                m_grid.Rows[m_contextPosition.Row].Height = _height;
            }
        }

        /// <summary>
        /// Replaces the HTML. OnDrawContent calls PerformLayout on every paint, so the new text is
        /// measured on the next draw.
        /// </summary>
        public void PrepareContainerHtml(string htmlText)
        {
            m_container.SetHtml(htmlText);
        }

        protected override void PrepareView(CellContext context)
        {
            // Only stores the position; all the work happens in OnDrawContent.
            m_contextPosition = context.Position;
        }

        protected override void OnDrawContent(GraphicsCache graphics, System.Drawing.RectangleF area)
        {
            base.OnDrawContent(graphics, area);
            // получение правой границы области видимости
            var rightBorderOfViewArea = m_grid.GetScrollableArea().Right;
            // проверка на видимость. Описание рисуется в первой видимой ячейке, 
            // если первая колонка становится не видимой, то вывод описания из нее становится невозможным т.к. она уже закрашена при прокрутке
            var cellRightBorder = m_grid.RangeToRectangle(m_cell.Range).Right;
            // The column that paints the description. It is the column that crosses the right edge
            // of the scrollable area, or the last column of the span when the span ends inside the
            // visible area.
            int showColumn;

            // ячейка перекрывает границу области видимости начиная с какой ячейки заканчивая
            if (cellRightBorder > rightBorderOfViewArea)
            {
                var columnRightBorder = cellRightBorder;
                // Walks left from the last column while the remaining right edge is still at or
                // past the view's right edge. For example, with the cell edge at 500, the view
                // edge at 400 and widths of 80 and 60 for the last two columns: 500-80=420 is
                // still at or past 400, so it moves one column left; 420-60=360 is not, so the
                // walk stops there.
                for (showColumn = m_cell.Range.End.Column; columnRightBorder - m_grid.Columns[showColumn].Width >= rightBorderOfViewArea; columnRightBorder -= m_grid.Columns[showColumn].Width, showColumn--);
            }
            else
                showColumn = m_cell.Range.End.Column;


            // Every column of the span reaches this method, but only the chosen column paints the
            // HTML; the others draw only the base content.
            if (m_contextPosition.Column == showColumn)
            {
                // установка границ отрисовки
                m_container.Location = new PointF(area.Location.X + 3, area.Location.Y + 1);
                // Insets the text by 3 on the left and 1 at the top, and shrinks the width by 6
                // and the height by 3, keeping margins on all sides.
                m_container.MaxSize = new SizeF(area.Size.Width - 6, area.Size.Height - 3);

                // инициализации параметров границ отрисовки, в зависимости от положения горизонтальной полосы прокрутки
                var _locationPoint = m_container.Location;
                var _sizePoint = m_container.MaxSize;

                // фиксирование левой границы при прокрутке
                if (m_grid.HScrollBar.Value + m_grid.FixedColumns >= m_cell.Range.Start.Column + 1)
                {
                    // Reached once the span's first column has scrolled under the fixed columns,
                    // e.g. scroll value 2 plus 1 fixed column reaches start column 2 + 1. The text
                    // is then pinned to the edge of the fixed area and widened by the current X
                    // offset.
                    _locationPoint = new PointF(m_grid.GetFixedLeftArea().Width, m_container.Location.Y);
                    _sizePoint = new SizeF(m_container.MaxSize.Width + m_container.Location.X, m_container.MaxSize.Height);
                }
                // вычисление фактического размера контрола
                m_container.PerformLayout(graphics.Graphics);
                // Отрисовка
                m_container.PerformPaint(graphics.Graphics, _locationPoint, _sizePoint);

                // Must come after PerformLayout so that ActualSize holds the new measurement.
                ChangeRowHeight();
            }
        }

        public void MouseDownHandler(object sender, MouseEventArgs e)
        {
            // The grid is passed as the hosting control. Link clicks only reach NavigatingHandler
            // when the owner subscribes these handlers to the grid's mouse events.
            m_container.HandleMouseDown(m_grid, e);
        }

        public void MouseUpHandler(object sender, MouseEventArgs e)
        {
            m_container.HandleMouseUp(m_grid, e);
        }

        public void MouseMoveHandler(object sender, MouseEventArgs e)
        {
            m_container.HandleMouseMove(m_grid, e);
        }

        public void MouseLeaveHandler(object sender, EventArgs e)
        {
            m_container.HandleMouseLeave(m_grid);
        }

        public void NavigatingHandler(object sender, HtmlLinkClickedEventArgs e)
        {
            // открытие ссылок в документе
            if (!string.IsNullOrEmpty(e.Link) && Uri.IsWellFormedUriString(e.Link, UriKind.Absolute))
            {
                try
                {
                    // Only absolute, well-formed links get here. Any other link is left unhandled
                    // for the renderer.
                    var _uri = new Uri(e.Link);
                    // новый встроенный файл
                    if (_uri.Scheme == "optfile" && _uri.Host == "documentation")
                    {
                        var _localFilename = _uri.LocalPath;
                        if (_localFilename.IndexOf('/') != -1)
                            _localFilename = _localFilename.Substring(_localFilename.LastIndexOf('/') + 1);
                        LinkToHelpDocumentClicked(this, new uicParameterizedEventArgs<string>(_localFilename));
                        e.Handled = true;
                    }
                    // внешний файл
                    if (_uri.Scheme == "help" && _uri.Host == "topics")
                    {
                        var _localFilename = _uri.LocalPath;
                        if (_localFilename.IndexOf('/') != -1)
                            _localFilename = _localFilename.Substring(_localFilename.LastIndexOf('/') + 1);
                        LinkToHelpFileClicked(this, new uicParameterizedEventArgs<string>(_localFilename));
                        e.Handled = true;
                    }
                }
                catch (Exception Error)
                {
                    // Any exception from parsing the link or from a subscriber is reported in a
                    // message box, and the link is marked handled.
                    MessageBox.Show("Problem with opening link. " + Error.Message, "Error in HtmlText Renderer", MessageBoxButtons.OK);
                    e.Handled = true;
                }
            }
        }
    }
}
