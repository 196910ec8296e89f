/// <summary>
/// A zone of the game: its chapters in order.
/// </summary>
public class ZoneData
{
	public ChapterData[] Chapters;
}
