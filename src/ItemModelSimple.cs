/*
 * Holds a cell's raw text and a cached display string derived from it through FormatUiText, along
 * with a format string, a value string and an icon list. GetValue returns the raw text. SetValue
 * raises the grid controller's changing and changed notifications around updating Text.
 */
using System;
using DevAge.ComponentModel;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    public class ItemModelSimple : IValueModel
    {
        private string m_text = string.Empty;
        private string m_uiText = string.Empty;
        private string m_textFormat = string.Empty;
        private string m_value = string.Empty;
        private IconListModel m_flags = new IconListModel();

        /// <summary>
        /// Текст, храняющийся в ячейке
        /// </summary>
        public string Text
        {
            get { return m_text; }
            set 
            { 
                m_text = value;
                // UiText is recomputed only here, so changing TextFormat or a subclass setting
                // afterwards leaves UiText unchanged until Text is set again.
                m_uiText = FormatUiText(m_text);
            }
        }

        /// <summary>
        /// Текст для отображения
        /// </summary>
        public string UiText
        {
            get { return m_uiText; }
        }

        /// <summary>
        /// Функция формирует отображаемый текст
        /// </summary>
        /// <param name="a_text">Исходный текст</param>
        /// <returns>Текст, сформированный с учетом текущих параметров</returns>
        public virtual string FormatUiText(string a_text)
        {
            // With no format the text is shown unchanged. With a format such as "[{0}]", the text
            // "G1" becomes "[G1]".
            if (string.IsNullOrEmpty(TextFormat))
            {
                return a_text;
            }
            return string.Format(TextFormat, a_text);
        }

        /// <summary>
        /// Формат текста ячейки
        /// </summary>
        public string TextFormat
        {
            get { return m_textFormat; }
            set { m_textFormat = value; }
        }

        /// <summary>
        /// Ссылка на объект, отображаемый в ячейке
        /// </summary>
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// Набор индикаторов состояния объекта
        /// </summary>
        public IconListModel Flags
        {
            get { return m_flags; }
            set { m_flags = value; }
        }

        public object GetValue(CellContext cellContext)
        {
            return m_text;
        }

        public void SetValue(CellContext cellContext, object p_Value)
        {
            // Null is replaced by an empty string so that the ToString call below has an object to
            // work on.
            if (p_Value == null) p_Value = String.Empty;

            ValueEventArgs args = new ValueEventArgs(p_Value);
            // Notifications are skipped when the context has no grid, but the text is still
            // updated.
            if (cellContext.Grid != null)
                cellContext.Grid.Controller.OnValueChanging(cellContext, args);

            // Setting Text rather than the field keeps UiText in step with the new value.
            Text = args.Value.ToString();
            
            if (cellContext.Grid != null)
                cellContext.Grid.Controller.OnValueChanged(cellContext, EventArgs.Empty);
        }
    }
}
