/*
 * Extension methods that list the relationship classes of a geodatabase object class or a
 * relationship collection, and find the class at the other end of each one. GetRelates supplies
 * GetRelatedClasses, which replaces table wrappers with their source table before comparing ends.
 * GetRelatesFromMap searches a map's standalone tables and layers instead of the class itself.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.AL
{
    public static class RelationshipUtilities
    {
        /// <summary>
        /// Takes relationship classes in any role; because the filter compares against "", a null
        /// forward label still passes.
        /// </summary>
        public static IEnumerable<IRelationshipClass> GetRelates ( this IObjectClass objectClass )
        {
            return objectClass.RelationshipClasses[esriRelRole.esriRelRoleAny]
                              .AsEnumerable()
                              .Where( x => x.ForwardPathLabel != "" );
        }

        public static IEnumerable<IObjectClass> GetRelatedClasses ( this IObjectClass objectClass )
        {
            return GetRelatedClasses( objectClass.GetRelates(), objectClass );
        }

        public static IEnumerable<IObjectClass> GetRelatedClasses ( IEnumerable<IRelationshipClass> relates, IObjectClass objectClass )
        {
            // The input class and both ends are replaced by their source table before the
            // comparison below, so wrapped and unwrapped forms of the same class can be matched.
            if ( objectClass is ITable ) objectClass = (IObjectClass)( (ITable)objectClass ).GetSourceTable();
            foreach ( var relate in relates )
            {
                IObjectClass originClass;
                IObjectClass destClass;
                try
                {
                    originClass = relate.OriginClass;
                    if ( originClass is ITable ) originClass = (IObjectClass)( (ITable)originClass ).GetSourceTable();
                    destClass = relate.DestinationClass;
                    if ( destClass is ITable ) destClass = (IObjectClass)( (ITable)destClass ).GetSourceTable();
                }
                catch ( COMException ex )
                {
                    Logger.Error( ex );
                    // A relate whose ends throw COMException is logged and skipped, so the result
                    // can be shorter than the input.
                    continue;
                }
                // The comparison is by reference; for a self-relationship where both ends are
                // objectClass, the result is objectClass itself.
                yield return originClass != objectClass ? originClass : destClass;
            }
        }

        public static IEnumerable<IRelationshipClass> GetRelates ( this IRelationshipClassCollection relationshipClassCollection )
        {
            if ( relationshipClassCollection == null )
            {
                throw new System.ArgumentNullException( "relationshipClassCollection" );
            }

            // A null collection argument throws, but a null RelationshipClasses property gives an
            // empty sequence.
            return relationshipClassCollection.RelationshipClasses?.AsEnumerable() ?? Enumerable.Empty<IRelationshipClass>();
        }

        #region IMap

        //For Map
        public static IEnumerable<IRelationshipClass> GetRelatesFromMap ( this IObjectClass objectClass, IMap map )
        {
            // Layers[null, true] returns layers of every type, including those nested in group
            // layers; the destination is compared by reference, with no source-table replacement.
            return
                map.GetStandaloneTables()
                   .OfType<IRelationshipClassCollection>()
                   .Concat( map.Layers[null, true]
                               .AsEnumerable()
                               .OfType<IRelationshipClassCollection>() )
                   .SelectMany( x => x.GetRelates() )
                   .Where( e => e.DestinationClass == objectClass );
        }

        #endregion
    }
}
