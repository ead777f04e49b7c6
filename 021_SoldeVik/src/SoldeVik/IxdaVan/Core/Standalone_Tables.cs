namespace SoldeVik.IxdaVan.Core
{
    #region XtStandaloneTable ✓

    #endregion
}
