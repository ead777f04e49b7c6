/*
 * Reports and cancels drawing, with an optional timer interval.
 */
namespace SoldeVik.Utils.AL
{
    public interface IDrawingStatus
    {
        void CancelDrawing();
        bool Drawing { get; }
        int? TimerInterval { get; }
    }
}
