namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    ///     This interface encompasses all areas in soldevik. It is used to provide a bridge between 
    ///     an abstract area and the platform neutral version. By Naming the entities the same, any utility
    ///     code that requires a geometry parameter can make use of the xt abstraction without changing 
    ///     the requirements of the entity that the method was designed for. 
    ///     
    /// </summary>
    public interface IXtArea
    {
        /// <summary>
        ///     The area of this exclusive area. 
        /// </summary>
        double Area { get; }



        /// <summary>
        ///    The Center of the exlusive area.   
        ///    
        /// </summary>
        XtPoint Centroid { get; }



        /// <summary>
        ///    The suggested placement point for a label.
        /// </summary>
        XtPoint LabelPoint {get;}



        /// <summary>
        ///    Query the center point of the geometry, and store it in a given point.
        /// </summary>
        void QueryCentroid(XtPoint Center);



        /// <summary>
        ///    Store the label point in the given label point.
        /// </summary>
        void QueryLabelPoint(XtPoint LabelPoint);

    }
}
