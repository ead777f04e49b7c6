using System;
using System.IO;

namespace IxdaVan
{
  /// <summary>
  /// Utility class to do various file system tasks
  /// </summary>
  internal static class FileUtility
  {
    #region Methods
    public static void ForceDelete(string file)
    {
      if (File.Exists(file))
      {
        try
        {
          FileAttributes attributes = File.GetAttributes(file);
          if ((attributes & FileAttributes.ReadOnly) > 0)
          {
            // Remove the read only flag
            File.SetAttributes(file, attributes ^ FileAttributes.ReadOnly);
          }
          File.Delete(file);
        }
        catch (Exception)
        {
        }
      }
    }
    #endregion Methods
  }
}
