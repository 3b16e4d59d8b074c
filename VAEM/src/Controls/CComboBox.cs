/*
 * Provides a drop-down-list combo box of strings (no free text entry) with helpers that select an
 * item by value and fall back to the first entry.
 */
using System.Windows.Forms;

namespace VAEM.Controls
{
    class CComboBox : ComboBox
    {
        public CComboBox() : base()
        {
            Font = PropertyHelper.FONT_NORMAL;
            Width = PropertyHelper.SIZE_CONTROL.Width;
            FlatStyle = FlatStyle.Standard;
            ForeColor = PropertyHelper.COLOR_TEXT;
            BackColor = PropertyHelper.COLOR_NORMAL;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public string GetSelectedItem()
        {
            // SelectedItem is null when nothing is selected, and calling ToString on it then
            // throws.
            return SelectedItem.ToString();
        }

        public void SelectItem(string item)
        {
            for (int index = 0; index < Items.Count; index++)
            {
                if (Items[index].Equals(item))
                {
                    SelectedIndex = index;
                    return;
                }
            }

            // When no item equals the value, the first item is selected, so the list must hold at
            // least one item.
            SelectedIndex = 0;
        }

        public void AddItem(string item)
        {
            AddItem(item, Items.Count);
            // Each append resets the selection to the first item, so after AddRange the first item
            // is selected.
            SelectedIndex = 0;
        }

        public void AddItem(string item, int pos)
        {
            Items.Insert(pos, item);
        }

        public void AddRange(string[] items)
        {
            for (int index = 0; index < items.Length; index++)
            {
                AddItem(items[index]);
            }
        }

        public void Clear()
        {
            Items.Clear();
        }
    }
}
