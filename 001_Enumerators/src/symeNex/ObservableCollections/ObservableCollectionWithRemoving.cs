/*
 * Records every item leaving the list, by single removal or by clearing, in DeletedItems before
 * the base list drops it. Nothing here empties DeletedItems, so it grows until the caller clears
 * it.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace symeNex.ObservableCollections
{
    /// <summary>
    /// Lista ligada que guarda os itens removidos (DeletedItems), para serem apagados ao gravar
    /// </summary>
    public class ObservableCollectionWithRemoving<T> : BindingList<T>
    {
        public List<T> DeletedItems { get; } = new List<T>();

        public ObservableCollectionWithRemoving() : base()
        {
        }

        public ObservableCollectionWithRemoving(IList<T> list_) : base(list_ ?? new List<T>())
        {
        }

        protected override void RemoveItem(int index)
        {
            // Read before removal, while index still points at the item.
            DeletedItems.Add(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            DeletedItems.AddRange(this);
            base.ClearItems();
        }
    }
}
