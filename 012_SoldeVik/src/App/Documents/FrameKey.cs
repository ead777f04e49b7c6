/*
 * Gives each frame an identity made of a Guid and a name, with an optional map frame attached.
 * Equality and the hash code use both the Guid and the name, so the instance can serve as a
 * dictionary or set key.
 */
namespace App.Documents
{
	using System;
	using System.Diagnostics;
	using ESRI.ArcGIS.Carto;

	[DebuggerDisplay("Name = {Name}, Key={Key}")]
	internal class FrameKey : IEquatable<FrameKey>
	{
		private Guid key;

		private IMapFrame mapFrame;

		public FrameKey() : this(string.Empty)
		{
		}

		/// <summary>
		/// A new Guid is generated here, so two keys built from the same name are never equal.
		/// </summary>
		public FrameKey(string name) : this(name, Guid.NewGuid())
		{
		}

		private string name = string.Empty;

		public FrameKey(string name, Guid key)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			this.name = name;
			Key = key;
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				// Setting an equal name does nothing, but a different name changes the hash code,
				// so don't rename a key while it sits in a hashed collection.
				if (string.Equals(name, value))
				{
					return;
				}
				name = value;
			}
		}

		public Guid Key
		{
			get
			{
				return key;
			}
			private set
			{
				key = value;
			}
		}

		public IMapFrame MapFrame
		{
			get
			{
				return mapFrame;
			}
			set
			{
				mapFrame = value;
			}
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as FrameKey);
		}

		public override int GetHashCode()
		{
			// The name can't be null here, because the constructor and setter both reject null.
			return Key.GetHashCode() ^ (name ?? string.Empty).GetHashCode();
		}

		public virtual bool Equals(FrameKey other)
		{
			if (object.ReferenceEquals(null, other))
			{
				return false;
			}
			if (object.ReferenceEquals(this, other))
			{
				return true;
			}
			// The map frame is ignored, so equality depends only on the Guid and an ordinal name
			// comparison.
			if (!Key.Equals(other.Key))
			{
				return false;
			}
			return string.Equals(name, other.name);
		}
	}
}
