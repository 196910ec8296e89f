/*
 * Holds the latest value reported for each named game counter in a static dictionary and, in a
 * batch, turns those values into achievement reports through Unity's Social API. Callers record
 * values with CheckForAchievement and later call BatchUpdateAchievements. That method matches each
 * name against fixed targets, posts a one-time unlock guarded by a PlayerPrefs flag, posts
 * progress while the value is at or below its target, then clears the dictionary and runs the
 * final check. The final check reads counters directly from CritterEscape rather than from the
 * dictionary, and it only sets a PlayerPrefs flag. Both posting methods send a percentage from 0
 * to 100.
 */
using UnityEngine;
using System.Collections.Generic;

/**********
ACHIEVEMENTS MANAGER SCRIPT
***********/

public class AchievementsManager : MonoBehaviour
{
	//New
	public static Dictionary<string, int> AchievmentUpdateList = new Dictionary<string, int>();
	
	//Add achievement to check for
	public static void CheckForAchievement(string type, int val)
	{
		// Recording replaces rather than adds. Calling with ("CagesOpened", 12) and then
		// ("CagesOpened", 15) before a batch leaves 15, so only the newest value per name reaches
		// the next BatchUpdateAchievements. The value is compared to targets as a running total,
		// not as an increment.
		if(AchievmentUpdateList.ContainsKey(type))
		{
			AchievmentUpdateList[type] = val;
		}
		else
		{
			AchievmentUpdateList.Add(type, val);
		}
	}
	
	//Run through all achievements and try to update them
	//New - Batch Updater
	public static void BatchUpdateAchievements()
	{
		// The dictionary must not change while this loop runs, because its enumerator throws
		// InvalidOperationException on modification; nothing called inside the loop touches it.
		foreach(KeyValuePair<string, int> entry in AchievmentUpdateList)
		{
			string type = entry.Key;
			int val = entry.Value;

			// Each case follows the same rule: unlock once the counter reaches the target, then post
			// progress while it is at or below the target.
			switch(type)
			{
			// An unlock fires when the batch sees 50 or 500 or more, so a counter that skips past a
			// target between batches still unlocks it.
			case "WelkGuardsKOd":
				//Achievement Unlocks
				if ((val >= 50) && (PlayerPrefs.GetInt("AC6") == 0))
				{
					// The flag is set before posting, so the unlock posts at most once for this
					// PlayerPrefs store even when later batches still see 50 or more. The post's
					// outcome is not checked, so the flag stays set either way.
					PlayerPrefs.SetInt("AC6", 1);
					PostAchievement("2836138755", true, "On Guard Completed", true);
				}
				// Progress is posted only up to the target. With val 20 this sends 20 / 50.0 =
				// 0.4, which PostAchievementProgress scales to 40. At exactly 50 both the unlock
				// and a 100 percent progress post go out, and above 50 progress posting stops.
				// Dividing by 50.0 rather than 50 avoids integer division, which would yield 0
				// below the target.
				if (val <= 50)
					PostAchievementProgress("2836138755", val / 50.0, val + " of 50 Welk Guards KO'd");
			
				// This is a second tier on the same counter. At val 120 the first tier is past its
				// target and silent, while this one posts 120 / 500.0 = 0.24, reported as 24.
				if ((val >= 500) && (PlayerPrefs.GetInt("AC7") == 0))
				{
					PlayerPrefs.SetInt("AC7", 1);
					PostAchievement("2836229007", true, "Welk Schmelk Completed", true);
				}
				if (val <= 500)
					PostAchievementProgress("2836229007", val / 500.0, val + " of 500 Welk Guards KO'd");
			break;
			// Same two tiers of 50 and 500 as above, counted the other way, with flags AC8 and
			// AC9.
			case "KOdByWelkGuard":
				if ((val >= 50) && (PlayerPrefs.GetInt("AC8") == 0))
				{
					PlayerPrefs.SetInt("AC8", 1);
					PostAchievement("2836204127", true, "Maroon Crush Completed", true);
				}
				if (val <= 50)
					PostAchievementProgress("2836204127", val / 50.0, val + " of 50 times KO'd by Welk Guards");

				if ((val >= 500) && (PlayerPrefs.GetInt("AC9") == 0))
				{
					PlayerPrefs.SetInt("AC9", 1);
					PostAchievement("2836203365", true, "Batons of Fun Completed", true);
				}
				if (val <= 500)
					PostAchievementProgress("2836203365", val / 500.0, val + " of 500 times KO'd by Welk Guards");
			break;
			
			// From here each case has one target checked against its own PlayerPrefs flag, except
			// the two Guardamaton counters; this one unlocks at 100.
			case "ScientistsAlerted":
				if ((val >= 100) && (PlayerPrefs.GetInt("AC10") == 0))
				{
					PlayerPrefs.SetInt("AC10", 1);
					PostAchievement("2835997645", true, "Freak Out! Completed", true);
				}
				if (val <= 100)
					PostAchievementProgress("2835997645", val / 100.0, val + " of 100 Scientists Alerted");
			break;
			
			case "ScientistsKOd":
				if ((val >= 100) && (PlayerPrefs.GetInt("AC11") == 0))
				{
					PlayerPrefs.SetInt("AC11", 1);
					PostAchievement("2836235012", true, "Slip and Fall Completed", true);
				}
				if (val <= 100)
					PostAchievementProgress("2836235012", val / 100.0, val + " of 100 Scientists KO'd");
			break;
			
			case "CagesOpened":
				if ((val >= 100) && (PlayerPrefs.GetInt("AC12") == 0))
				{
					PlayerPrefs.SetInt("AC12", 1);
					PostAchievement("2836153492", true, "Mucksmith", true);
				}
				if (val <= 100)
					PostAchievementProgress("2836153492", val / 100.0, val + " of 100 cages opened");
			break;
			
			case "CrittersSacrificed":
				if ((val >= 100) && (PlayerPrefs.GetInt("AC13") == 0))
				{
					PlayerPrefs.SetInt("AC13", 1);
					PostAchievement("2836230153", true, "Muck Martyrs Completed", true);
				}
				if (val <= 100)
					PostAchievementProgress("2836230153", val / 100.0, val + " of 100 rescue critters sacrificed");
			break;
			
			case "CrittersRescued":
				if ((val >= 100) && (PlayerPrefs.GetInt("AC14") == 0))
				{
					PlayerPrefs.SetInt("AC14", 1);
					PostAchievement("2836132309", true, "Mighty Muck Completed", true);
				}
				if (val <= 100)
					PostAchievementProgress("2836132309", val / 100.0, val + " of 100 critters rescued");
			break;
			
			case "KOdByOozePit":
				if ((val >= 50) && (PlayerPrefs.GetInt("AC15") == 0))
				{
					PlayerPrefs.SetInt("AC15", 1);
					PostAchievement("2836218183", true, "Dunk-a-Muck Completed", true);
				}
				if (val <= 50)
					PostAchievementProgress("2836218183", val / 50.0, val + " of 50 descents into Ooze Pits");
			break;
			
			// Target 200: val 150 posts 150 / 200.0 = 0.75, shown as 75.
			case "KOdByTCB":
				if ((val >= 200) && (PlayerPrefs.GetInt("AC16") == 0))
				{
					PlayerPrefs.SetInt("AC16", 1);
					PostAchievement("2836052609", true, "Muck Detected Completed", true);
				}
				if (val <= 200)
					PostAchievementProgress("2836052609", val / 200.0, val + " of 200 zaps by TCB");
			break;
			
			case "KOdByFirePit":
				if ((val >= 50) && (PlayerPrefs.GetInt("AC17") == 0))
				{
					PlayerPrefs.SetInt("AC17", 1);
					PostAchievement("2836236430", true, "Crispy Critter Completed", true);
				}
				if (val <= 50)
					PostAchievementProgress("2836236430", val / 50.0, val + " of 50 burns by Fire Pit");
			break;
			
			
			// Two tiers of 30 and 300, flagged AC18 and AC19; the final check needs only the lower
			// tier.
			case "GuardamatonsKOd":
				if ((val >= 30) && (PlayerPrefs.GetInt("AC18") == 0))
				{
					PlayerPrefs.SetInt("AC18", 1);
					PostAchievement("2836291024", true, "Hunks of Junk Completed", true);
				}
				if (val <= 30)
					PostAchievementProgress("2836291024", val / 30.0, val + " of 30 Guardamaton KOs");

				if ((val >= 300) && (PlayerPrefs.GetInt("AC19") == 0))
				{
					PlayerPrefs.SetInt("AC19", 1);
					PostAchievement("2836224624", true, "Robot Wrecker Completed", true);
				}
				if (val <= 300)
					PostAchievementProgress("2836224624", val / 300.0, val + " of 300 Guardamaton KOs");
			break;
			
			case "KOdByGuardamaton":
				if ((val >= 30) && (PlayerPrefs.GetInt("AC20") == 0))
				{
					PlayerPrefs.SetInt("AC20", 1);
					PostAchievement("2836057670", true, "Hammer Time Completed", true);
				}
				if (val <= 30)
					PostAchievementProgress("2836057670", val / 30.0, val + " of 30 KOs by Guardamaton");
			
				if ((val >= 300) && (PlayerPrefs.GetInt("AC21") == 0))
				{
					PlayerPrefs.SetInt("AC21", 1);
					PostAchievement("2836283209", true, "Smashed Muck Completed", true);
				}
				if (val <= 300)
					PostAchievementProgress("2836283209", val / 300.0, val + " of 300 KOs by Guardamaton");
			break;
			
			case "KOdByLaserGrid":
				if ((val >= 100) && (PlayerPrefs.GetInt("AC22") == 0))
				{
					PlayerPrefs.SetInt("AC22", 1);
					PostAchievement("2836162472", true, "Laser Tagged Completed", true);
				}
				if (val <= 100)
					PostAchievementProgress("2836162472", val / 100.0, val + " of 100 shocks by Laser Grid");
			break;
			
			case "RampagePickupsCollected":
				if ((val >= 250) && (PlayerPrefs.GetInt("AC23") == 0))
				{
					PlayerPrefs.SetInt("AC23", 1);
					PostAchievement("2836274346", true, "Easy Being Green Completed", true);
				}
				if (val <= 250)
					PostAchievementProgress("2836274346", val / 250.0, val + " of 250 Rampage pickups collected");
			break;
			
			case "GhostPickupsCollected":
				if ((val >= 200) && (PlayerPrefs.GetInt("AC24") == 0))
				{
					PlayerPrefs.SetInt("AC24", 1);
					PostAchievement("2836266386", true, "Invisible Hand Completed", true);
				}
				if (val <= 200)
					PostAchievementProgress("2836266386", val / 200.0, val + " of 200 Ghost pickups collected");
			break;
			
			// PlayerPrefs keys are not assigned in case order: this case uses AC27, while the two
			// cases after it use AC25 and AC26. A renamed key reads 0, which loses the stored
			// unlock state and lets the unlock post again.
			case "WelkHatPickupsCollected":
				if ((val >= 100) && (PlayerPrefs.GetInt("AC27") == 0))
				{
					PlayerPrefs.SetInt("AC27", 1);
					PostAchievement("2836276879", true, "Sharp Dressed Completed", true);
				}
				if (val <= 100)
					PostAchievementProgress("2836276879", val / 100.0, val + " of 100 Welk Uniforms collected");
			break;
			
			case "FlashPickupsCollected":
				if ((val >= 150) && (PlayerPrefs.GetInt("AC25") == 0))
				{
					PlayerPrefs.SetInt("AC25", 1);
					PostAchievement("2836211751", true, "Super-Charged Completed", true);
				}
				if (val <= 150)
					PostAchievementProgress("2836211751", val / 150.0, val + " of 150 Flash pickups collected");
			break;
			
			case "GaseousPickupsCollected":
				if ((val >= 100) && (PlayerPrefs.GetInt("AC26") == 0))
				{
					PlayerPrefs.SetInt("AC26", 1);
					PostAchievement("2836221705", true, "Too Many Tacos Completed", true);
				}
				if (val <= 100)
					PostAchievementProgress("2836221705", val / 100.0, val + " of 100 Gaseous pickups collected");
			break;
			
			// Largest target, 1500: val 300 posts 300 / 1500.0 = 0.2, shown as 20.
			case "TotalPickupsCollected":
				if ((val >= 1500) && (PlayerPrefs.GetInt("AC28") == 0))
				{
					PlayerPrefs.SetInt("AC28", 1);
					PostAchievement("2836354023", true, "Deep Pockets Completed", true);
				}
				if (val <= 1500)
					PostAchievementProgress("2836354023", val / 1500.0, val + " of 1500 total pickups collected");
			break;
			
			case "AlarmsCanceledByPickups":
				if ((val >= 25) && (PlayerPrefs.GetInt("AC29") == 0))
				{
					PlayerPrefs.SetInt("AC29", 1);
					PostAchievement("2836255917", true, "Sound Off Completed", true);
				}
				if (val <= 25)
					PostAchievementProgress("2836255917", val / 25.0, val + " of 25 alarms silenced by pickup");
			break;
			
			// Smallest target, 10, so each recorded escape moves progress by 10 percent.
			case "EscapeAlertedGuardByPickup":
				if ((val >= 10) && (PlayerPrefs.GetInt("AC30") == 0))
				{
					PlayerPrefs.SetInt("AC30", 1);
					PostAchievement("2836290880", true, "Close Call Completed", true);
				}
				if (val <= 10)
					PostAchievementProgress("2836290880", val / 10.0, val + " of 10 escapes using pickup");
			break;
			
			case "SwitchesHit":
				if ((val >= 100) && (PlayerPrefs.GetInt("AC31") == 0))
				{
					PlayerPrefs.SetInt("AC31", 1);
					PostAchievement("2836305402", true, "Button Masher Completed", true);
				}
				if (val <= 100)
					PostAchievementProgress("2836305402", val / 100.0, val + " of 100 switches hit");
			break;
			
			case "KOdEnemiesWithTraps":
				if ((val >= 100) && (PlayerPrefs.GetInt("AC32") == 0))
				{
					PlayerPrefs.SetInt("AC32", 1);
					PostAchievement("2836356157", true, "Twinkle Toes Completed", true);
				}
				if (val <= 100)
					PostAchievementProgress("2836356157", val / 100.0, val + " of 100 enemy KOs by trap");
			break;
			
			case "KOdByTraps":
				if ((val >= 250) && (PlayerPrefs.GetInt("AC33") == 0))
				{
					PlayerPrefs.SetInt("AC33", 1);
					PostAchievement("2836170519", true, "Reckless Completed", true);
				}
				if (val <= 250)
					PostAchievementProgress("2836170519", val / 250.0, val + " of 250 critter KOs by trap");
			break;
			
			// Uses AC35, while the following LevelsReplayed case uses AC34; each key stays tied to
			// its own achievement.
			case "TotalButterfliesCollected":
				if ((val >= 100) && (PlayerPrefs.GetInt("AC35") == 0))
				{
					PlayerPrefs.SetInt("AC35", 1);
					PostAchievement("2836287564", true, "Flutter By Completed", true);
				}
				if (val <= 100)
					PostAchievementProgress("2836287564", val / 100.0, val + " of 100 butterflies caught");
			break;
			
			case "LevelsReplayed":
				if ((val >= 50) && (PlayerPrefs.GetInt("AC34") == 0))
				{
					PlayerPrefs.SetInt("AC34", 1);
					PostAchievement("2839944102", true, "Deja Vu Completed", true);
				}
				if (val <= 50)
					PostAchievementProgress("2839944102", val / 50.0, val + " of 50 levels finished and replayed");
			break;
			
			// Names with no case are only logged. Because the dictionary is cleared after the
			// loop, their values are dropped rather than kept for a later batch, and a misspelled
			// name passed to CheckForAchievement lands here.
			default:
				Debug.Log("Logging Unknown Achievement: " + type);
				break;
			}
		}
		// Clearing after every batch means each recorded value is posted once; a counter not
		// recorded again before the next batch is not re-posted. The Clear must come after the
		// loop, since clearing during enumeration throws.
		AchievmentUpdateList.Clear();
		
		//Final Achievement Check
		CheckForFinalAchievement();
	}
	
	//Check for final achievement
	public static void CheckForFinalAchievement()
	{
		//Final Achievement Unlock
		if (PlayerPrefs.GetInt("AC36") == 0)
		{
			//Check every requirement of the final achievement
			bool CollectedAllButterflies = (CritterEscape.TotalButterfliesCollected >= 100);
			// As with the per-counter unlocks, overshooting a threshold still counts.
			bool CollectedAllPickups = (CritterEscape.TotalPickupsCollected >= 1500);
			// Welk Guard KOs in both directions need the upper 500 tier here, so their lower-tier
			// unlocks alone do not satisfy the final check.
			bool KOdAllWelkGuardsEnough = (CritterEscape.WelkGuardsKOd >= 500);
			bool KOdByWelkGuardEnough = (CritterEscape.KOdByWelkGuard >= 500);
			bool ScientistsAlertedEnough = (CritterEscape.ScientistsAlerted >= 100);
			bool ScientistsKOdEnough = (CritterEscape.ScientistsKOd >= 100);
			bool CagesOpenedEnough = (CritterEscape.CagesOpened >= 100);
			bool CrittersSacrificedEnough = (CritterEscape.CrittersSacrificed >= 100);
			bool CrittersRescuedEnough = (CritterEscape.CrittersRescued >= 100);
			bool KOdByOozePitEnough = (CritterEscape.KOdByOozePit >= 50);
			bool KOdByTCBEnough = (CritterEscape.KOdByTCB >= 200);
			bool KOdByFirePitEnough = (CritterEscape.KOdByFirePit >= 50);
			// The Guardamaton counters need only their lower target of 30, not 300.
			bool GuardamatonsKOdEnough = (CritterEscape.GuardamatonsKOd >= 30);
			bool KOdByGuardamatonEnough = (CritterEscape.KOdByGuardamaton >= 30);
			bool KOdByLaserGridEnough = (CritterEscape.KOdByLaserGrid >= 100);
			bool RampagePickupsCollectedEnough = (CritterEscape.RampagePickupsCollected >= 250);
			bool GhostPickupsCollectedEnough = (CritterEscape.GhostPickupsCollected >= 200);
			bool WelkHatPickupsCollectedEnough = (CritterEscape.WelkHatPickupsCollected >= 100);
			bool FlashPickupsCollectedEnough = (CritterEscape.FlashPickupsCollected >= 150);
			bool GaseousPickupsCollectedEnough = (CritterEscape.GaseousPickupsCollected >= 100);
			bool AlarmsCanceledByPickupsEnough = (CritterEscape.AlarmsCanceledByPickups >= 25);
			bool EscapeAlertedGuardByPickupEnough = (CritterEscape.EscapeAlertedGuardByPickup >= 10);
			bool SwitchesHitEnough = (CritterEscape.SwitchesHit >= 100);
			bool KOdEnemiesWithTrapsEnough = (CritterEscape.KOdEnemiesWithTraps >= 100);
			bool KOdByTrapsEnough = (CritterEscape.KOdByTraps >= 250);
			bool LevelsReplayedEnough = (CritterEscape.LevelsReplayed >= 50);
			// GetAchievementCount must equal 324 exactly. Any other value, higher or lower, fails
			// this requirement and blocks AC36 even when every counter test passes.
			bool AllAchievementsAreComplete = (CritterEscape.GetAchievementCount() == 324);
		
			// All 27 requirements must hold at once. When they do, only the AC36 PlayerPrefs flag
			// is set and nothing is posted through Social here; the outer check stops the
			// evaluation from running again once the flag is set.
			if (CollectedAllButterflies && CollectedAllPickups && KOdAllWelkGuardsEnough &&
			    KOdByWelkGuardEnough && ScientistsAlertedEnough && ScientistsKOdEnough &&
			    CagesOpenedEnough && CrittersSacrificedEnough && CrittersRescuedEnough &&
			    KOdByOozePitEnough && KOdByTCBEnough && KOdByFirePitEnough && 
			    GuardamatonsKOdEnough && KOdByGuardamatonEnough && KOdByLaserGridEnough &&
			    RampagePickupsCollectedEnough && GhostPickupsCollectedEnough && 
			    WelkHatPickupsCollectedEnough && FlashPickupsCollectedEnough && 
			    GaseousPickupsCollectedEnough && AlarmsCanceledByPickupsEnough &&
			    EscapeAlertedGuardByPickupEnough && SwitchesHitEnough && KOdEnemiesWithTrapsEnough &&
			    KOdByTrapsEnough && LevelsReplayedEnough && AllAchievementsAreComplete)
			{
				//Achievement Unlocked
				PlayerPrefs.SetInt("AC36", 1);
			}
		}
	}
	
	//Achievement Posting Functions
	public static void PostAchievement(string id, bool wasObtained, string description, bool showPopup)
	{
		// wasObtained maps to 100 or 0 percent. The description and showPopup parameters are not
		// used by this body, and the null callback means the report's result is not observed.
		Social.ReportProgress(id, wasObtained ? 100 : 0, null);
	}
	
	//Post Achievement Progress
	public static void PostAchievementProgress(string id, double percentageComplete, string description)
	{
		// Scales a 0 to 1 fraction to a percentage, so 0.24 becomes 24. Fractions from the batch
		// never exceed 1, because progress is posted only at or below each target.
		Social.ReportProgress(id, percentageComplete * 100, null);
	}
}
