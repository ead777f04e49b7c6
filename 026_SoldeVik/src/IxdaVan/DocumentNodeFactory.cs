/*
 * Builds tree nodes from either a DocumentProperty or an existing DocumentInfoNode, choosing the
 * node class from the property's PropertyType. A DefinitionQuery property becomes a
 * DefinitionQueryNode with the message callback attached to RequestShowMessage, and any other type
 * becomes a plain DocumentInfoNode. In both overloads the returned node wraps a newly constructed
 * DocumentProperty built from the source and the change handler.
 */
using System;
using System.ComponentModel;
using System.Security.Policy;

namespace IxdaVan
{
    internal static class DocumentNodeFactory
    {
        public static SoldeVik.IxdaVan.Tools.MxdInfo.DocumentInfoNode CreateNode(SoldeVik.IxdaVan.Tools.MxdInfo.DocumentProperty documentProperty, PropertyChangedEventHandler handler = null, MessageCallback handler2 = null)
        {
            // Only the source is required; both handlers default to null.
            if (documentProperty == null)
                throw new ArgumentNullException("documentProperty");

            var propertyType = documentProperty.PropertyType;

            switch (propertyType)
            {
                case SoldeVik.IxdaVan.Tools.MxdInfo.MxdInfoPropertyType.DefinitionQuery:
                    var nd = new SoldeVik.IxdaVan.Tools.MxdInfo.DefinitionQueryNode(new SoldeVik.IxdaVan.Tools.MxdInfo.DocumentProperty(documentProperty, handler), handler);
                    // Adding a null callback leaves the event without subscribers, so handler2 can
                    // be omitted.
                    nd.RequestShowMessage += handler2;
                    return nd;
                default:
                    return new SoldeVik.IxdaVan.Tools.MxdInfo.DocumentInfoNode(new SoldeVik.IxdaVan.Tools.MxdInfo.DocumentProperty(documentProperty, handler), handler);
            }
        }

        public static SoldeVik.IxdaVan.Tools.MxdInfo.DocumentInfoNode CreateNode(SoldeVik.IxdaVan.Tools.MxdInfo.DocumentInfoNode documentProperty, PropertyChangedEventHandler handler = null, MessageCallback handler2 = null)
        {
            if (documentProperty == null)
                throw new ArgumentNullException("documentProperty");

            var propertyType = documentProperty.Value.PropertyType;

            switch (propertyType)
            {
                case SoldeVik.IxdaVan.Tools.MxdInfo.MxdInfoPropertyType.DefinitionQuery:
                    // Layer is taken from the source node, so a source whose value is
                    // DefinitionQuery must itself be a DefinitionQueryNode or this cast throws
                    // InvalidCastException.
                    var nd = new SoldeVik.IxdaVan.Tools.MxdInfo.DefinitionQueryNode(new SoldeVik.IxdaVan.Tools.MxdInfo.DocumentProperty(documentProperty.Value, handler), handler) { Layer = ((SoldeVik.IxdaVan.Tools.MxdInfo.DefinitionQueryNode)documentProperty).Layer };
                    nd.RequestShowMessage += handler2;
                    return nd;
                default:
                    return new SoldeVik.IxdaVan.Tools.MxdInfo.DocumentInfoNode(new SoldeVik.IxdaVan.Tools.MxdInfo.DocumentProperty(documentProperty.Value, handler), handler);
            }
        }

    }
}
