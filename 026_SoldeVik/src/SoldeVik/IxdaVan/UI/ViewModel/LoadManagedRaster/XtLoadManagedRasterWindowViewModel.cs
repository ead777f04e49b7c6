/*
 * Holds the state of a window that loads a raster: the chosen dataset, a compression type and a
 * compression quality. SelectRasterCommand raises OpenRasterDialogRequested, and a non-null result
 * becomes Dataset, whose setter also notifies DatasetPath. HasQuality tells whether the selected
 * compression takes a quality value, which here is true for JPEG and JPEG_2000. The constructor
 * preselects the first compression type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel.LoadManagedRaster
{
    public class XtLoadManagedRasterWindowViewModel : XtBaseVM
    {
        private IXtRasterDataset _dataset;
        private EnumUIItem<RasterCompressionType> _compressionType;

        public event OpenRasterDialog OpenRasterDialogRequested;

        /// <summary>
        /// Starts at 75; it can be null, and changing it raises no notification.
        /// </summary>
        public int? CompressionQuality { get; set; } = 75;

        public XtLoadManagedRasterWindowViewModel()
        {
            CompressionTypes = EnumUIItem<RasterCompressionType>.Wrap(null);
            // First throws if CompressionTypes is empty.
            SelectedCompressionType = CompressionTypes.First();
        }

        public IXtRasterDataset Dataset
        {
            get { return _dataset; }
            internal set
            {
                // Notifies on every assignment, even when the value is the same.
                _dataset = value;
                OnPropertyChanged(nameof(Dataset));
                OnPropertyChanged(nameof(DatasetPath));
            }
        }

        public string DatasetPath
        {
            get { return Dataset?.Path; }
        }

        public bool IsEmpty
        {
            // True when there is no dataset or its path is null or whitespace.
            get { return string.IsNullOrWhiteSpace(DatasetPath); }
        }

        public IEnumerable<EnumUIItem<RasterCompressionType>> CompressionTypes { get; }

        public EnumUIItem<RasterCompressionType> SelectedCompressionType
        {
            get { return _compressionType; }
            set
            {
                _compressionType = value;
                OnPropertyChanged(nameof(SelectedCompressionType));
            }
        }

        public bool HasQuality
        {
            get
            {
                // Reads RealValue of the selected item, so the answer follows the current
                // selection, e.g. JPEG_2000 gives true and any type not listed gives false.
                switch (SelectedCompressionType.RealValue)
                {
                    case RasterCompressionType.JPEG:
                    case RasterCompressionType.JPEG_2000:
                        return true;
                }
                return false;
            }
        }

        private ICommand _selectRasterCommand;
        public ICommand SelectRasterCommand
        {
            get
            {
                return _selectRasterCommand
                       ?? (_selectRasterCommand = new RelayCommand(param =>
                       {
                           // A null result (cancelled, or no subscriber) and any exception from
                           // the handler both leave the current Dataset unchanged.
                           try
                           {
                               var result = OpenRasterDialogRequested?.Invoke();
                               if (result == null)
                                   return;
                               Dataset = result;
                           }
                           catch { }
                       }));
            }
        }
    }
}
