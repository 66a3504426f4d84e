/// <summary>
/// Main-menu button type, adding nothing to SimpleButton.
/// </summary>
public class MainMenuButton : SimpleButton
{
}
