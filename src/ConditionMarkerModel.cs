/*
 * Builds the displayed text of a condition marker. It takes the base formatted text and, when
 * indents are enabled, adds eight spaces in front for each nesting level.
 */
namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Модель маркер условного вхождения
    /// </summary>
    public class ConditionMarkerModel : ItemModelSimple
    {
        public int Level { get; set; }

        /// <summary>
        /// Функция формирует отображаемый текст
        /// </summary>
        /// <param name="a_text"></param>
        /// <returns></returns>
        public override string FormatUiText(string a_text)
        {
            string statementText;

            statementText = base.FormatUiText(a_text);
            if (!ShowConditionIndents)
            {
                return statementText;
            }

            // Level 2 adds sixteen spaces, and a level of zero or below adds none.
            for (int i = Level; i > 0; i--)
            {
                statementText = "        " + statementText;
            }
            return statementText;
        }

        public bool ShowConditionIndents { get; set; }
    }
}
