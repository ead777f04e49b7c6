namespace App.Documents
{
    /// <summary>
    /// Values run 0 to 5 without gaps, so casting any int in that range yields a member.
    /// </summary>
    internal enum CompressionLevel
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        // The kinds of change a layout list reports, under the names its callers use.
        Add = Level0,
        Remove = Level1,
        Replace = Level2,
        Move = Level3,
        Reset = Level4,
        ItemDeleted = Reset,
        AddRange = Level5,
    }
}
