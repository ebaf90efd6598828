/*
 * Shows or hides the note names on the keyboard keys and logs a click event whenever that state
 * changes. A button press reads the wanted state from the selected ShowLabelsButton and runs a
 * ShowLabelsIC through the Facade. HandleOC receives ShowLabelsOC commands, logs analytics for
 * them and passes the state to the UIToogleNotes component on the same object. Analytics is sent
 * only when Keyboard.CURRENT_GATE_KEY is set, which Keyboard.Create does.
 */
using UnityEngine;
using TMPro;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Forms;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;

public class KeyLabelsView : BindedObject, ITrackableItem, IListener, IMonoListener<ShowLabelsOC>
{
	
	#region ITrackableItem
	/// <summary>
	/// Every event from this item is reported as a click.
	/// </summary>
	public AnalyticsEventTypeEnum eventType
	{
		get 
		{
			return AnalyticsEventTypeEnum.CLICK;
		}
	}
	/// <summary>
	/// HandleAnalytics writes this just before Track reads it, so it always holds the label for the
	/// latest toggle.
	/// </summary>
	public string analyticsId
	{
		get;
		set;
	}
	#endregion

	public void Start()
	{
		SubcribeButons();

		// Starting with the "on" object inactive means the first ToogleNotes(true) takes effect,
		// because ToogleNotes does nothing when the target object is already active.
		GetComponent<UIToogleNotes> ().m_notesOnObject.SetActive (false);
	}

	public float HandleOC(ShowLabelsOC command)
	{		
		// Analytics is logged before the labels change, using the state carried by the command.
		HandleAnalytics(command);
		ShowLabels(command.On);
		return 0f;
	}

	private void ShowLabels(bool on)
	{
		GetComponent<UIToogleNotes>().ToogleNotes(on);
	}

	[BindedHandlerForButton("Button")]
	public void ShowHideLabelsPressed()
	{
		// The selected object must carry a ShowLabelsButton, because its m_on flag is the state
		// that gets requested.
		var on = EventSystem.current.currentSelectedGameObject.GetComponent<ShowLabelsButton>().m_on;
		Facade.instance.Run(new ShowLabelsIC(on));
	}

	private void HandleAnalytics(ShowLabelsOC command)
	{
		// With no gate key nothing is tracked, so no analytics id is built.
		if(!string.IsNullOrEmpty(Keyboard.CURRENT_GATE_KEY))
		{
			var status = string.Empty;

			if(command.On)
				status = "on";
			else
				status = "off";

			// International markets always use the music and songs path. Elsewhere a gate key
			// containing "-fi-" selects the first-grade path, and any other key falls back to the
			// music and songs path. In both cases " on" or " off" is appended.
			if(MarketAndLanguage.GetMarketLocation() == MarketLocation.INTERNATIONAL)
			{				
				analyticsId = "native subject hub:native music and songs:keyboard:name of notes " + status;				
			}
			else
			{	
				if(Keyboard.CURRENT_GATE_KEY.Contains("-fi-"))
				{					
					analyticsId = "native subject hub:native first grade art and music:keyboard:name of notes "+status;					
				}
				else
				{
					analyticsId = "native subject hub:native music and songs:keyboard:name of notes "+ status;					
				}					
			}
			Track();
		}
	}

	/// <summary>
	/// Logs the current analyticsId as a click event.
	/// </summary>
	public void Track()
	{
		AnalyticsReceiver.instance.LogClickEvent(analyticsId); 
	}
}
