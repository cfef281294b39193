using System;
using System.Windows.Forms;

namespace CloudDictionaries
{
    /// <summary>
    /// A user dictionary, local or in the cloud, as the lists show it.
    /// </summary>
    public struct OBRIZODictionary
    {
        public string Name;
        public string Path;
        public DateTime Modified;
        public long Size;

        public ListViewItem ToListViewItem()
        {
            ListViewItem item = new ListViewItem(Name);
            item.SubItems.Add(Size.ToString());
            item.SubItems.Add(Modified.ToString());
            item.ToolTipText = Path;
            // The extension without its dot, which chooses the icon.
            item.Tag = System.IO.Path.GetExtension(Path).TrimStart('.');
            item.ImageKey = item.Tag.ToString().ToLower() == "voc" ? "VOC.png" : "DIC.png";
            return item;
        }
    }
}
