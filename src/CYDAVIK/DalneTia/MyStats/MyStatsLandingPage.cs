/*
 * Shows a child's activity totals and, when a labelled child is tapped or held, plays a spoken
 * sentence built from audio clips. Awake requests usage statistics, and OnReceivedStatistics
 * stores each total and writes it into a matching text label. When the asset response arrives, a
 * coroutine waits until an amount is stored and then builds one playlist per stat: an opening
 * clip, the number clips and a singular or plural closing clip. Outside the US market, a second
 * localized request adds one-clip playlists under "_INT" keys. PlayAudio uses these only after
 * m_audioSet is true, choosing the plain or "_INT" playlist by language.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Models.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyStats
{
    public class MyStatsLandingPage : BasePageWithParameters
    {
        /// <summary>
        /// Stat keys shared by every map here; each must equal a child GameObject name, because
        /// taps pass child.name, and with "Amount" appended names that stat's text label.
        /// </summary>
        private const string BOOKS = "BooksRead";
        private const string ART = "ArtCompletions";
        private const string PUZZLES = "PuzzlesCompleted";
        private const string SONGS = "SongsPlayed";
        private const string TOTAL = "TotalActivities";
        private const string GAMES = "GamesPlayed";
        private const string WHITE_STARS = "WhiteStars";
        private const string TICKETS = "TicketsEarnedToday";
        private const string GOLD_STARS = "GoldStars";
        private const string GET_ASSETS_ENDPOINT = "unity_get_assets";

        /// <summary>
        /// Each localized key is its stat key plus "_INT", the same suffix PlayAudio appends for
        /// languages other than en_US.
        /// </summary>
        private const string BOOKS_INT = "BooksRead_INT";
        private const string ART_INT = "ArtCompletions_INT";
        private const string PUZZLES_INT = "PuzzlesCompleted_INT";
        private const string SONGS_INT = "SongsPlayed_INT";
        private const string TOTAL_INT = "TotalActivities_INT";
        private const string GAMES_INT = "GamesPlayed_INT";
        private const string WHITE_STARS_INT = "WhiteStars_INT";
        private const string TICKETS_INT = "TicketsEarnedToday_INT";
        private const string GOLD_STARS_INT = "GoldStars_INT";

        private readonly string AMOUNT = "Amount";
        private readonly string ASSETS = "my_stats_page_audio";
        private readonly string USER_USAGE_STATISTICS_KEY = "user_get_usage_statistics";
        private readonly string AUDIO_PREFIX = "my_stats_";

        /// <summary>
        /// m_audioSet gates PlayAudio until the playlists are built; m_setAmount holds
        /// PreloadAudios until at least one amount is stored.
        /// </summary>
        private bool m_audioSet = false;
        private bool m_setAmount = false;
        /// <summary>
        /// Latest total per stat key, read by the amount and end loaders to pick number clips and
        /// singular or plural wording.
        /// </summary>
        private Dictionary<string, int> m_amountMap = new Dictionary<string, int>();
        private Dictionary<string, TextMeshProUGUI> m_amountTextMap = new Dictionary<string, TextMeshProUGUI>();
        /// <summary>
        /// Ordered playlist per key (stat key or "_INT" key); each loader appends, so entries stay
        /// in start, number, end order.
        /// </summary>
        private Dictionary<string, List<SoundConfigParamObject>> m_configs = new Dictionary<string, List<SoundConfigParamObject>>();
        /// <summary>
        /// Configs returned by the last PlayPlaylist call, kept so they can be stopped and released
        /// before the next playlist starts.
        /// </summary>
        private List<SoundConfigParamObject> currentSoundConfigs = new List<SoundConfigParamObject>();

        /// <summary>
        /// Maps each stat key to the asset name of its opening clip; its keys are also the set
        /// every loader walks, and both star keys share one opening clip.
        /// </summary>
        private readonly Dictionary<string, string> START_AUDIO_MAP = new Dictionary<string, string>
        {
            { BOOKS, "books_read" },
            { ART, "art_completed" },
            { PUZZLES, "puzzles_completed" },
            { SONGS, "songs_played" },
            { TOTAL, "activities_completed" },
            { GAMES, "games_played" },
            { WHITE_STARS, "stars_earned" },
            { TICKETS, "tickets_earned" },
            { GOLD_STARS, "stars_earned" }
        };

        /// <summary>
        /// Opening clip per localized key; these are the only clips in an "_INT" playlist, with no
        /// number or closing clip.
        /// </summary>
        private readonly Dictionary<string, string> START_AUDIO_MAP_INT = new Dictionary<string, string>
        {
            { BOOKS_INT, "books_read" },
            { ART_INT, "art_completed" },
            { PUZZLES_INT, "puzzles_completed" },
            { SONGS_INT, "songs_played" },
            { TOTAL_INT, "activities_completed" },
            { GAMES_INT, "games_played" },
            { WHITE_STARS_INT, "white_star" },
            { TICKETS_INT, "tickets_earned" },
            { GOLD_STARS_INT, "gold_star" }
        };

        /// <summary>
        /// Closing clip used when an amount is 2 or more.
        /// </summary>
        private readonly Dictionary<string, string> END_PLURAL_AUDIO_MAP = new Dictionary<string, string>
        {
            { BOOKS, "books" },
            { ART, "art_pages" },
            { PUZZLES, "puzzles" },
            { SONGS, "songs" },
            { TOTAL, "activities" },
            { GAMES, "games" },
            { WHITE_STARS, "white_stars" },
            { TICKETS, "tickets_today" },
            { GOLD_STARS, "gold_stars" }
        };

        /// <summary>
        /// Closing clip used when an amount is 0 or 1.
        /// </summary>
        private readonly Dictionary<string, string> END_SINGULAR_AUDIO_MAP = new Dictionary<string, string>
        {
            { BOOKS, "book" },
            { ART, "art_page" },
            { PUZZLES, "puzzle" },
            { SONGS, "song" },
            { TOTAL, "activity" },
            { GAMES, "game" },
            { WHITE_STARS, "white_star" },
            { TICKETS, "ticket_today" },
            { GOLD_STARS, "gold_star" }
        };

        protected override void Awake()
        {
            base.Awake();
            GetAssets();
        }

        private void GetAssets()
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            // The header stays empty for this request; the response goes to OnReceivedStatistics.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserUsageStatisticsPayload>>(USER_USAGE_STATISTICS_KEY, header, OnReceivedStatistics);
        }

        protected void GetAudioAssets_INT()
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            // The argument is a nested JSON array holding one asset group name; for language
            // string L it is [["my_stats_page_audio_L"]].
            header.Add(ARGUMENTS, JsonConvert.SerializeObject(new[] { new[] { ASSETS + "_" + MarketAndLanguage.GetLocalizationLanguageString() } }));
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<GetAssetsPayload>>(GET_ASSETS_ENDPOINT, header, OnReceivedData_INT);
        }

        protected override void OnReceivedData(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
        {
            // Asset names map to relative paths that the loaders prefix with the CDN root; the
            // indexer throws if the group is absent.
            Dictionary<string, string> assets = response.m_payload.m_assets[ASSETS];
            StartCoroutine(PreloadAudios(assets));

            // The localized request is made only outside the US market, so "_INT" playlists exist
            // only there.
            if (MarketAndLanguage.GetMarketLocation() != MarketLocation.US)
            {
                GetAudioAssets_INT();
            }
        }

        protected void OnReceivedData_INT(CYDAVIKWebServicesResponse<GetAssetsPayload> response)
        {
            // Reads the group under the same language-suffixed name that GetAudioAssets_INT
            // requested.
            Dictionary<string, string> assets = response.m_payload.m_assets[ASSETS + "_" + MarketAndLanguage.GetLocalizationLanguageString()];

            foreach (KeyValuePair<string, string> pair in START_AUDIO_MAP_INT)
            {
                string key = pair.Key;
                List<SoundConfigParamObject> soundConfigs = new List<SoundConfigParamObject>();

                SoundConfigParamObject soundConfig = new SoundConfigParamObject();
                soundConfig.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + assets[pair.Value];
                // The unique id joins prefix, key and asset name, such as "my_stats_" +
                // "WhiteStars_INT" + "white_star", so clips that share an asset still get distinct
                // ids per key.
                soundConfig.m_uniqueId = AUDIO_PREFIX + pair.Key + pair.Value;
                soundConfig.m_isPlayOnAwake = false;
                soundConfig.m_groupType = AudioGroupType.CONTENT_AUDIO;
                soundConfigs.Add(soundConfig);

                if (m_configs.ContainsKey(key))
                {
                    // Inserting at Count appends, so an existing playlist keeps its earlier clips
                    // first.
                    m_configs[key].InsertRange(m_configs[key].Count, soundConfigs);
                }
                else
                {
                    m_configs.Add(key, soundConfigs);
                }
            }
        }

        /// <summary>
        /// Adds each stat's opening clip and runs first, so the opening clip heads every stat
        /// playlist.
        /// </summary>
        private void LoadStartAudioAsset(Dictionary<string, string> assets)
        {
            foreach (KeyValuePair<string, string> pair in START_AUDIO_MAP)
            {
                string key = pair.Key;
                List<SoundConfigParamObject> soundConfigs = new List<SoundConfigParamObject>();

                SoundConfigParamObject soundConfig = new SoundConfigParamObject();
                soundConfig.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + assets[pair.Value];
                soundConfig.m_uniqueId = AUDIO_PREFIX + pair.Key + pair.Value;
                soundConfig.m_isPlayOnAwake = false;
                soundConfig.m_groupType = AudioGroupType.CONTENT_AUDIO;
                soundConfigs.Add(soundConfig);

                if (m_configs.ContainsKey(key))
                {
                    m_configs[key].InsertRange(m_configs[key].Count, soundConfigs);
                }
                else
                {
                    m_configs.Add(key, soundConfigs);
                }
            }
        }

        private void LoadAmountAudioAsset(Dictionary<string, string> assets)
        {
            // Loops over every stat key but adds clips only for stats that have a stored amount.
            foreach (KeyValuePair<string, string> pair in START_AUDIO_MAP)
            {
                string key = pair.Key;
                List<SoundConfigParamObject> soundConfigs = new List<SoundConfigParamObject>();

                if (m_amountMap.ContainsKey(key))
                {
                    // Counting supplies the ordered number clips for the amount; their play and
                    // group flags are then overwritten to match the other clips.
                    soundConfigs.AddRange(Counting.instance.GetOrderedNumber(m_amountMap[key]));

                    foreach (SoundConfigParamObject soundConfig in soundConfigs)
                    {
                        soundConfig.m_isPlayOnAwake = false;
                        soundConfig.m_groupType = AudioGroupType.CONTENT_AUDIO;
                    }

                    if (m_configs.ContainsKey(key))
                    {
                        m_configs[key].InsertRange(m_configs[key].Count, soundConfigs);
                    }
                    else
                    {
                        m_configs.Add(key, soundConfigs);
                    }
                }
            }
        }

        private void LoadEndAudioAsset(Dictionary<string, string> assets)
        {
            // For BooksRead with amount 3, the plural branch appends "books"; with amount 0 or 1,
            // the singular branch appends "book".
            foreach (KeyValuePair<string, string> pair in START_AUDIO_MAP)
            {
                string key = pair.Key;
                List<SoundConfigParamObject> soundConfigs = new List<SoundConfigParamObject>();

                if (m_amountMap.ContainsKey(key))
                {
                    // its past 1 therefore its >= 2 so its 2, 3, 4, etc which are plural
                    if (m_amountMap[key] > 1)
                    {
                        // it found the right string name
                        if (END_PLURAL_AUDIO_MAP.ContainsKey(key))
                        {
                            SoundConfigParamObject soundConfig = new SoundConfigParamObject();
                            // The Dictionary indexer throws KeyNotFoundException if the asset
                            // group lacks this closing clip.
                            soundConfig.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + assets[END_PLURAL_AUDIO_MAP[key]];
                            soundConfig.m_uniqueId = AUDIO_PREFIX + key + END_PLURAL_AUDIO_MAP[key];
                            soundConfig.m_isPlayOnAwake = false;
                            soundConfig.m_groupType = AudioGroupType.CONTENT_AUDIO;
                            soundConfigs.Add(soundConfig);
                        }
                    }
                    //if its 0 or 1 its the same audio therefore its 1 which is singular so it uses singular map
                    else
                    {
                        SoundConfigParamObject soundConfig = new SoundConfigParamObject();
                        soundConfig.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + assets[END_SINGULAR_AUDIO_MAP[key]];
                        soundConfig.m_uniqueId = AUDIO_PREFIX + key + END_SINGULAR_AUDIO_MAP[key];
                        soundConfig.m_isPlayOnAwake = false;
                        soundConfig.m_groupType = AudioGroupType.CONTENT_AUDIO;
                        soundConfigs.Add(soundConfig);
                    }

                    if (m_configs.ContainsKey(key))
                    {
                        m_configs[key].InsertRange(m_configs[key].Count, soundConfigs);
                    }
                    else
                    {
                        m_configs.Add(key, soundConfigs);
                    }
                }
            }
        }

        private IEnumerator PreloadAudios(Dictionary<string, string> assets)
        {
            // Shows the progress indicator, passing false, before the wait loop begins.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

            // The playlists need amounts for their number and closing clips, so building polls
            // once per frame until SetAmount has run.
            while (m_setAmount == false)
            {
                yield return null;
            }

            // Call order sets playlist order: opening clip, number clips, then closing clip.
            LoadStartAudioAsset(assets);
            LoadAmountAudioAsset(assets);
            LoadEndAudioAsset(assets);
            // Set only after all three loaders finish, so a tap never plays a half-built playlist.
            m_audioSet = true;
        }

        protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
        {
            // Tap and hold act the same; the child's name is the key looked up in m_configs.
            pointerEventHandler.OnTapAction += () =>
            {
                PlayAudio(child.name);
            };
            pointerEventHandler.OnHoldAction += () =>
            {
                PlayAudio(child.name);
            };
        }

        private void PlayAudio(string key)
        {
            // Taps made before the playlists are built are ignored.
            if (m_audioSet == false)
            {
                return;
            }

            // All content audio stops even when the key has no playlist, so a tap on an unmapped
            // child still silences playback.
            UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);

            if (MarketAndLanguage.GetLanguage() == global::Core.Localization.LinguaFranca.Runtime.Language.en_US)
            {
                if (m_configs.ContainsKey(key))
                {
                    // Releases the previous playlist's clips that the controller still holds
                    // before starting a new one.
                    for (int i = 0; i < currentSoundConfigs.Count; i++)
                    {
                        if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[i].m_uniqueId) != null)
                        {
                            UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[i].m_uniqueId);
                            UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[i].m_uniqueId);
                        }
                    }

                    currentSoundConfigs.Clear();
                    // Keeps the configs the controller returns, so the next tap can release these
                    // clips.
                    currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(m_configs[key], success => { }));
                }
            }
            else
            {
                // "_INT" playlists exist only after the localized fetch, which the market check
                // controls; without them, nothing plays here.
                key += "_INT";
                if (m_configs.ContainsKey(key) == false)
                {
                    return;
                }
                for (int i = 0; i < currentSoundConfigs.Count; i++)
                {
                    if (UnityAudioPlayerController.instance.GetConfig(currentSoundConfigs[i].m_uniqueId) != null)
                    {
                        UnityAudioPlayerController.instance.StopSound(currentSoundConfigs[i].m_uniqueId);
                        UnityAudioPlayerController.instance.ReleaseById(currentSoundConfigs[i].m_uniqueId);
                    }
                }

                currentSoundConfigs.Clear();
                currentSoundConfigs.AddRange(UnityAudioPlayerController.instance.PlayPlaylist(m_configs[key], success => { }));
            }
        }

        /// <summary>
        /// Stores all nine totals; six come from the cumulative activity counts, two from
        /// cumulative stars, and tickets from the daily figures.
        /// </summary>
        private void OnReceivedStatistics(CYDAVIKWebServicesResponse<UserUsageStatisticsPayload> response)
        {
            UserUsageStatisticsPayload payload = response.m_payload;

            SetAmount(BOOKS, payload.cumulative.activitiesCompletedByType.books);
            SetAmount(ART, payload.cumulative.activitiesCompletedByType.art);
            SetAmount(PUZZLES, payload.cumulative.activitiesCompletedByType.puzzles);
            SetAmount(SONGS, payload.cumulative.activitiesCompletedByType.songs);
            SetAmount(TOTAL, payload.cumulative.activitiesCompleted);
            SetAmount(GAMES, payload.cumulative.activitiesCompletedByType.games);
            SetAmount(WHITE_STARS, payload.cumulative.starsEarned.whiteStars);
            SetAmount(TICKETS, payload.daily.ticketsEarned);
            SetAmount(GOLD_STARS, payload.cumulative.starsEarned.goldStars);
        }

        /// <summary>
        /// Overwrites or inserts the amount, then shows it in the child text named key plus
        /// "Amount", for example "BooksReadAmount".
        /// </summary>
        private void SetAmount(string objectName, int amount)
        {
            if (m_amountMap.ContainsKey(objectName))
            {
                m_amountMap[objectName] = amount;
            }
            else
            {
                m_amountMap.Add(objectName, amount);
            }

            // A label is cached once found; on a miss, the children are searched again on the next
            // call for that key.
            if (m_amountTextMap.ContainsKey(objectName + AMOUNT) == false)
            {
                TextMeshProUGUI[] textMeshPros = GetComponentsInChildren<TextMeshProUGUI>();

                for (int i = 0; i < textMeshPros.Length; i++)
                {
                    if (textMeshPros[i].name == objectName + AMOUNT)
                    {
                        m_amountTextMap.Add(objectName + AMOUNT, textMeshPros[i]);
                    }
                }
            }

            // A missing label leaves the amount stored but displays nothing.
            if (m_amountTextMap.ContainsKey(objectName + AMOUNT))
            {
                m_amountTextMap[objectName + AMOUNT].text = amount.ToString();
            }

            // Set after the first amount, which releases the PreloadAudios wait.
            m_setAmount = true;
        }
    }
}
