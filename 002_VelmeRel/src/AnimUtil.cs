/// <summary>
/// Where the HUD's fish-count animations report their clips; HudManager waits until a status reads
/// Ended. With no clip playing, as when nothing is drawn, a status reads Ended.
/// </summary>
public static class AnimUtil {
    public enum AnimationState {
        Playing,
        Ended
    }

    public static AnimationState AllFishAnimStatus = AnimationState.Ended;
    public static AnimationState NewFishAnimStatus = AnimationState.Ended;
}
