/*
 * A composite control that pairs an AngleSelector with an integer text box limited to 0 to 360,
 * keeping each in step with the other. Angle and the colour properties pass straight through to
 * the selector. AngleChanged subscriptions are attached to the selector's own event.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObriNo.UI.Controls
{
	public class ExtendedAngleSelector : UserControl
	{
		#region Components

		private System.ComponentModel.IContainer components;
		private AngleSelector _angleSelector;
		private NumericTextBox _numericAngle;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._angleSelector = new AngleSelector();
			this._numericAngle = new NumericTextBox();
			this.SuspendLayout();
			// 
			// _angleSelector
			// 
			this._angleSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._angleSelector.Angle = 0;
			this._angleSelector.Location = new System.Drawing.Point(3, 3);
			this._angleSelector.Name = "_angleSelector";
			this._angleSelector.Size = new System.Drawing.Size(95, 95);
			this._angleSelector.TabIndex = 0;
			this._angleSelector.AngleChanged += new System.EventHandler(this.AngleChangedByAngleSelector);
			// 
			// _numericAngle
			// 
			this._numericAngle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._numericAngle.IntegerOnly = true;
			this._numericAngle.Location = new System.Drawing.Point(3, 104);
			this._numericAngle.MaxValue = 360;
			this._numericAngle.MinValue = 0;
			this._numericAngle.Name = "_numericAngle";
			this._numericAngle.Size = new System.Drawing.Size(95, 20);
			this._numericAngle.TabIndex = 1;
			this._numericAngle.Text = "0";
			this._numericAngle.Value = 0;
			this._numericAngle.ValueChanged += new System.EventHandler<System.EventArgs>(this.NumbericAngleChanged);
			// 
			// ExtendedAngleSelector
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this._numericAngle);
			this.Controls.Add(this._angleSelector);
			this.Name = "ExtendedAngleSelector";
			this.Size = new System.Drawing.Size(101, 128);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion Components

		public int Angle
		{
			get
			{
				return _angleSelector.Angle;
			}
			set
			{
				_angleSelector.Angle = value;
			}
		}

		public Color FillColor
		{
			get
			{
				return _angleSelector.FillColor;
			}
			set
			{
				_angleSelector.FillColor = value;
			}
		}

		public Color OutlineColor
		{
			get
			{
				return _angleSelector.OutlineColor;
			}
			set
			{
				_angleSelector.OutlineColor = value;
			}
		}

		public Color HandColor
		{
			get
			{
				return _angleSelector.HandColor;
			}
			set
			{
				_angleSelector.HandColor = value;
			}
		}

		public event EventHandler AngleChanged
		{
			add
			{
				_angleSelector.AngleChanged += value;
			}
			remove
			{
				_angleSelector.AngleChanged -= value;
			}
		}

		public ExtendedAngleSelector()
		{
			InitializeComponent();
		}

		private void NumbericAngleChanged(object sender, EventArgs e)
		{
			// Each sync handler writes only when the two values differ, so an update echoed back
			// by the other control stops instead of looping.
			if (Angle != (int)_numericAngle.Value)
			{
				Angle = (int)_numericAngle.Value;
			}
		}

		private void AngleChangedByAngleSelector(object sender, EventArgs e)
		{
			if (Angle != (int)_numericAngle.Value)
			{
				_numericAngle.Value = Angle;
			}
		}


	}
}
