/*
 * An identifier with a subtype and an untyped value, comparable with another identifier and
 * exposing its bridge form.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtUID
    {
        Int32 SubType { get; set; }

        Object Value { get; set; }

        bool Compare(IXtUID otherID);

        Object OriginalObject { get; }

        IXtUIDBridge Bridge { get; }

    }
}
