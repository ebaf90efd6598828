/*
 * Handles a button registered as "GoToShop" that opens a store page. The store category and
 * optional sub-category come from the game object's name, split on a comma. Initialize copies the
 * button's normal colour onto its Image and disables the Button component. A click parses the
 * name, sends analytics, plays the effect animation to full alpha and then sends a LoadSceneSC for
 * the built store link. Press and release animate the effect alpha, and holding stops content
 * audio and plays a sound looked up by the object's name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using CYDAVIK.Analytics.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.Synapse.V1;

[ButtonHandlerClass("GoToShop")]
public class GoToShopButtonHandler : ButtonHandlerAdditionalContentParametersHandler
{
	protected string category;
	protected string subCategory;
	protected float minTouchEffectInterval = 1f;

	private void ParseName()
	{
		// Example: "boys,shoes" gives category "boys" and sub-category "shoes". "boys" alone gives
		// an empty sub-category, and any parts after the second are ignored.
		var names = name.Split(',');
		category = names[0];
		subCategory = names.Length < 2 ? string.Empty : names[1];
	}

	public override void Initialize()
	{
		var button = GetComponent<Button>();
		var image = GetComponent<Image>();
		if (button != null && image != null)
		{
			image.color = button.colors.normalColor;
			button.enabled = false;
		}
	}

	public override void OnButtonClicked(GameObject sender)
	{
		ParseName();
		SendClickAnalytics();
		StartCoroutine(MakeTransitionWithEffect(this.gameObject));
	}

	public override void OnButtonDown(GameObject sender)
	{
		StartCoroutine(ChangeEffectAlpha(sender, 1.0f, true, false));
	}

	public override void OnButtonUp(GameObject sender)
	{
		StartCoroutine(ChangeEffectAlpha(sender, 1.0f, false, true));
	}

	public override void OnHold(GameObject sender)
	{
		UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
		UnityAudioPlayerController.instance.PlaySoundById(gameObject.name);
	}

	public override void OnRelease(GameObject sender)
	{
		Debug.LogFormat("Base Release: {0}", gameObject.name);
	}

	private string LinkFromCategory
	{
		get
		{
			// The category fills the path placeholder, and a non-empty sub-category is added as a
			// "zone" query parameter.
			var resultingUrl = string.Format("https://www.kids-site.example/html5#app/sitemap/{0}_itemstore",
				 category);
			if (!string.IsNullOrEmpty(subCategory))
			{
				resultingUrl += "?zone=" + subCategory;
			}
			return resultingUrl;
		}
	}

	IEnumerator MakeTransitionWithEffect(GameObject button)
	{
		// Waits for the effect coroutine to finish, so the scene change is sent only after the
		// animation.
		yield return StartCoroutine(ChangeEffectAlpha(button, 1.0f, true, true));

		Transmitter.instance.Send(new LoadSceneSC(LinkFromCategory));
	}
}
