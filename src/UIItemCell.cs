/*
 * Data holder on each subpage button. The views' SetParams or Initialize fill it, and click
 * handlers read it back to navigate and log analytics.
 */
using UnityEngine;

public class UIItemCell : MonoBehaviour {

	public string subId;
	public string subTitle;
	public string subHeaderTitle;
	public string subSoundHover;
	public string subButtonImage;
	public string subNavigationId;
	public int subActivityID;
	public string subURL;
	public string subLinkType;
	public string subGroupActivityName;
	public string subEventType;
	public string subAnalyticsId;
}
