namespace DorbeLia.AL
{
    /// <summary>
    /// The property of a SoldeVikAction that changed (written from its callers). The favourites view reads the
    /// favourite flag's change as Favorite, which SoldeVikAction raises as IsFavorite.
    /// </summary>
    public enum SoldeVikActionPropertyType
    {
        Enabled,
        IsFavorite,
        Favorite = IsFavorite,
        RaiseCount,
        LastCallRaise,
        Visibility
    }
}
