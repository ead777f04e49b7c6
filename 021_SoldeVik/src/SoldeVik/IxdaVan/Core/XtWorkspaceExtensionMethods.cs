/*
 * Extension methods that answer capability questions about the ArcObjects workspace held in an
 * IXtWorkspace's Bridge.Workspace: database limits, domains, supported field types, reserved field
 * names and the kind of workspace. The same file also holds a field-list check for dataset
 * creation, a helper that strips qualifiers from field names, and a path splitter. No state is
 * shared; each method reads the bridged workspace afresh. The limit getters turn a failed or
 * missing lookup into null, so callers should read null as "limit unknown" rather than "no limit".
 */
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using SoldeVik.Utils.AL;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
   public static class XtWorkspaceExtensionMethods
   {
      /// <summary>
      /// The exception handling covers only the database-info lookup. The hard cast to IWorkspace
      /// sits outside the try, so a bridged object that is not an IWorkspace still throws
      /// InvalidCastException to the caller.
      /// </summary>
      public static DbFieldsInfo GetFieldsInfo(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         IWorkspace workspace2 = (IWorkspace)workspace.Bridge.Workspace;
         try
         {
            return WorkspaceExtensions.GetDatabaseInfo(workspace2).FieldsInfo;
         }
         catch
         {
            return null;
         }
      }

      public static int? GetMaxFieldNameLength(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         IWorkspace workspace2 = (IWorkspace)workspace.Bridge.Workspace;
         int maxFieldNameLength;
         // Fast path: when TryGetMaxFieldNameLength succeeds, its value is returned and the
         // database-info lookup below is skipped.
         if (workspace2.TryGetMaxFieldNameLength(out maxFieldNameLength))
         {
            return maxFieldNameLength;
         }
         // Fallback: a null DbInfo or any exception from GetDatabaseInfo gives null.
         int? result;
         try
         {
            DbInfo databaseInfo = workspace2.GetDatabaseInfo();
            int? result2;
            if (databaseInfo == null)
            {
               result2 = default(int?);
            }
            else
            {
               result2 = databaseInfo.MaxFieldNameLength;
            }
            result = result2;
         }
         catch
         {
            result = default(int?);
         }
         return result;
      }

      /// <summary>
      /// Unlike the neighbouring limit getters, this one has no try/catch, so anything
      /// GetMaxFeatureClassNameLength throws reaches the caller.
      /// </summary>
      public static int? GetMaxTableOrFeatureClassNameLength(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         return ((IWorkspace)workspace.Bridge.Workspace).GetMaxFeatureClassNameLength();
      }

      /// <summary>
      /// Same pattern as the field-name fallback: the value comes from DbInfo, and a null DbInfo or
      /// a thrown exception gives null.
      /// </summary>
      public static int? GetMaxTextFieldLength(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         IWorkspace workspace2 = (IWorkspace)workspace.Bridge.Workspace;
         int? result;
         try
         {
            DbInfo databaseInfo = workspace2.GetDatabaseInfo();
            int? result2;
            if (databaseInfo == null)
            {
               result2 = default(int?);
            }
            else
            {
               result2 = databaseInfo.MaxTextFieldLength;
            }
            result = result2;
         }
         catch
         {
            result = default(int?);
         }
         return result;
      }

      /// <summary>
      /// The maximum number of fields is read from DbInfo, with null for a missing DbInfo or a
      /// failed lookup.
      /// </summary>
      public static int? GetMaxFieldCount(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         IWorkspace workspace2 = (IWorkspace)workspace.Bridge.Workspace;
         int? result;
         try
         {
            DbInfo databaseInfo = workspace2.GetDatabaseInfo();
            int? result2;
            if (databaseInfo == null)
            {
               result2 = default(int?);
            }
            else
            {
               result2 = databaseInfo.MaxFieldCount;
            }
            result = result2;
         }
         catch
         {
            result = default(int?);
         }
         return result;
      }

      public static IEnumerable<XtDomain> GetDomains(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         // The soft cast means a workspace without IWorkspaceDomains yields an empty sequence
         // rather than null or an exception.
         IWorkspaceDomains workspaceDomains = workspace.Bridge.Workspace as IWorkspaceDomains;
         IEnumerable<XtDomain> enumerable;
         if (workspaceDomains == null)
         {
            enumerable = null;
         }
         else
         {
            IEnumDomain domains = workspaceDomains.Domains;
            if (domains == null)
            {
               enumerable = null;
            }
            else
            {
               // The projection is deferred. ToXtDomain runs only as the caller enumerates, so
               // conversion errors surface during enumeration, not inside this method.
               enumerable = from x in domains.AsEnumerable()
                            select WorkspaceDomainManager.ToXtDomain(x);
            }
         }
         IEnumerable<XtDomain> enumerable2 = enumerable;
         if (enumerable2 == null)
         {
            enumerable2 = Enumerable.Empty<XtDomain>();
         }
         return enumerable2;
      }

      public static IEnumerable<XtFieldType> GetSupportedFieldTypes(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         IWorkspace workspace2 = (IWorkspace)workspace.Bridge.Workspace;
         // The branches are chosen first by the workspace's broad type and then by subtype checks.
         // A subtype that matches no check falls through to the final return.
         switch (workspace2.Type)
         {
            case esriWorkspaceType.esriFileSystemWorkspace:
               if (workspace2.IsShapefileWorkspace())
               {
                  // Shapefiles get every XtFieldType except Blob, GlobalID, Raster, GUID and XML.
                  return from x in Enum.GetValues(typeof(XtFieldType)).Cast<XtFieldType>()
                         where (x != XtFieldType.Blob && x != XtFieldType.GlobalID && x != XtFieldType.Raster && x != XtFieldType.GUID && x != XtFieldType.XML)
                         select x;
               }
               if (workspace2.IsInMemoryWorkspace())
               {
                  return from x in Enum.GetValues(typeof(XtFieldType)).Cast<XtFieldType>()
                         where x != XtFieldType.XML
                         select x;
               }
               break;
            case esriWorkspaceType.esriLocalDatabaseWorkspace:
               if (workspace2.IsFileGdbWorkspace() || workspace2.IsPersonalGdbWorkspace())
               {
                  return from x in Enum.GetValues(typeof(XtFieldType)).Cast<XtFieldType>()
                         where x != XtFieldType.XML
                         select x;
               }
               break;
            case esriWorkspaceType.esriRemoteDatabaseWorkspace:
               if (workspace2.IsSdeWorkspace())
               {
                  return from x in Enum.GetValues(typeof(XtFieldType)).Cast<XtFieldType>()
                         where x != XtFieldType.XML
                         select x;
               }
               break;
         }
         // Every path other than shapefiles, including unrecognised workspaces, yields every field
         // type except XML.
         return from x in Enum.GetValues(typeof(XtFieldType)).Cast<XtFieldType>()
                where x != XtFieldType.XML
                select x;
      }

      /// <summary>
      /// Counts OID fields and "attribute" fields, meaning any field that is neither OID nor
      /// Geometry. At least one OID is required. A shapefile target also needs at least one
      /// attribute field. Example: {OID, Shape} gives oidCount 1 and num2 0, so false for a
      /// shapefile and true elsewhere. {Shape, NAME} gives false for every target.
      /// </summary>
      public static bool IsEnoughFieldsToCreateNewDataset(this IXtFields fields, IXtWorkspace targetWorkspace)
      {
         if (fields == null)
         {
            throw new ArgumentNullException("fields");
         }
         if (targetWorkspace == null)
         {
            throw new ArgumentNullException("targetWorkspace");
         }
         int oidCount = 0;
         int num2 = 0;
         using (IEnumerator<IXtField> enumerator = fields.GetEnumerator())
         {
            while (enumerator.MoveNext())
            {
               IXtField current = enumerator.Current;
               if (current.Type == XtFieldType.OID)
               {
                  oidCount++;
               }
               else if (current.Type != XtFieldType.Geometry)
               {
                  num2++;
               }
            }
         }
         // The hard cast runs only after the fields have been counted. It throws if the target's
         // bridged object is not an IWorkspace.
         IWorkspace workspace = (IWorkspace)targetWorkspace.Bridge.Workspace;
         if (oidCount > 0)
         {
            if (workspace.IsShapefileWorkspace())
            {
               return num2 > 0;
            }
            return true;
         }
         return false;
      }

      public static bool SupportsFieldType(this IXtWorkspace workspace, XtFieldType fieldType)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         // Undefined enum values, for example a cast integer, are rejected before any workspace
         // inspection.
         if (!Enum.IsDefined(typeof(XtFieldType), fieldType))
         {
            throw new InvalidEnumArgumentException("fieldType", (int)fieldType, typeof(XtFieldType));
         }
         IWorkspace workspace2 = (IWorkspace)workspace.Bridge.Workspace;
         switch (workspace2.Type)
         {
            case esriWorkspaceType.esriFileSystemWorkspace:
               if (workspace2.IsShapefileWorkspace())
               {
                  // This relies on the declaration order of XtFieldType. It returns true for every
                  // member whose underlying value is at most Geometry's, so reordering the enum
                  // changes what shapefiles accept.
                  return fieldType <= XtFieldType.Geometry;
               }
               if (workspace2.IsInMemoryWorkspace())
               {
                  return fieldType != XtFieldType.XML;
               }
               break;
            case esriWorkspaceType.esriLocalDatabaseWorkspace:
               if (workspace2.IsFileGdbWorkspace() || workspace2.IsPersonalGdbWorkspace())
               {
                  return fieldType != XtFieldType.XML;
               }
               break;
            case esriWorkspaceType.esriRemoteDatabaseWorkspace:
               if (workspace2.IsSdeWorkspace())
               {
                  return fieldType != XtFieldType.XML;
               }
               break;
         }
         // Workspaces not matched by the checks above are reported as supporting no field type.
         // GetSupportedFieldTypes instead gives these workspaces every type except XML.
         return false;
      }

      public static bool IsFieldNameReserved(this IXtWorkspace workspace, string fieldName)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         if (fieldName == null)
         {
            throw new ArgumentNullException("fieldName");
         }
         // The null check comes first so that null raises ArgumentNullException. Empty or
         // whitespace-only names raise ArgumentException.
         if (string.IsNullOrWhiteSpace(fieldName))
         {
            throw new ArgumentException("Field name cannot be empty", "fieldName");
         }
         // Only the broad workspace type is used, so every file-system workspace, in-memory ones
         // included, is checked against shapefile naming rules.
         switch (((IWorkspace)workspace.Bridge.Workspace).Type)
         {
            case esriWorkspaceType.esriFileSystemWorkspace:
               return !FieldExtensionMethods.IsShapefileFieldNameValid(fieldName);
            case esriWorkspaceType.esriLocalDatabaseWorkspace:
               return !FieldExtensionMethods.IsLocalGdbFieldNameValid(fieldName);
            case esriWorkspaceType.esriRemoteDatabaseWorkspace:
               return !FieldExtensionMethods.IsSdeFieldNameValid(fieldName);
            // Other workspace types treat every name as allowed.
            default:
               return false;
         }
      }

      /// <summary>
      /// Renames each field in place to its unqualified column name. The fields are changed
      /// directly; no copy is made.
      /// </summary>
      public static void UnqualifyFieldNames(this IXtFields fields, IXtWorkspace workspace)
      {
         if (fields == null)
         {
            throw new ArgumentNullException("fields");
         }
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         // Soft cast: without ISQLSyntax, every field goes straight to the dot-splitting fallback.
         ISQLSyntax iSQLSyntax = workspace.Bridge.Workspace as ISQLSyntax;
         char[] array = new char[] { '.' };
         using (IEnumerator<IXtField> enumerator = fields.GetEnumerator())
         {
            while (enumerator.MoveNext())
            {
               IXtField current = enumerator.Current;
               // OriginalObject must be an IField, or the cast throws and stops the loop partway,
               // leaving earlier fields already renamed.
               IField iField = (IField)current.OriginalObject;
               string name = null;
               try
               {
                  if (iSQLSyntax != null)
                  {
                     string text;
                     string text2;
                     string text3;
                     // Only the last out value, the column name, is kept. Any exception from the
                     // parse is swallowed, which leaves name null so the fallback below applies.
                     iSQLSyntax.ParseColumnName(iField.Name, out text, out text2, out text3, out name);
                  }
               }
               catch
               {
               }
               // The fallback takes the segment after the last dot. Example: "owner.parcels.AREA"
               // splits into three parts and becomes "AREA". A name with no dot comes back
               // unchanged.
               if (string.IsNullOrEmpty(name))
               {
                  name = iField.Name.Split(array).LastOrDefault<string>();
               }
               current.Name = name;
            }
         }
      }

      /// <summary>
      /// The Is*Wks and Is*Geodatabase predicates use a soft cast. A bridged object that is not an
      /// IWorkspace returns false here, where the other methods in this class would throw.
      /// </summary>
      public static bool IsInMemoryWks(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         IWorkspace workspace2 = workspace.Bridge.Workspace as IWorkspace;
         if (workspace2 == null)
         {
            return false;
         }
         return workspace2.IsInMemoryWorkspace();
      }

      public static bool IsShapefileWks(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         IWorkspace workspace2 = workspace.Bridge.Workspace as IWorkspace;
         if (workspace2 == null)
         {
            return false;
         }
         return workspace2.IsShapefileWorkspace();
      }

      public static bool IsPersonalGeodatabase(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         IWorkspace workspace2 = workspace.Bridge.Workspace as IWorkspace;
         if (workspace2 == null)
         {
            return false;
         }
         return workspace2.IsPersonalGdbWorkspace();
      }

      public static bool IsFileGeodatabase(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         IWorkspace workspace2 = workspace.Bridge.Workspace as IWorkspace;
         if (workspace2 == null)
         {
            return false;
         }
         return workspace2.IsFileGdbWorkspace();
      }

      public static bool IsSDE(this IXtWorkspace workspace)
      {
         if (workspace == null)
         {
            throw new ArgumentNullException("workspace");
         }
         IWorkspace workspace2 = workspace.Bridge.Workspace as IWorkspace;
         if (workspace2 == null)
         {
            return false;
         }
         return workspace2.IsSdeWorkspace();
      }

      /// <summary>
      /// Splits only at Path.DirectorySeparatorChar, not the alternate separator. Example with '\\'
      /// as separator: "C:\\data\\roads.shp" gives ("C:\\data", "roads.shp"). A path containing no
      /// separator returns (path, "").
      /// </summary>
      public static Tuple<string, string> SplitPathByLastSeparator(this string path)
      {
         int index = path.LastIndexOf(Path.DirectorySeparatorChar);
         if (index < 0)
         {
            return new Tuple<string, string>(path, string.Empty);
         }
         string directory = path.Substring(0, index);
         // When the directory part ends with the looked-up string, the separator removed by the
         // split is put back on the directory.
         if (directory.EndsWith(StringLookup.GetMessage("", 63597)))
         {
            directory = directory + Path.DirectorySeparatorChar.ToString();
         }
         // A trailing separator gives an empty name. For example, "C:\\data\\" gives an empty
         // second item.
         string name = path.Substring(index + 1);
         return new Tuple<string, string>(directory, name);
      }
   }
}
