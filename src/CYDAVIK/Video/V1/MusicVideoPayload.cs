/*
 * Defines the JSON shape for a music video payload and the lookup of the lyric line to show at a
 * given playback time. GetLyrics scores each line through MusicVideoLine.ContainsTime, which takes
 * the highest MusicVideoWord.ContainsTime among its words, and then renders the winning line as
 * colour-tagged text.
 */
using Newtonsoft.Json;
using CYDAVIK.WebServices.V1;


namespace CYDAVIK.Video.V1
{
	public class MusicVideoPayload : Payload
	{
		[JsonProperty("game_result_id")]
		public long m_game;

		[JsonProperty("engine_info")]
		public MusicVideoEngineInfo m_engineInfo;
	}

	public class MusicVideoEngineInfo
	{
		[JsonProperty("activity_info")]
		public MusicVideoActivityInfo m_activityInfo;

		[JsonProperty("content_info")]
		public MusicVideoContentInfo m_contentInfo;
	}

	public class MusicVideoActivityInfo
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

	public class MusicVideoContentInfo
	{
		[JsonProperty("has_glossary")]
		public bool m_hasGlossary;

		[JsonProperty("movie_path")]
		public string m_moviePath;

		[JsonProperty("lyrics")]
		public MusicVideoLyrics m_lyrics;
	}

    public class MusicVideoLyrics
    {
        [JsonProperty("lines")]
        public MusicVideoLine[] m_lines;

        /// <summary>
        /// Picks the line with the strictly highest score, so the earlier line wins a tie. A line
        /// scoring -1 never beats the starting weight, so when no word in any line has started yet,
        /// the result is an empty string. For example, with line A's words ending at 2 and 5 and
        /// line B's word starting at 6 and ending at 8, time 4 picks A (score 5), while time 7
        /// picks B (score 8).
        /// </summary>
        public string GetLyrics(float time)
        {
            MusicVideoLine line = null;
            float weight = -1;

            foreach (MusicVideoLine l in m_lines)
            {
                float result = l.ContainsTime(time);
                if (result > weight)
                {
                    weight = result;
                    line = l;
                }
            }

            if (line != null)
            {
                return line.GetLine();
            }

            return string.Empty;
        }
    }

    public class MusicVideoLine
    {
        [JsonProperty("highlight")]
        public bool m_highlight;

        [JsonProperty("words")]
        public MusicVideoWord[] m_words;

        /// <summary>
        /// The first word always sets the weight, and a larger later result replaces it. A line
        /// with no words returns -1.
        /// </summary>
        public float ContainsTime(float time)
        {
            float weight = -1;

            foreach (MusicVideoWord w in m_words)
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
        /// Every word, including the last, is followed by a space, so the text always ends with
        /// one.
        /// </summary>
        public string GetLine()
        {
            string line = string.Empty;

            foreach (MusicVideoWord w in m_words)
            {
                line += w.GetWord();
                line += " ";
            }

            return line;
        }
    }

    public class MusicVideoWord
    {
        [JsonProperty("start_time")]
        public float m_startTime;

        [JsonProperty("end_time")]
        public float m_endTime;

        [JsonProperty("italic")]
        public bool m_italic;

        [JsonProperty("chars")]
        public MusicVideoChar[] m_chars;

        /// <summary>
        /// Only the start is checked. Once the time passes the start, the word scores its end time,
        /// even after that end has passed.
        /// </summary>
        public float ContainsTime(float time)
        {
            if (time < m_startTime)
            {
                return -1;
            }

            return m_endTime;
        }

        public string GetWord()
        {
            string word = string.Empty;

            foreach (MusicVideoChar c in m_chars)
            {
                word += c.GetChar();
            }

            return word;
        }
    }

    public class MusicVideoChar
    {
        [JsonProperty("char")]
        public string m_char;
        [JsonProperty("color")]
        public int m_color;

        public string GetChar()
        {
            // Formats the colour as at least six uppercase hex digits inside a rich-text colour
            // tag, so 16711680 becomes "<color=#FF0000>". Values above 0xFFFFFF produce more than
            // six digits.
            string s = m_color.ToString("X6");
            return "<color=#"+ s + ">" + m_char + "</color>";
        }
    }
}
