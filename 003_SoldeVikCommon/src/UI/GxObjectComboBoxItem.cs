using ESRI.ArcGIS.Catalog;
using System;
using System.Collections.Generic;
using System.Drawing;
using static ObriNo.UI.Controls.SmartComboBox;

using SoldeVik.Utils;


namespace SoldeVik.Common.UI
{
	/// <summary>
	/// Defined a <see cref="ComboBoxItem{T}"/> to handle <see cref="IGxObject"/> items.
	/// <para>
	///  An hierary of items is held by one of the items with <see cref="Level"/> = 0, which can be referenced
	///  by the property <see cref="Parent"/> of any other item in the hierarchy.
	/// </para>
	/// <para>The string presenting the item (returned by <see cref="IGxObject.Name"/>) 
	/// is held by the <see cref="ComboBoxItem{T}.Capture"/> property.</para>
	/// </summary>
	public class GxObjectComboBoxItem : ComboBoxItem<IGxObject>
	{
		private GxObjectComboBoxItem _parent;

		/// <summary>
		/// While a child is in this list, its _parent is this item.
		/// </summary>
		private readonly List<GxObjectComboBoxItem> _children = new List<GxObjectComboBoxItem>();

		public GxObjectComboBoxItem(IGxObject value) : base(value) {}

		public GxObjectComboBoxItem(IGxObject value, string capture) : base(value, capture) {}

		public GxObjectComboBoxItem(IGxObject value, string capture, Image image) : base(value, capture, image) {}

		public GxObjectComboBoxItem(IGxObject value, string capture, Image image, int level)
			: base(value, capture, image, level) {}

		public int ChildrenCount
		{
			get { return _children.Count; }
		}

		/// <summary>
		/// Represents the separator of levels on the item's <see cref="Path"/>, the value is 
		/// <code>System.Environment.NewLine</code>
		/// </summary>
		public static readonly string PathSeparator = Environment.NewLine;

		public GxObjectComboBoxItem Parent
		{
			get { return _parent; }
		}

		public string Path
		{
			get
			{
				var path = string.Empty;
				for (var node = this; node != null; node = node.Parent)
				{
					// The path is built from this node up to the root, each name prepended and
					// followed by the separator. With root "C:" and child "Data", the child's path
					// is "C:" + NewLine + "Data" + NewLine.
					path = node.Value.Name + PathSeparator + path;
				}

				return path;
			}
		}

		public void AddChild(GxObjectComboBoxItem child)
		{
			// A repeated add is ignored. Contains uses the list's default equality.
			if (_children.Contains(child))
			{
				return;
			}

			// The child's Level becomes one more than this item's Level.
			child.Level = Level + 1;
			child._parent = this;
			_children.Add(child);
		}

		public bool RemoveChild(GxObjectComboBoxItem child)
		{
			if (_children.Remove(child))
			{
				// Level is left unchanged here; only Remove() resets it to 0.
				child._parent = null;
				return true;
			}

			return false;
		}

		public void RemoveAllChildren()
		{
			// The children's Level values are not changed.
			foreach (var child in _children)
			{
				child._parent = null;
			}

			_children.Clear();
		}

		/// <summary>
		/// Removes the item from its <see cref="Parent"/>.
		/// <para>The Level of the item is resetted to 0.</para>
		/// </summary>
		public void Remove()
		{
			if (Parent != null)
			{
				Parent.RemoveChild(this);
				// Level is reset only when the item had a parent.
				Level = 0;
			}
		}

		/// <summary>
		/// Determines whether <paramref name="child"/> is a direct child of the item.
		/// </summary>
		/// <param name="child"></param>
		/// <returns></returns>
		public bool ContainsChild(GxObjectComboBoxItem child)
		{
			return this._children.Contains(child);
		}
		
		/// <summary>
		/// Finds and returns the child by searching for a matching <see cref="IGxObject.Name"/>
		/// <para>Return <see langword="null"/> if no matching is found.</para>
		/// </summary>
		/// <param name="childName"></param>
		/// <returns></returns>
		public GxObjectComboBoxItem FildChild(string childName)
		{
			// This is an ordinal, case-sensitive match that returns the first matching child.
			return this._children.Find(e => string.Equals(e.Value.Name, childName));
		}

		/// <summary>
		/// Finds and returns the child by searching for a matching <see cref="IGxObject"/>.
		/// <para>Return <see langword="null"/> if no matching is found.</para>
		/// </summary>
		/// <param name="child"></param>
		/// <returns></returns>
		public GxObjectComboBoxItem FildChild(IGxObject child)
		{
			// This matches by reference identity of the IGxObject, not by name.
			return this._children.Find(e => object.ReferenceEquals(e.Value, child));
		}		

	}
}
