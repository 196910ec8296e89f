/// <summary>
/// One level of a chapter and the challenge it sets; the challenge's lower-cased name picks the
/// pause menu's challenge text.
/// </summary>
public class LevelData
{
	public enum Challenges { Training, Sneaky, Showoff, Speedy, Risky, Heroic, Bonus, Butterflies, Bully, Greedy, Clever }
	
	public Challenges Challenge;
}
