// Stand-in for the third-party ImageComboBox control, which no package serves: a combo box that
// draws each item's image from its ImageList beside the item's text.
using System.Drawing;
using System.Windows.Forms;

namespace ImageComboBox
{
    public class ImageComboBox : ComboBox
    {
        public ImageList ImageList { get; set; }
        public int Indent { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                ImageComboBoxItem item = Items[e.Index] as ImageComboBoxItem;
                int x = e.Bounds.Left + (item == null ? 0 : Indent * item.IndentLevel);
                if (item != null && ImageList != null && item.ImageIndex >= 0 && item.ImageIndex < ImageList.Images.Count)
                {
                    ImageList.Draw(e.Graphics, x, e.Bounds.Top + (e.Bounds.Height - ImageList.ImageSize.Height) / 2, item.ImageIndex);
                    x += ImageList.ImageSize.Width + 4;
                }
                TextRenderer.DrawText(e.Graphics, Items[e.Index].ToString(), (item != null && item.Font != null) ? item.Font : e.Font,
                    new Rectangle(x, e.Bounds.Top, e.Bounds.Right - x, e.Bounds.Height), e.ForeColor, TextFormatFlags.VerticalCenter);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }

    public class ImageComboBoxItem
    {
        public Font Font { get; set; }
        public string Image { get; set; }
        public int ImageIndex { get; set; }
        public int IndentLevel { get; set; }
        public object Item { get; set; }
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
