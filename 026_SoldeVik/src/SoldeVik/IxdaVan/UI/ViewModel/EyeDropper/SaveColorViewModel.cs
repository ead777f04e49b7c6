/*
 * Prepares a color for saving to the library: the name defaults to its components, e.g.
 * RGB(10,20,30) gives "R10G20B30", and Save hands Name and Category to the provider built from
 * that color; Category stays null unless set.
 */
using System.Windows.Media;
using SoldeVik.IxdaVan.Tools.Utils;

namespace SoldeVik.IxdaVan.UI.ViewModel.EyeDropper
{
    public class SaveColorViewModel : XtBaseVM
    {
        private Tools.Utils.XtColorSelectorProvider _colorSelector;
        public SaveColorViewModel(Color color)
        {
            _colorSelector = new Tools.Utils.XtColorSelectorProvider(color);
            Name = $"R{color.R}G{color.G}B{color.B}";
        }

        public string Name { get; set; }
        public string Category { get; set; }
        public string[] Categories => _colorSelector.Categories;
        public void Save()
        {
            _colorSelector.SaveColor(Name, Category);
        }
    }
}
