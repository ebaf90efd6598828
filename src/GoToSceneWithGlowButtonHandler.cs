using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using UnityEngine.UI;

[ButtonHandlerClass("GoToSceneWithGlow")]
public class GoToSceneWithGlowButtonHandler : ButtonHandlerAdditionalContentParametersHandler
{
	public override void Initialize() {
		Button button = GetComponent<Button>();
		Image image = GetComponent<Image>();
		if(button != null && image != null) {
			// The image color is set to a lighter color in the Editor, so it is matched to the button here, making it unobtrusive (the effect will be added on rollover)
			image.color = button.colors.normalColor;
			button.enabled = false;
		}
	}

	public override void OnButtonClicked(GameObject sender)
	{
		SendClickAnalytics();

		StartCoroutine(MakeTransitionWithEffect(sender));
	}

	public override void OnButtonDown(GameObject sender )
	{
		StartCoroutine(ChangeEffectAlpha(sender, 1, true, false));
	}

	public override void OnButtonUp(GameObject sender)
	{
		StartCoroutine(ChangeEffectAlpha(sender, 1, false, true));
	}

    public override void OnHold(GameObject sender) {
        UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
        UnityAudioPlayerController.instance.PlaySoundById(this.gameObject.name);
    }

    public override void OnRelease(GameObject sender)
	{

	}
	
	private IEnumerator MakeTransitionWithEffect(GameObject button)
	{
		string sceneName = button.name;
		
		yield return StartCoroutine(ChangeEffectAlpha(button, 1, true, true));

		Transmitter.instance.Send(new LoadSceneSC(sceneName));
	}
}
