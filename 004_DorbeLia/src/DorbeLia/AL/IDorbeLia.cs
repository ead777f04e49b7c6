namespace DorbeLia.AL
{
    /// <summary>
    /// A view that lists the actions of the DorbeLiaManager (written from its callers: the manager and the dockable window).
    /// </summary>
    public interface IDorbeLia
    {
        string Name { get; }

        bool Visible { get; }

        void Show();

        void Hide();

        void AddAction(SoldeVikAction action, string groupName);

        void LoadSettings();

        void SaveSettings();
    }
}
