/// <summary>
/// Mutable value type holding four integer vertex indices named one to four.
/// </summary>
public struct SpriteVertexIndex
{
    public int one;

    public int two;

    public int three;

    public int four;
}
