/// <summary>
/// One frame of a texture-packer sheet, handed to a TPFrameHolder. Nothing in the game reads a
/// frame's fields, so it holds none.
/// </summary>
public class TPFameInfo
{
}
