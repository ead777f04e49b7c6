/*
 * Event data pairing a raster dataset with a requested compression type and an optional quality;
 * the constructor checks and stores all three, and the private setters keep them read-only to
 * anyone receiving the event.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class RasterCompressionArgs : System.EventArgs
	{
		private IRasterDataset _RasterDataset;
		private esriRasterCompressionType _CompressionType;
		private int? _CompressionQuality;

		public RasterCompressionArgs(IRasterDataset value, esriRasterCompressionType compressionType, int ? compressionQuality) 
		{ 
			if (value == null)
			{ 
				throw new System.ArgumentNullException("value"); 
			}

			// Enum.IsDefined rejects any integer cast to the enum that matches no named member, so
			// a bad value fails here rather than later.
			if (!Enum.IsDefined(typeof(esriRasterCompressionType), compressionType))
			{ 
				throw new System.ComponentModel.InvalidEnumArgumentException("compressionType", (int)compressionType, typeof(esriRasterCompressionType));
			}

			Dataset = value;
			Compression = compressionType;
			// Quality is stored as given, with no range check, and null is accepted.
			CompressionQuality = compressionQuality;
		}

		public IRasterDataset Dataset { 
			get 
			{ 
				return _RasterDataset; 
			} 
			
			private set 
			{ 
				_RasterDataset = value; 
			} 
		}

		public esriRasterCompressionType Compression
		{
			get
			{
				return _CompressionType;
			}

			private set
			{ 
				_CompressionType = value;
			}
		}

		public int? CompressionQuality
		{
			get
			{
				return _CompressionQuality;
			}

			private set 
			{ 
				_CompressionQuality = value;
			}
		}
	}
}
