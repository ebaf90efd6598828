/*
 * Maps dash-separated subject page keys to labels, grade levels, analytics IDs and sprites. Awake
 * loads two JSON category maps from Resources into one dictionary keyed by API key, fills the
 * hard-coded grade-level table and the code-name tables, then fetches the IconManager on the same
 * object. The getters read those tables; the sprite getters build a file name and ask
 * SpriteStorage for it, falling back to its error sprite. Both sprite getters overwrite the
 * IconManager's m_local_path, so that field holds whichever folder was used last.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CYDAVIK.Classroom.SubjectPage;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// This subsystem controls icon selection, categories and subcategories hierarchy, language-related 
/// classifications, and functionality to other subsystems that it's related to, such as e.g. Activities
/// Browser or Search.
/// </summary>

public class IconMappingSystem : MonoBehaviour 
{
	/// <summary>
	/// Positions of the parts of a key split on '-': for "en-fi-ma-seco", LANGUAGE is "en", GRADE
	/// "fi", SUBJECT_PAGE "ma" and index 3 is "seco".
	/// </summary>
	private enum Suffix {LANGUAGE = 0, GRADE = 1, SUBJECT_PAGE = 2, CATEGORY = 3, SUB_CATEGORY = 4}
	/// <summary>
	/// Codes shared by more than one subject; ART is the one GetSpriteForSubjectHeaderByKey checks,
	/// rewriting it according to the grade part.
	/// </summary>
	private struct NonUniqueSuffixes {
		public const string ART = "ar";
		public const string ART_AND_MUSIC = "am";
		public const string ART_AND_COLORS = "ac";
		public const string MATH = "ma";
		public const string MUSIC_ACTIVITIES = "ms";
		public const string COLORS = "co";
		public const string COLORING_PAGES = "cp";
		public const string READING = "rd";
		public const string READING_AND_WRITING = "rw";
		public const string READ_TO_ME = "re";
		public const string SONGS = "so";
		public const string SOCIAL_STUDIES = "ss";
	}
	
	/// <summary>
	/// Resource paths of the subject page category and sub-category maps.
	/// </summary>
	private const string SUBJECT_PAGE_CATEGORIES_MAP_FILE = "Categories/SubjectPageCategories";
	private const string SUBJECT_PAGE_SUB_CATEGORIES_MAP_FILE = "Categories/SubjectPageSubCategories";

	/// <summary>
	/// Container that holds all Subject Page data.
	/// </summary>
	private Dictionary<string, SubjectPageCategory> m_categories = new Dictionary<string, SubjectPageCategory>();
	

	/// <summary>
	/// Name of the GameObject that Find searches for, so the component must sit on an object with
	/// exactly this name.
	/// </summary>
	public const string CONTAINER_NAME = "IconMappingSystemObject";
	
	public const string DEFAULT_STATE = "_selected";
	
	public bool isBundleSystemImplemented = false;

	

	// Categories and subcategories
	public const string CATEGORY_FOLDER = "CategoryIcons";
	public const string SUBJECT_PAGE_FOLDER = "SubjectHeaderIcons";
	
	/// <summary>
	/// Created empty in Initialize and filled in InitializeContainerWithNames; the header sprite
	/// getter uses the language, grade and subject tables to validate and translate each key part.
	/// </summary>
	private Dictionary<string, string> m_languagesNames;
	private Dictionary<string, string> m_gradesNames;
	private Dictionary<string, string> m_subjectsNames;
	private Dictionary<string, string> m_categoriesNames;
	/// <summary>
	/// Allocated here rather than in Initialize because FillGradesDictionary adds to it before the
	/// other tables are created.
	/// </summary>
	private Dictionary<string, string> m_gradeLevels = new Dictionary<string, string>();
	
	/// <summary>
	/// Fills the map from subject page keys to their grade levels.
	/// </summary>
	private void FillGradesDictionary()
	{
		// Add throws on a duplicate key, so this may run only once per instance; Initialize,
		// called from Awake, is its only caller.
		m_gradeLevels.Add("en-tk-re-pres", "pres");
		m_gradeLevels.Add("en-tk-ma-pres", "pres");
		m_gradeLevels.Add("en-tk-wo-pres", "pres");
		m_gradeLevels.Add("en-tk-ar-pres", "pres");
		m_gradeLevels.Add("en-tk-li-pres", "pres");
		
		m_gradeLevels.Add("en-tk-re-prek", "prek");
		m_gradeLevels.Add("en-tk-ma-prek", "prek");
		m_gradeLevels.Add("en-tk-wo-prek", "prek");
		m_gradeLevels.Add("en-tk-ar-prek", "prek");
		m_gradeLevels.Add("en-tk-li-prek", "prek");
		
		m_gradeLevels.Add("en-tk-re-kind", "kind");
		m_gradeLevels.Add("en-tk-ma-kind", "kind");
		m_gradeLevels.Add("en-tk-wo-kind", "kind");
		m_gradeLevels.Add("en-tk-ar-kind", "kind");
		m_gradeLevels.Add("en-tk-mu-kind", "kind");
		m_gradeLevels.Add("en-tk-li-kind", "kind");
		
		m_gradeLevels.Add("en-fi-re-firs", "firs");
		m_gradeLevels.Add("en-fi-ma-firs", "firs");
		m_gradeLevels.Add("en-fi-sc-firs", "firs");
		m_gradeLevels.Add("en-fi-so-firs", "firs");
		m_gradeLevels.Add("en-fi-ar-firs", "firs");
		m_gradeLevels.Add("en-fi-li-firs", "firs");
		m_gradeLevels.Add("en-fi-vi-firs", "firs");
		m_gradeLevels.Add("en-fi-ga-firs", "firs");
		
		m_gradeLevels.Add("en-fi-re-seco", "seco");
		m_gradeLevels.Add("en-fi-ma-seco", "seco");
		m_gradeLevels.Add("en-fi-sc-seco", "seco");
		m_gradeLevels.Add("en-fi-so-seco", "seco");
		m_gradeLevels.Add("en-fi-ar-seco", "seco");
		m_gradeLevels.Add("en-fi-li-seco", "seco");
		m_gradeLevels.Add("en-fi-vi-seco", "seco");
		m_gradeLevels.Add("en-fi-ga-seco", "seco");

		// Special cases
		m_gradeLevels.Add("en-tk-pu", string.Empty);
		// This key and "en-tk-pu" map to an empty string, which GetGradeByKey cannot tell apart
		// from a missing key; the bare "en" key maps to "prek".
		m_gradeLevels.Add("en-tk-ga", string.Empty);
		m_gradeLevels.Add("en", "prek");
	}

	/// <summary>
	/// Fills the tables that Initialize allocates, so calling it first would hit null dictionaries.
	/// Most codes map to themselves, but a few translate, e.g. "do" to "dd", "ss" to "sh", and both
	/// "wa" and "wo" to "wa".
	/// </summary>
	private void InitializeContainerWithNames() 
	{
		m_languagesNames.Add("en", "en");
		
		m_gradesNames.Add("fi", "fi");
		m_gradesNames.Add("tk", "tk");
		
		m_subjectsNames.Add("ar", "ar");
		m_subjectsNames.Add("ga", "ga");
		m_subjectsNames.Add("gp", "gp");
		m_subjectsNames.Add("li", "li");
		m_subjectsNames.Add("ma", "ma");
		m_subjectsNames.Add("mu", "mu");
		m_subjectsNames.Add("pu", "pu");
		m_subjectsNames.Add("re", "re");
		m_subjectsNames.Add("sc", "sc");
		m_subjectsNames.Add("so", "so");
		m_subjectsNames.Add("vi", "vi");
		m_subjectsNames.Add("wo", "wo");
		
		m_categoriesNames.Add("al", "al");
		m_categoriesNames.Add("ar", "ar");
		m_categoriesNames.Add("bo", "bo");
		m_categoriesNames.Add("ch", "ch");
		m_categoriesNames.Add("cr", "cr");
		m_categoriesNames.Add("ga", "ga");
		m_categoriesNames.Add("mu", "mu");
		m_categoriesNames.Add("ma", "ma");
		m_categoriesNames.Add("pu", "pu");
		m_categoriesNames.Add("vi", "vi");
		m_categoriesNames.Add("am", "am");
		m_categoriesNames.Add("ac", "ac");
		m_categoriesNames.Add("an", "an");
		m_categoriesNames.Add("bp", "bp");
		m_categoriesNames.Add("cp", "cp");
		m_categoriesNames.Add("co", "co");
		m_categoriesNames.Add("do", "dd");
		m_categoriesNames.Add("fd", "fd");
		m_categoriesNames.Add("mc", "mc");
		m_categoriesNames.Add("mp", "mp");
		m_categoriesNames.Add("mv", "mv");
		m_categoriesNames.Add("ms", "ms");
		m_categoriesNames.Add("mz", "mz");
		m_categoriesNames.Add("nu", "nu");
		m_categoriesNames.Add("pa", "pb");
		m_categoriesNames.Add("rw", "rw");
		m_categoriesNames.Add("rd", "rd");
		m_categoriesNames.Add("re", "re");
		m_categoriesNames.Add("sc", "sc");
		m_categoriesNames.Add("ss", "sh");
		m_categoriesNames.Add("sp", "sp");
		m_categoriesNames.Add("so", "so");
		m_categoriesNames.Add("wa", "wa");
		m_categoriesNames.Add("wo", "wa");
	}

	/// <summary>
	/// Loads <c>m_categories</c>, among other local containers.
	/// </summary>
	private void Initialize()
	{
		// Loading categories into "data base"
		TextAsset t = Resources.Load(SUBJECT_PAGE_CATEGORIES_MAP_FILE, typeof(TextAsset)) as TextAsset;
		// Both resources must exist, or t is null and reading t.text throws. Escape sequences in
		// the text are turned into literal characters before JSON parsing.
		string textData = System.Text.RegularExpressions.Regex.Unescape(t.text);
		SubjectPageCategory[] categories = JsonConvert.DeserializeObject<SubjectPageCategory[]>(textData);
		foreach(SubjectPageCategory c in categories)
		{
			// Existing keys are skipped, so the first entry wins; since categories load before
			// sub-categories, a category beats a sub-category with the same API key.
			if(!m_categories.ContainsKey(c.m_apiKeys))
				m_categories.Add(c.m_apiKeys, c);	
		}
		
		// Loading sub-categories into "data base"
		t = Resources.Load(SUBJECT_PAGE_SUB_CATEGORIES_MAP_FILE, typeof(TextAsset)) as TextAsset;
		textData = System.Text.RegularExpressions.Regex.Unescape(t.text);
		SubjectPageCategory[] subCategories = JsonConvert.DeserializeObject<SubjectPageCategory[]>(textData);
		foreach(SubjectPageCategory c in subCategories)
		{
			if(!m_categories.ContainsKey(c.m_apiKeys))
				m_categories.Add(c.m_apiKeys, c);	
		}
		
		// Filling dictionaries
		FillGradesDictionary();
		
		m_languagesNames = new Dictionary<string, string>();
		m_gradesNames = new Dictionary<string, string>();
		m_subjectsNames = new Dictionary<string, string>();
		m_categoriesNames = new Dictionary<string, string>();
	}

	/// <summary>
	/// Order matters: Initialize allocates the name tables that InitializeContainerWithNames fills.
	/// An IconManager must be on the same GameObject, or the path assignment throws.
	/// </summary>
	private void Awake()
	{
		Initialize();
		InitializeContainerWithNames();
		m_iconManager = gameObject.GetComponent<IconManager>();
		m_iconManager.m_local_path = Path.Combine (Application.streamingAssetsPath, CATEGORY_FOLDER);
	}

	private void Start()
	{

	}
	

	
	/// <summary>
	/// Returns null when no active object named CONTAINER_NAME exists or it lacks this component,
	/// since GameObject.Find only returns active objects.
	/// </summary>
	public static IconMappingSystem Find()
	{
		GameObject iconSystemObject = GameObject.Find(CONTAINER_NAME);
		IconMappingSystem find = null;
		if(iconSystemObject != null)
		{
			find = iconSystemObject.GetComponent<IconMappingSystem>();
		}
		return find;
	}
	
	// Bundling methods
	/// <summary>
	/// Gets the icon from the bundle.
	/// </summary>
	/// <returns>The icon from the bundle.</returns>
	/// <param name="iconID">Icon I.</param>
	public Texture2D GetIconFromBundle(string iconID)
	{
		Texture2D icon = null;
		
		Debug.LogError ("Bundled System support not implemented yet");

		if ( icon != null )
		{
			return icon;
		}
		
		Debug.Log ("Fail: package does not contains icon " + iconID);
		
		return null;
	}
	// End bundling methods

	// Getters
	public SubjectPageCategory GetSubjectPageCategory(string key)
	{
		SubjectPageCategory categoryName;
		// On a missing key TryGetValue leaves the out value at its default; a null key makes the
		// dictionary throw ArgumentNullException.
		m_categories.TryGetValue (key, out categoryName);
		return categoryName;
	}


	/// <summary>
	/// Returns the entry's m_label, or an empty string when the key is null, empty or not among the
	/// loaded categories.
	/// </summary>
	public string GetLabelByKey(string key)
	{
		string label = string.Empty;
		
		if (!string.IsNullOrEmpty(key) && m_categories.ContainsKey(key))
		{
			label = m_categories[key].m_label;
		}
		
		return label;
	}

	/// <summary>
	/// Reads the FillGradesDictionary table, e.g. "en-fi-ma-seco" gives "seco"; null, empty or
	/// unlisted keys give an empty string.
	/// </summary>
	public string GetGradeByKey(string key)
	{
		string grade = string.Empty;
		
		if (!string.IsNullOrEmpty(key) && m_gradeLevels.ContainsKey(key))
		{
			grade = m_gradeLevels[key];
		}
		
		return grade;
	}

	/// <summary>
	/// Resolves the entry's m_selectedIcon file name through SpriteStorage, whose indexer retries
	/// with the text before the first dash replaced by "en". A null, empty or unknown key, or a
	/// failed lookup, yields the error sprite instead of null.
	/// </summary>
	public Sprite GetSpriteFromBundleByKey(string key)
	{
		// Each sprite getter sets this path to its own folder, here a relative name rather than
		// the full StreamingAssets path set in Awake.
		m_iconManager.m_local_path = CATEGORY_FOLDER;
		Sprite sprite = null;
		if (key != null && !string.IsNullOrEmpty(key) && m_categories.ContainsKey(key))
		{
			string fileName = m_categories[key].m_selectedIcon;
			sprite = SpriteStorage.Instance[fileName]; 
		}
		
		if(sprite == null)
		{
			Debug.LogError(string.Format("No sprite for key: {0}", (key != null ? key : "[null]")));
			sprite = SpriteStorage.Instance.ErrorSprite;
		}

		return sprite;
	}
	
	/// <summary>
	/// Gets the subject header sprite for the given key.
	/// </summary>
	/// <returns>The sprite from bundle by key.</returns>
	/// <param name="key">Key.</param>
	public Sprite GetSpriteForSubjectHeaderByKey(string key)
	{
		// Switching to SubjectPage path
		m_iconManager.m_local_path = SUBJECT_PAGE_FOLDER;
		
		Sprite sprite = null;
		
		if (key != null)
		{
			// The key needs at least three dash-separated parts, or indexing the split result
			// throws; parts after the third do not affect the file name.
			string[] suffixes = key.Split('-');
			string[] s = new string[3];
			
			// Check Language suffix
			if(m_languagesNames.ContainsKey(suffixes[(int)Suffix.LANGUAGE]))
			{
				s[0] = m_languagesNames[suffixes[(int)Suffix.LANGUAGE]];
			}
			else
			{
				Debug.LogError("The LANGUAGE suffix parse wrong! Re-check key or language dictionary " + suffixes[(int)Suffix.LANGUAGE]);
				// An unknown part returns null directly, skipping the error-sprite fallback at the
				// end, unlike a failed storage lookup.
				return null;
			}
			
			// Check Grade suffix
			if(m_gradesNames.ContainsKey(suffixes[(int)Suffix.GRADE]))
			{
				s[1] = m_gradesNames[suffixes[(int)Suffix.GRADE]];
			}
			else
			{
				Debug.LogError("The GRADE suffix parse wrong! Re-check key or grade dictionary " + suffixes[(int)Suffix.GRADE]);
				return null;
			}
			
			// Check Subject Page suffix
			if(m_subjectsNames.ContainsKey(suffixes[(int)Suffix.SUBJECT_PAGE]))
			{
				s[2] = m_subjectsNames[suffixes[(int)Suffix.SUBJECT_PAGE]];
				
				// Fix
				if(suffixes[(int)Suffix.SUBJECT_PAGE] == NonUniqueSuffixes.ART)
				{
					if(suffixes[(int)Suffix.GRADE] == "fi")
					{
						s[2] = "am";
					}
					else if(suffixes[(int)Suffix.GRADE] == "tk")
					{
						s[2] = "ac";
					}
				}
			}
			else
			{
				Debug.LogError("The SUBJECT PAGE suffix parse wrong! Re-check key or subject page dictionary " + suffixes[(int)Suffix.SUBJECT_PAGE]);
				return null;
			}
			
			string fileName = string.Empty;
			
			// Joins the three translated parts with dashes, e.g. "en", "fi", "ma" becomes
			// "en-fi-ma".
			for(int i = 0; i < s.Length; ++i)
			{
				fileName += s[i];
				if(i < s.Length - 1)
				{
					fileName += "-";
				}
			}
			
			// Special case of images (variations)
			if(s[(int)Suffix.SUBJECT_PAGE] == "vi")
			{
				// The int overload excludes the upper bound, so the suffix runs from 1 to 12 and
				// "en-fi-vi-seco" might load "en-fi-vi_7"; repeated calls can return different
				// sprites.
				int rnd = Random.Range(1, 13);
				fileName = fileName + "_" + rnd.ToString();
			}
			
			sprite = SpriteStorage.Instance[fileName]; 
		}
		
		if(sprite == null)
		{
			Debug.LogError(string.Format("No sprite for key: {0}", (key != null ? key : "[null]")));
			sprite = SpriteStorage.Instance.ErrorSprite;
		}
		
		return sprite;
	}

	public string GetAnalyticsIDByKey(string key)
	{
		// Returns the entry's m_analyticsKeys, or an empty string for null, empty or unknown keys.
		string analyticsID = string.Empty;
		
		if (!string.IsNullOrEmpty(key) && m_categories.ContainsKey(key))
		{
			analyticsID = m_categories[key].m_analyticsKeys;
		}
		
		return analyticsID;
	}

	/// <summary>
	/// Reads the file straight from disk under StreamingAssets/CategoryIcons, bypassing
	/// SpriteStorage and IconManager, and returns null when it is absent. LoadImage replaces the
	/// 2x2 placeholder size with the image's own.
	/// </summary>
	public Texture2D LoadIconFromAssets(string iconID)
	{
		string path = Path.Combine(Path.Combine(Application.streamingAssetsPath, CATEGORY_FOLDER), iconID);
		Texture2D localIcon = null;
		if (File.Exists(path))
		{
			localIcon = new Texture2D(2, 2);
			localIcon.LoadImage(File.ReadAllBytes(path));
		}
		return localIcon;
	}
	// End getters

	private IconManager m_iconManager;
}
