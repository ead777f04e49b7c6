/*
 * View model for a yes/no prompt about fixing the data sources of the map document whose path it
 * holds. Each of its two commands records the answer in FixDataSources and then raises
 * RequestClose to signal that a choice was made. StoreAnswer and CheckDataSource carry extra
 * settings alongside the answer.
 */
using System;
using System.Windows.Input;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel.ChangeDatasources
{
    public class XtAutoFixDataSourceVM : XtBaseVM
    {
        private ICommand _fixNowCommand;
        private ICommand _dontFixCommand;
        private bool _storeAnswer;

        public event EventHandler RequestClose;

        public XtAutoFixDataSourceVM(string mapDocumentPath)
        {
            MapDocumentPath = mapDocumentPath;
        }

        public ICommand FixNowCommand
        {
            get
            {
                // The command is created on first read and cached, so every binding gets the same
                // instance. The answer is set before RequestClose is raised, so a handler that
                // reads FixDataSources already sees the choice.
                return _fixNowCommand ?? (_fixNowCommand = new RelayCommand(_ =>
                {
                    FixDataSources = true;
                    RequestClose?.Invoke(this, EventArgs.Empty);
                }));
            }
        }

        public ICommand DontFixCommand
        {
            get
            {
                return _dontFixCommand ?? (_dontFixCommand = new RelayCommand(_ =>
                {
                    FixDataSources = false;
                    RequestClose?.Invoke(this, EventArgs.Empty);
                }));
            }
        }

        /// <summary>
        /// Stays null until either command runs, which lets a reader tell "no choice made" apart
        /// from an explicit yes or no.
        /// </summary>
        public bool? FixDataSources { get; set; }

        public string MapDocumentPath { get; set; }

        public bool StoreAnswer
        {
            get { return _storeAnswer; }
            set
            {
                // Raises no notification when the value is unchanged.
                if (value == _storeAnswer)
                    return;
                _storeAnswer = value;
                OnPropertyChanged(nameof(StoreAnswer));
            }
        }

        public AutoCheckDataSourceType CheckDataSource { get; set; }
    }
}
