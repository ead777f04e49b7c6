/*
 * Holds the general KML export settings as properties that raise PropertyChanged only when a value
 * actually changes. Each setter first compares the new value with its backing field, so assigning
 * the current value again notifies no one. The two string properties also treat values that differ
 * only in letter case as unchanged. All notifications go through one private helper that passes
 * the property name as a literal string.
 */
using System;
using System.ComponentModel;
using KmlImageFormat = SoldeVik.Utils.Configurator.Configs.KmlImgFormat;

namespace BriteTra.ExportToKml
{
    /// <summary>
    /// 通用的 KML 匯出選項
    /// </summary>
    public sealed class KmlCommonOptions : INotifyPropertyChanged
    {
        /// <summary>
        /// This and the other flags start as false until a setter runs.
        /// </summary>
        private bool _extrude;

        private bool _showLabels;

        private bool _createFolders;

        private bool _useBound;

        private bool _bySelection;

        /// <summary>
        /// Both field-name strings start empty rather than null, so their getters return "" before
        /// any assignment.
        /// </summary>
        private string _labelField = string.Empty;

        private string _classField = string.Empty;

        /// <summary>
        /// Starts at the enum's default value until ImageFormat is set.
        /// </summary>
        private KmlImageFormat _imageFormat;

        /// <summary>
        /// 是否做要素拉升
        /// </summary>
        public bool Extrude
        {
            get { return _extrude; }
            set
            {
                if (_extrude != value)
                {
                    _extrude = value;
                    // The literal must match the property name exactly, or listeners filtering by
                    // name will miss the change; renaming the property requires updating this
                    // string.
                    OnPropertyChanged("Extrude");
                }
            }
        }

        /// <summary>
        /// 是否顯示標籤
        /// </summary>
        public bool ShowLabels
        {
            get { return _showLabels; }
            set
            {
                if (_showLabels != value)
                {
                    _showLabels = value;
                    OnPropertyChanged("ShowLabels");
                }
            }
        }

        /// <summary>
        /// 是否依地圖框架建立資料夾
        /// </summary>
        public bool CreateFolders
        {
            get { return _createFolders; }
            set
            {
                if (_createFolders != value)
                {
                    _createFolders = value;
                    OnPropertyChanged("CreateFolders");
                }
            }
        }

        /// <summary>
        /// 是否使用現有圖形的範圍匯出
        /// </summary>
        public bool UseBound
        {
            get { return _useBound; }
            set
            {
                if (_useBound != value)
                {
                    _useBound = value;
                    OnPropertyChanged("UseBound");
                }
            }
        }

        /// <summary>
        /// 是否依選取項目匯出
        /// </summary>
        public bool BySelection
        {
            get { return _bySelection; }
            set
            {
                if (_bySelection != value)
                {
                    _bySelection = value;
                    OnPropertyChanged("BySelection");
                }
            }
        }

        /// <summary>
        /// 標籤欄位
        /// </summary>
        public string LabelField
        {
            get { return _labelField; }
            set
            {
                // An ordinal, case-insensitive comparison: changing "Name" to "NAME" keeps the old
                // casing and raises nothing. Assigning null while the field holds "" does count as
                // a change, because null and "" are not equal here.
                if (!string.Equals(_labelField, value, StringComparison.OrdinalIgnoreCase))
                {
                    _labelField = value;
                    OnPropertyChanged("LabelField");
                }
            }
        }

        /// <summary>
        /// 分類欄位
        /// </summary>
        public string ClassField
        {
            get { return _classField; }
            set
            {
                // Same case-insensitive rule as LabelField, so a case-only edit is silently
                // ignored.
                if (!string.Equals(_classField, value, StringComparison.OrdinalIgnoreCase))
                {
                    _classField = value;
                    OnPropertyChanged("ClassField");
                }
            }
        }

        /// <summary>
        /// 影像匯出格式
        /// </summary>
        public KmlImageFormat ImageFormat
        {
            get { return _imageFormat; }
            set
            {
                if (_imageFormat != value)
                {
                    _imageFormat = value;
                    OnPropertyChanged("ImageFormat");
                }
            }
        }

        /// <summary>
        /// 屬性有變更時發生
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a subscriber that is removed between the
            // null check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
