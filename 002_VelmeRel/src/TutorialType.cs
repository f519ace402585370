/// <summary>
/// Two tutorial kinds, named like the bird's two controls: jump and fly.
/// </summary>
public enum TutorialType {
    Jump,
    Fly
}
