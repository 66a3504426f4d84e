/// <summary>
/// Receives an animation's name when it finishes or changes frame.
/// </summary>
public interface OSIAnimationController {
    void OnAnimationFinished(string animationName);
    void OnFrameChange(string animationName);
}
