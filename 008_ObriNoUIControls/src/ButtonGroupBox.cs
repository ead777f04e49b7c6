/*
 * Flow panel that accepts only buttons and gives them all one square size: the largest step
 * between a minimum and a maximum at which every button still fits in the client area. Added
 * controls pass through OnControlAdded, where buttons are tracked in a list and other controls are
 * removed or, in the designer, handed to the parent. Changes to the size limits, the step, the
 * padding or the panel's own size all call ResizeButtons, which recomputes the shared size and
 * applies it to each tracked button. Margin changes are copied to every button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ObriNo.UI.Controls
{
    public class ButtonGroupBox : FlowLayoutPanel
    {
        private Size _buttonSize;
        private Padding _buttonMargin;
        private ushort _buttonMinSize;
        private ushort _buttonMaxSize;
        private ushort _buttonResizeStep;
        private readonly List<Button> _tools;

        public ushort ButtonMinSize
        {
            get
            {
                return _buttonMinSize;
            }
            set
            {
                _buttonMinSize = value;

                // Keeps the minimum at or below the maximum by raising the maximum along with it.
                if (_buttonMinSize > _buttonMaxSize)
                    _buttonMaxSize = _buttonMinSize;

                ResizeButtons();
            }
        }

        public ushort ButtonMaxSize
        {
            get
            {
                return _buttonMaxSize;
            }
            set
            {
                _buttonMaxSize = value;

                if (_buttonMinSize > _buttonMaxSize)
                    _buttonMinSize = _buttonMaxSize;

                ResizeButtons();
            }
        }

        public ushort ButtonResizeStep
        {
            get 
            {
                return _buttonResizeStep; 
            }
            set
            {
                _buttonResizeStep = value;

                ResizeButtons();
            }
        }

        public Size ButtonSize
        {
            get
            {
                return _buttonSize;
            }
        }

        public Padding ButtonMargin
        {
            get
            {
                return _buttonMargin;
            }
            set
            {
                _buttonMargin = value;

                UpdateButtonsMargin();
            }
        }

        public ButtonGroupBox()
        {
            _buttonMinSize = 16;
            _buttonMaxSize = 256;
            _buttonResizeStep = 16;
            _tools = new List<Button>();

            _buttonMargin = new Padding(2);
            // Starting value only; the first ResizeButtons call replaces it with the computed fit.
            _buttonSize = new Size(256, 256);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            if (e.Control is Button)
            {
                AddTool(e.Control as Button);
            }
            else
            {
                // Non-button controls never stay in the panel; in the designer they move to the
                // parent instead.
                Controls.Remove(e.Control);

                if (DesignMode && Parent != null)
                    Parent.Controls.Add(e.Control);
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            if (e.Control is Button)
                _tools.Remove(e.Control as Button);
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);

            UpdateButtonsMargin();
            ResizeButtons();
        }

        protected override void OnResize(EventArgs eventargs)
        {
            // Buttons are resized before the base handler runs, so layout and Resize subscribers
            // see the new sizes.
            ResizeButtons();

            base.OnResize(eventargs);
        }

        private void AddTool(Button tool)
        {
            // A button that is already tracked is ignored, so each button is sized and counted
            // once.
            if(_tools.Contains(tool))
                return;

            _tools.Add(tool);

            tool.Margin = _buttonMargin;
            tool.Size = _buttonSize;

            Controls.Add(tool);

            ResizeButtons();
        }

        private void UpdateButtonsMargin()
        {
            foreach (Button tool in _tools)
            {
                tool.Margin = _buttonMargin;
            }
        }

        private void ResizeButtons()
        {
            Padding borderMargin = Padding;
            int newSize = _buttonMinSize;

            int clientWidth = ClientSize.Width - (borderMargin.Left + borderMargin.Right);
            int clientHeigth = ClientSize.Height - (borderMargin.Top + borderMargin.Bottom);

            // Tries square sizes from the minimum upward by the step and stops before the first
            // size that gives fewer cells than there are buttons. Example: a 100x100 client area
            // after padding, a margin of 2 on every side, min 16, step 16 and 10 buttons: 16 gives
            // 5x5 = 25 cells, 32 gives 2x2 = 4 < 10, so the size is 16. If even the minimum fails,
            // the minimum is kept; if no size fails, the last size tried is used.
            for (int i = _buttonMinSize; i <= _buttonMaxSize; i += _buttonResizeStep)
            {
                newSize = i;

                int countX = clientWidth / (i + _buttonMargin.Left + _buttonMargin.Right);
                int countY = clientHeigth / (i + _buttonMargin.Top + _buttonMargin.Bottom);

                if (countX * countY < _tools.Count)
                {
                    if(i == _buttonMinSize)
                        break;

                    newSize = i - _buttonResizeStep;
                    break;
                }
            }

            // Sizes are always square, so comparing the width is enough to skip unchanged work.
            if (_buttonSize.Width == newSize)
                return;

            _buttonSize = new Size(newSize, newSize);

            try
            {
                SuspendLayout();

                foreach (Button tool in _tools)
                {
                    tool.Size = _buttonSize;
                }
            }
            finally
            {
                ResumeLayout();
            }
        }
    }
}
