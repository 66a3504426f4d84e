/// <summary>
/// Bundles a spritesheet path with X and Y offsets, all three set by the constructor.
/// </summary>
public class GentelmanSpritesheet {

    public string Path;
    public float OffsetX;
    public float OffsetY;

    public GentelmanSpritesheet(string path, float offsetX, float offsetY) {
        Path = path;
        OffsetX = offsetX;
        OffsetY = offsetY;
    }
}
