/*
 * Inspector-editable dialogue data: each Dialogue pairs a speaker name with lines of text and
 * optional voice clips.
 */
using UnityEngine;
using System;
[Serializable]
public class DialogueContent
{
	[TextArea]
	public string DialogueText;
	public AudioClip SpeechVoice;
}
[Serializable]
public class Dialogue
{
	public string SpeakerName;
	public DialogueContent[] DialogueContent;
}
public class DialogueBox : MonoBehaviour {
	public Dialogue[] DialogueScenario;
}
