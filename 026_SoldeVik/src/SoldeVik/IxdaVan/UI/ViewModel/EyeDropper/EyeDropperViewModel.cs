/*
 * Holds the color shown by the eye dropper and offers select, edit and save commands that do no
 * work themselves but raise events for a host to handle, with edit and save passing along the
 * current Color. All three commands are unavailable while Tool.IsHooked is true. OnColorChanged
 * turns a System.Drawing color from the tool into a WPF color, and Dispose detaches that handler
 * from the tool's two color events.
 */
using System;
using System.Windows.Input;

namespace SoldeVik.IxdaVan.UI.ViewModel.EyeDropper
{
    public class EyeDropperViewModel : XtBaseVM, IDisposable
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so the availability checks and
        /// Dispose all refer to the same picker instance.
        /// </summary>
        public global::IxdaVan.ScreenColorPicker Tool { get; }
        public EyeDropperViewModel()
        {
            Tool = new global::IxdaVan.ScreenColorPicker();
        }

        #region binding-properties

        System.Windows.Media.Color _color;
        /// <summary>
        /// SetProperty stores the value in _color and notifies bindings; OnColorChanged writes
        /// through here.
        /// </summary>
        public System.Windows.Media.Color Color { get => _color; set => SetProperty(ref _color, value); }

        ICommand _selectCommand;
        public event EventHandler RequestSelectColor;
        public ICommand SelectCommand
        {
            get
            {
                // Built lazily on first read and cached, so every binding gets the same command
                // object; the second lambda makes it unavailable while the tool is hooked.
                if (_selectCommand == null)
                    _selectCommand = new Common.RelayCommand(
                        _ =>
                        {
                            RequestSelectColor?.Invoke(this, EventArgs.Empty);
                        },
                        _ => !Tool.IsHooked
                    );
                return _selectCommand;
            }
        }
        ICommand _editCommand;
        public event EventHandler<System.Windows.Media.Color> RequestEditColor;
        public ICommand EditCommand
        {
            get
            {
                // Same lazy, cached pattern; the Color sent is whatever is current at the moment
                // the command runs.
                if (_editCommand == null)
                    _editCommand = new Common.RelayCommand(
                        _ =>
                        {
                            RequestEditColor?.Invoke(this, Color);
                        },
                        _ => !Tool.IsHooked
                    );
                return _editCommand;
            }
        }
        ICommand _saveCommand;
        public event EventHandler<System.Windows.Media.Color> RequestSaveColor;
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                    _saveCommand = new Common.RelayCommand(
                        _ =>
                        {
                            RequestSaveColor?.Invoke(this, Color);
                        },
                        _ => !Tool.IsHooked
                    );
                return _saveCommand;
            }
        }

        public event EventHandler RequestHelp;
        public int HelpId => 16710;
        public void ShowHelp()
        {
            // The event is raised before the help topic is opened, so listeners run first.
            RequestHelp?.Invoke(this, EventArgs.Empty);
            global::IxdaVan.HelpService.Instance.ShowHelpTopicById(null, HelpId);
        }
        #endregion


        private void OnColorChanged(object sender, System.Drawing.Color newColor)
        {
            // Alpha is copied unchanged; only red, green and blue pass through GetColor.
            Color = System.Windows.Media.Color.FromArgb(newColor.A, GetColor(newColor.R), GetColor(newColor.G), GetColor(newColor.B));
        }

        private byte GetColor(byte colorComponent)
        {
            // Values 128 to 254 are raised by one, e.g. 200 becomes 201, while 0 to 127 and 255
            // stay as they are, so the result never passes 255.
            if (colorComponent > 127 && colorComponent < 255)
                return (byte)(colorComponent + 1);
            return colorComponent;
        }

        #region IDispose
        private bool _isDisposed = false;
        protected virtual void Dispose(bool disposing)
        {
            // Makes every Dispose call after the first do nothing.
            if (!_isDisposed)
            {
                // Handlers are detached only when disposing is true, not when called with false.
                if (disposing)
                {
                    Tool.ColorChanged -= OnColorChanged;
                    Tool.ColorSelected -= OnColorChanged;
                }

                _isDisposed = true;
            }
        }
        public void Dispose()
        {
            // Dieser Code wird hinzugefügt, um die Dispose-Methode korrekt zu implementieren.
            Dispose(true);

        }
        #endregion
    }
}
