using System;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using System.Windows.Forms;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Контроллер для обработки события окончания взаимодействия с редактором ячейки
    /// </summary>
    public class TextEditorController : ControllerBase
    {
        private CellTextChangedDelegate m_textChanged;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="a_textChanged">Делегат для обработки окончания взаимодействия с редактором ячейки</param>
        public TextEditorController(CellTextChangedDelegate a_textChanged)
        {
            m_textChanged = a_textChanged;
        }

        public override void OnValueChanged(CellContext sender, EventArgs e)
        {
            if (m_textChanged != null)
            {
                m_textChanged(sender);
            }
        }
    }
}
