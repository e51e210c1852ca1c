namespace FenraNo.Position
{
	/// <summary>
	/// Marks a key that names a position on screen, e.g. the anchor a step menu is placed at.
	/// </summary>
	public interface SiIPositionKey
	{
	}
}
