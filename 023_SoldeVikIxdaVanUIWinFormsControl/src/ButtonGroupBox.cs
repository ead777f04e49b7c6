/*
 * A flow panel that keeps only Button children and gives them all one square size: the largest
 * size that still lets every button fit in the padded client area. Added buttons are tracked in
 * _tools. Non-button controls are taken out again, and in design mode they are handed to the
 * parent. Changes to the size limits, the step, the padding or the panel's own size rerun
 * ResizeButtons. It searches sizes upward from the minimum in steps and applies the result to
 * every tracked button while layout is suspended.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
    public class ButtonGroupBox : FlowLayoutPanel
    {
        #region Fields

        /// <summary>
        /// Always square, because ResizeButtons sets both sides to the same value; the 256 set by
        /// the constructor is replaced on the first resize pass that finds a different size.
        /// </summary>
        private Size _buttonSize;
        private Padding _buttonMargin;
        private ushort _buttonMinSize = 16;
        private ushort _buttonMaxSize = 256;
        private ushort _buttonResizeStep = 16;

        /// <summary>
        /// The buttons whose size and margin this panel controls, kept in the order they were
        /// added.
        /// </summary>
        private readonly List<Button> _tools;

        #endregion

        #region Properties

        public ushort ButtonMinSize
        {
            get {return _buttonMinSize;}
            set
            {
                // Raising the minimum above the maximum pulls the maximum up with it, so the
                // search range is never empty.
                _buttonMinSize = value;
                if (_buttonMinSize > _buttonMaxSize)
                    _buttonMaxSize = _buttonMinSize;

                 ResizeButtons();
            }
        }

        public ushort ButtonMaxSize
        {
            get {return _buttonMaxSize;}
            set
            {
                // Lowering the maximum below the minimum drags the minimum down, the mirror of the
                // ButtonMinSize setter.
                _buttonMaxSize = value;
                if (_buttonMinSize > _buttonMaxSize)
                    _buttonMinSize = _buttonMaxSize;

                ResizeButtons();
            }
        }

        public ushort ButtonResizeStep
        {
            get {return _buttonResizeStep;}
            set
            {
                _buttonResizeStep = value;
                ResizeButtons();
            }
        }

        /// <summary>
        /// Read-only: it holds the result of the last ResizeButtons search, not a requested size.
        /// </summary>
        public Size ButtonSize
        {
            get { return _buttonSize; }
        }

        public Padding ButtonMargin
        {
            get {return _buttonMargin;}
            set
            {
                _buttonMargin = value;
                UpdateButtonsMargin();
            }
        }

        #endregion

        #region Constructor

        public ButtonGroupBox()
        {
            _tools = new List<Button>();

            _buttonMargin = new Padding(2);
            _buttonSize = new Size(256, 256);
        }

        #endregion

        #region Event handlers

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Buttons go into _tools and get the shared margin and size; any other control is
            // removed as soon as it is added.
            if (e.Control is Button)
                AddTool(e.Control as Button);
            else
            {
                Controls.Remove(e.Control);
                // In the designer, a non-button dropped here is moved to the parent instead of
                // being lost.
                if (DesignMode && Parent != null)
                    Parent.Controls.Add(e.Control);
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            // Only buttons are tracked, so other removals need no bookkeeping.
            if (!(e.Control is Button))
                return;
            _tools.Remove(e.Control as Button);
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            // Padding changes both the margins pushed to the buttons and the space left for them,
            // so both updates are needed.
            UpdateButtonsMargin();
            ResizeButtons();
        }
        
        protected override void OnResize(EventArgs eventargs)
        {
            // Buttons are resized before the base method raises Resize and runs layout, so the
            // flow layout places them at their new size.
            ResizeButtons();

            base.OnResize(eventargs);
        }

        #endregion

        private void AddTool(Button tool)
        {
            // The guard stops a button from being tracked twice when it passes through here more
            // than once.
            if (_tools.Contains(tool))
                return;

            _tools.Add(tool);
            tool.Margin = _buttonMargin;
            tool.Size = _buttonSize;

            Controls.Add(tool);

            ResizeButtons();
        }

        private void UpdateButtonsMargin()
        {
            foreach (var button in _tools)
            {
                button.Margin = _buttonMargin;
            }
        }

        private void ResizeButtons()
        {
            var padding = Padding;
            int resultSize = _buttonMinSize;

            var clientWidth = ClientSize.Width - (padding.Left + padding.Right);
            var clientHeight = ClientSize.Height - (padding.Top + padding.Bottom);
            
            var buttonSize = _buttonMinSize;
            while (buttonSize <= _buttonMaxSize)
            {
                resultSize = buttonSize;
                // How many buttons of this edge, plus margins, fit across and down; integer
                // division drops partial cells.
                var inLine = clientWidth / (buttonSize + _buttonMargin.Left + _buttonMargin.Right);
                var lines = clientHeight / (buttonSize + _buttonMargin.Top + _buttonMargin.Bottom);
                var totalInClientArea = inLine * lines;
                // Example: a 200x100 client, margins of 2, minimum 16, step 16, 10 buttons. Size
                // 16 fits 10x5=50, size 32 fits 5x2=10, size 48 fits 3x1=3<10, so the result steps
                // back to 32.
                if (totalInClientArea < _tools.Count)
                {
                    // If even the minimum size does not fit every button, the minimum is used
                    // anyway.
                    if (buttonSize == _buttonMinSize)
                        break;

                    resultSize = buttonSize - _buttonResizeStep;
                    break;
                }
                // If the loop leaves by passing the maximum, resultSize keeps the last size tried;
                // with min 16, max 40 and step 16 that is 32.
                buttonSize += _buttonResizeStep;
            }

            // Comparing only the width is enough because sizes are square; an unchanged size skips
            // touching the buttons.
            if (_buttonSize.Width == resultSize)
                return;

            _buttonSize = new Size(resultSize, resultSize);

            try
            {
                // Layout is suspended so the flow panel rearranges once after all buttons are
                // resized; finally resumes it even if a setter throws.
                SuspendLayout();
                foreach (var button in _tools)
                {
                    button.Size = _buttonSize;
                }
            }
            finally
            {
                ResumeLayout();
            }
        }
    }
}
