// Stand-in for the 2D Toolkit (tk2d) static sprite component: a tk2dBaseSprite, nothing more is used.
public class tk2dSprite : tk2dBaseSprite
{
}
