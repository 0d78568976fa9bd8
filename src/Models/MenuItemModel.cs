/*
 * Describes one menu entry; the constructor assigns image, label and details from its arguments in
 * order, and all stay settable afterward.
 */
namespace FenveDex.Models
{
    public class MenuItemModel
    {
        public MenuItemModel(string img, string label, string details)
        {
            this.menu_image = img;
            this.menu_label = label;
            this.menu_details = details;
        }

        public string menu_image { get; set; }
        public string menu_label { get; set; }
        public string menu_details { get; set; }
    }
}
