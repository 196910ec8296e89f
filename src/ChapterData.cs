/// <summary>
/// A chapter of a zone: its index (0 is the prologue, 4 the bonus chapter) and its levels.
/// </summary>
public class ChapterData
{
	public int Index;
	public LevelData[] Levels;
}
