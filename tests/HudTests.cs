/*
 * Checks the battle HUD by reading it back from the shell's screen dump: a dialogue box that types
 * its lines, plays a voice and fades out, and a message banner that fades in, holds and fades out.
 * Each test opens a booted Play and calls Fight with two unit names. It then moves time forward
 * with "wait" commands and compares the "screen" text or the components themselves. The totals of
 * waited seconds are the timing the HUD must keep; for example, the dialogue box is still shown
 * after 8 s and gone after 9.2 s.
 */
using UnityEngine;
using Xunit;
using static BattleTests;

public class HudTests
{
	[Fact]
	public void DialogueTypesItsLinesWithTheirVoicesThenFades()
	{
		using (Play play = new Play())
		{
			Fight(play, 1, "Knight_1_5", "Tanker_3_5");
			Assert.DoesNotContain("HUD/DialogueBoxR", play.Do("screen"));
			// Dialogue 2 puts up no box, even after a second has passed.
			UIManager.instance.ReadDialogueBox(2);
			play.Do("wait 1");
			Assert.DoesNotContain("HUD/DialogueBoxR", play.Do("screen"));

			UIManager.instance.ReadDialogueBox(0);
			play.Do("wait 0.6");
			string screen = play.Do("screen");
			Assert.Contains("HUD/DialogueBoxR/Speaker = \"Commander\"", screen);
			string strTyped = UIManager.instance.DialogueBoxR.GetComponent<StandardUI>().SecondaryText.text;
			// After 0.6 s only part of the 18-character "Enemy mechs ahead." has been typed, so
			// the shown text holds between 1 and 17 characters.
			Assert.True(strTyped.Length > 0 && strTyped.Length < 18, strTyped);
			Assert.Contains("HUD/DialogueBoxR/Line = \"" + strTyped + "\"", screen);
			AudioSource voice = AudioManager.instance.transform.Find("Audio Source 2D").GetComponent<AudioSource>();
			Assert.True(voice.isPlaying);
			play.Do("wait 1");
			Assert.Contains("HUD/DialogueBoxR/Line = \"Enemy mechs ahead.\"", play.Do("screen"));
			play.Do("wait 1");
			// The voice stops once the first line is fully typed. The line then stays on screen
			// through a pause before the second line starts with its voice playing again.
			Assert.False(voice.isPlaying);
			Assert.Contains("HUD/DialogueBoxR/Line = \"Enemy mechs ahead.\"", play.Do("screen"));
			play.Do("wait 1.4");
			Assert.Contains("HUD/DialogueBoxR/Line = \"Hold the road.\"", play.Do("screen"));
			Assert.True(voice.isPlaying);
			play.Do("wait 4");
			// After the last line the box stays up for a while, and 1.2 s later it has faded away.
			Assert.Contains("HUD/DialogueBoxR", play.Do("screen"));
			play.Do("wait 1.2");
			Assert.DoesNotContain("HUD/DialogueBoxR", play.Do("screen"));

			// Reading dialogue 1 reuses the same box path with another speaker.
			UIManager.instance.ReadDialogueBox(1);
			play.Do("wait 2");
			Assert.Contains("HUD/DialogueBoxR/Speaker = \"Operator\"", play.Do("screen"));
		}
	}

	[Fact]
	public void MessageBannerFadesInHoldsAndFadesOut()
	{
		using (Play play = new Play())
		{
			Fight(play, 1, "Knight_1_5", "Tanker_3_5");
			CanvasGroup banner = UIManager.instance.MessageR;
			Assert.False(banner.gameObject.activeSelf);
			// The header, the message and a hold of 2 s. As traced below, the banner is half faded
			// in at 0.1 s, fully shown at 0.4 s and still at 1.9 s, and inactive by 2.5 s.
			UIManager.instance.ShowMessage("Wave 2", "Incoming", 2);
			play.Do("wait 0.1");
			Assert.True(banner.alpha > 0 && banner.alpha < 1);
			play.Do("wait 0.3");
			Assert.Equal(1, banner.alpha);
			string screen = play.Do("screen");
			Assert.Contains("HUD/MessageR/Header = \"Wave 2\"", screen);
			Assert.Contains("HUD/MessageR/Message = \"Incoming\"", screen);
			play.Do("wait 1.5");
			Assert.Equal(1, banner.alpha);
			play.Do("wait 0.6");
			Assert.False(banner.gameObject.activeSelf);
			Assert.DoesNotContain("HUD/MessageR", play.Do("screen"));
		}
	}
}
