/// <summary>
/// A finger's state in TouchInfo. TouchManager marks a new touch Press and the judges test Began for
/// the frame the finger comes down, so the two names are one state.
/// </summary>
public enum TouchState
{
    Began,
    Press = Began,
    Stay,
    Release
}
