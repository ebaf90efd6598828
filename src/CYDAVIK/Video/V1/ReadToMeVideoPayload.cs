/*
 * Defines the JSON shape for a read-to-me video payload, whose content info holds a video path
 * with mp4 and ogv entries. It also defines lyric types with the same time lookup as the music
 * video ones, with two differences. Line selection also accepts a line whenever the current weight
 * is still -1, and words render their characters without colour tags.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Video.V1
{
    public class ReadToMeVideoPayload : Payload 
    {
        [JsonProperty("game_result_id")]
        public long m_game;

        [JsonProperty("engine_info")]
        public ReadToMeVideoEngineInfo m_engineInfo;
    }
    public class ReadToMeVideoEngineInfo
    {
        [JsonProperty("activity_info")]
        public ReadToMeVideoActivityInfo m_activityInfo;

        [JsonProperty("content_info")]
        public ReadToMeVideoContentInfo m_contentInfo;
    }

    public class ReadToMeVideoActivityInfo
    {
        [JsonProperty("id")]
        public int m_id;

        [JsonProperty("type")]
        public string m_type;

        [JsonProperty("name")]
        public string m_name;

        [JsonProperty("url")]
        public string m_url;

        [JsonProperty("icon")]
        public string m_icon;

        [JsonProperty("description")]
        public string m_description;

        [JsonProperty("flash_only")]
        public int m_flashOnly;

        [JsonProperty("sound")]
        public string m_sound;

        [JsonProperty("icontext")]
        public string m_iconText;
    }

    public class ReadToMeVideoContentInfo
    {
        [JsonProperty("video_path")]
        public ReadToMeVideoPath m_videoPath;
    }

    public class ReadToMeVideoPath
    {
        [JsonProperty("mp4")]
        public string m_mp4;
        [JsonProperty("ogv")]
        public string m_ogv;
    }

    public class ReadToMeVideoLyrics
    {
        [JsonProperty("lines")]
        public ReadToMeVideoLine[] m_lines;

        /// <summary>
        /// Any line replaces the choice while the weight is still -1, so with a non-empty array the
        /// result is never empty. If no word has started, every line scores -1 and the last line is
        /// returned. Otherwise, a higher score wins and ties keep the earlier line. For example,
        /// scores -1, 5, 5 pick the second line.
        /// </summary>
        public string GetLyrics(float time)
        {
            ReadToMeVideoLine line = null;
            float weight = -1;

            foreach (ReadToMeVideoLine l in m_lines)
            {
                float result = l.ContainsTime(time);
                if (weight == -1 || result > weight)
                {
                    weight = result;
                    line = l;
                }
            }

            if (line == null)
            {
                return string.Empty;
            }

            return line.GetLine();
        }
    }

    public class ReadToMeVideoLine
    {
        [JsonProperty("highlight")]
        public bool m_highlight;

        [JsonProperty("words")]
        public ReadToMeVideoWord[] m_words;

        /// <summary>
        /// Returns the largest word score, with the first word always setting the starting value. A
        /// line with no words scores -1.
        /// </summary>
        public float ContainsTime(float time)
        {
            float weight = -1;

            foreach (ReadToMeVideoWord w in m_words)
            {
                float result = w.ContainsTime(time);
                if (weight == -1 || result > weight)
                {
                    weight = result;
                }
            }

            return weight;
        }

        /// <summary>
        /// Words are joined with a trailing space after each word, including the last.
        /// </summary>
        public string GetLine()
        {
            string line = string.Empty;

            foreach (ReadToMeVideoWord w in m_words)
            {
                line += w.GetWord();
                line += " ";
            }

            return line;
        }
    }

    public class ReadToMeVideoWord
    {
        [JsonProperty("start_time")]
        public float m_startTime;

        [JsonProperty("end_time")]
        public float m_endTime;

        [JsonProperty("italic")]
        public bool m_italic;

        [JsonProperty("chars")]
        public ReadToMeVideoChar[] m_chars;

        /// <summary>
        /// Scores -1 before the word's start and its end time at any later moment; the end itself
        /// is never compared with the time.
        /// </summary>
        public float ContainsTime(float time)
        {
            if (time < m_startTime)
            {
                return -1;
            }

            return m_endTime;
        }

        /// <summary>
        /// Joins the raw characters. m_color is ignored here, unlike the music video variant.
        /// </summary>
        public string GetWord()
        {
            string word = string.Empty;

            foreach (ReadToMeVideoChar c in m_chars)
            {
                word += c.m_char;
            }

            return word;
        }
    }

    public class ReadToMeVideoChar
    {
        [JsonProperty("char")]
        public string m_char;
        /// <summary>
        /// The colour is deserialized but not read by any method in this file.
        /// </summary>
        [JsonProperty("color")]
        public int m_color;
    }
}
