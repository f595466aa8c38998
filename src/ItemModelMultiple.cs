namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Модель элемента, состоящая из нескольких моделей
    /// </summary>
    public class ItemModelMultiple : ItemModelSimple
    {
        private ItemListModel m_subItems = new ItemListModel();

        public ItemListModel SubItems
        {
            get { return m_subItems; }
            set { m_subItems = value; }
        }
    }
}
