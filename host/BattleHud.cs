using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle HUD's message banner (UIManager.ShowMessage) and dialogue box (UIManager.ReadDialogueBox): each a
/// CanvasGroup that fades, with StandardUI holding its two Texts; the dialogue box also holds the DialogueBox with
/// the stage's scenarios, their speakers and lines with the voice clips.
/// </summary>
public static class BattleHud
{
	public static void Build(UIManager ui)
	{
		ui.MessageR = Panel(ui.transform, "MessageR", "Header", "Message");
		ui.DialogueBoxR = Panel(ui.transform, "DialogueBoxR", "Speaker", "Line");
		ui.DialogueScript = ui.DialogueBoxR.gameObject.AddComponent<DialogueBox>();
		ui.DialogueScript.DialogueScenario = new Dialogue[]
		{
			Dialogue("Commander", Line("Enemy mechs ahead.", "voice_commander_1", 1.5f), Line("Hold the road.", "voice_commander_2", 2)),
			Dialogue("Operator", Line("Turret spotted by the end.", null, 0))
		};
	}

	/// <summary>A faded panel: the CanvasGroup UIManager fades, StandardUI with the title text and the body text.</summary>
	static CanvasGroup Panel(Transform parent, string name, string strTitle, string strBody)
	{
		GameObject panel = Scenes.Child(parent, name);
		StandardUI ui = panel.AddComponent<StandardUI>();
		ui.PrimaryText = Scenes.Text(panel.transform, strTitle);
		ui.SecondaryText = Scenes.Text(panel.transform, strBody);
		return panel.AddComponent<CanvasGroup>();
	}

	static Dialogue Dialogue(string strSpeaker, params DialogueContent[] lines)
	{
		Dialogue dialogue = new Dialogue();
		dialogue.SpeakerName = strSpeaker;
		dialogue.DialogueContent = lines;
		return dialogue;
	}

	static DialogueContent Line(string strText, string strVoice, float fLength)
	{
		DialogueContent line = new DialogueContent();
		line.DialogueText = strText;
		if (strVoice != null)
		{
			line.SpeechVoice = new AudioClip();
			line.SpeechVoice.name = strVoice;
			line.SpeechVoice.length = fLength;
		}
		return line;
	}
}
