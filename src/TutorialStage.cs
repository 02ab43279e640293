/// <summary>
/// Tutorial stages, listed from start through selecting, spreading and connecting, to finished.
/// </summary>
public enum TutorialStage
{
    BeginState,
    SelectItem,
    SpreadItem,
    ConnectItems,
    ExtraPoints,
    Finished
}
