/*
 * Converts a lyrics XML document into a JSON string of nested dictionaries and lists, then
 * optionally writes it to a file. Both writing overloads delegate to the string-returning
 * ConvertFormatFromString and treat its "-1" return as a parse failure, logging and writing
 * nothing. The conversion walks a fixed tree of element names, each identified by its "n"
 * attribute. The output is a top-level object with "titletext", "titlecolor" and "lyrics"; each
 * line holds "highlight", "indent" and "words"; each word holds "start", "end", "italic" and
 * "chars"; each char holds "char" and "color". LyricsExtensions supplies the case-insensitive
 * comparison used at every check.
 */
using UnityEngine;
using System.IO;
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
	public class LyricsConverter : MonoBehaviour
    {
        /// <summary>
        /// Converts lyrics file in XML format to new JSON format.
        /// </summary>
        /// <param name="xmlFilePath">Filepath of XML Lyrics</param>
        /// <param name="jsonFilePath">Filepath of JSON Lyrics</param>
        public static void ConvertFormatFromFile( string xmlFilePath, string jsonFilePath )
        {
            // A missing input file is only logged, and the output file is neither created nor
            // touched.
            if (!File.Exists(xmlFilePath))
            {
                Debug.LogError("LyricsConverter: Input file not found. Path specified is " + xmlFilePath);
                return;
            }
 
            // The whole file is read into memory first, so any format error surfaces only from the
            // string conversion below.
            StreamReader reader = new StreamReader( xmlFilePath );
            string xmlContent = reader.ReadToEnd();
            reader.Close();
            string convertedLyrics = ConvertFormatFromString(xmlContent);

            // "-1" cannot collide with real output, because a successful conversion serializes a
            // dictionary and so always begins with "{".
            if (convertedLyrics.EqualsIgnoreCase("-1"))
            {
                Debug.LogError("LyricsConverter: Error in format of input file. Path specified is " + xmlFilePath);
                return;
            }
 
            // Passing false for append truncates an existing output file or creates a new one.
            StreamWriter writer = new StreamWriter( jsonFilePath, false );
            writer.Write(convertedLyrics);
			writer.Close();
			Debug.Log("Finished writing to new lyrics file, at " + DateTime.Now.ToString() );
		}

        /// <summary>
        /// Converts lyrics string in XML format to JSON format and writes to file.
        /// </summary>
        /// <param name="xmlString">String of XML Lyrics</param>
        /// <param name="jsonFilePath">Filepath of JSON Lyrics</param>
        public static void ConvertFormatFromString(string xmlString, string jsonFilePath)
        {
            // This is the same flow as ConvertFormatFromFile without the file read, and with the
            // same "-1" failure check.
            string convertedLyrics = ConvertFormatFromString(xmlString);
 
            if (convertedLyrics.EqualsIgnoreCase("-1"))
            {
                Debug.LogError("LyricsConverter: Error in format of input string.");
                return;
            }
 
            StreamWriter writer = new StreamWriter(jsonFilePath, false);
            writer.Write(convertedLyrics);
            writer.Close();
            Debug.Log("Finished writing to new lyrics file, at " + DateTime.Now.ToString());
        }

        /// <summary>
        /// Converts lyrics string in XML format to JSON format.
        /// </summary>
        /// <param name="xmlString">String of XML Lyrics</param>
        public static string ConvertFormatFromString(string xmlString)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the document does not fetch external resources such as DTDs or
            // entities that the XML refers to.
            doc.XmlResolver = null;

            // XmlException derives from SystemException, so malformed or empty input (for example
            // "", which has no root element) ends here and returns the "-1" sentinel.
            try
            {
                doc.LoadXml(xmlString);
            }
            catch (SystemException e)
            {
                Debug.LogError("LyricsConverter: Error with input content: " + e.ToString());
                return "-1";
            }

            Dictionary<string, object> newLyrics = new Dictionary<string, object>();
            // Only the first direct child of the root named "O" is checked, and it counts as
            // metadata only when its n attribute is "meta" in any letter case.
            XmlNode root = doc.DocumentElement.SelectSingleNode("O");
            {
                // Title and colour each come from the first matching child. If either one is
                // absent, its key is left out of the JSON rather than written as null.
                if (root != null && root.Attributes != null && root.Attributes["n"].Value.EqualsIgnoreCase("meta"))
                {
                    XmlNode node = root.SelectSingleNode("S");
                    if (node != null && node.Attributes != null && node.Attributes["n"].Value.EqualsIgnoreCase("title"))
                    {
                        newLyrics.Add("titletext", node.InnerText);
                    }
                    node = root.SelectSingleNode("N");
                    if (node != null && node.Attributes != null && node.Attributes["n"].Value.EqualsIgnoreCase("color"))
                    {
                        // The colour is kept as the element's raw text string and is not converted
                        // to a number.
                        newLyrics.Add("titlecolor", node.InnerText);
                    }
                }
            }

            List<Dictionary<string, object>> lines = new List<Dictionary<string, object>>();
            // The root's "A" child with n="lines" holds one "O" element per lyric line. Without
            // it, the output has no "lyrics" key at all.
            XmlNode rootLineNode = doc.DocumentElement.SelectSingleNode("A");
            if (rootLineNode != null && rootLineNode.Attributes != null && rootLineNode.Attributes["n"].Value.EqualsIgnoreCase("lines"))
            {
                XmlNodeList lineNodes = rootLineNode.SelectNodes("O");
                for (int a = 0; a < lineNodes.Count; a++)
                {
                    Dictionary<string, object> newLine = new Dictionary<string, object>();
                    // A flag counts as true for any text except "false" in any case, so "0" and ""
                    // both give true. A second flag with the same n in one line makes
                    // Dictionary.Add throw ArgumentException, which nothing here catches.
                    XmlNodeList prepNodes = lineNodes[a].SelectNodes("B");
                    for (int b = 0; b < prepNodes.Count; b++)
                    {
                        if (prepNodes[b].Attributes == null)
                        {
                            continue;
                        }

                        // The XML name "highlightAll" is written out under the JSON key
                        // "highlight", while "indent" keeps its name.
                        if (prepNodes[b].Attributes["n"].Value.EqualsIgnoreCase("highlightAll"))
                        {
                            newLine.Add("highlight", !prepNodes[b].InnerText.EqualsIgnoreCase("false"));
                        }
                        else if (prepNodes[b].Attributes["n"].Value.EqualsIgnoreCase("indent"))
                        {
                            newLine.Add("indent", !prepNodes[b].InnerText.EqualsIgnoreCase("false"));
                        }
                    }

                    List<Dictionary<string, object>> newWords = new List<Dictionary<string, object>>();
                    XmlNode wordNodes = lineNodes[a].SelectSingleNode(("A"));
                    if (wordNodes != null && wordNodes.Attributes != null && wordNodes.Attributes["n"].Value.EqualsIgnoreCase("words"))
                    {
                        XmlNodeList wordListNodes = wordNodes.SelectNodes("O");
                        for (int b = 0; b < wordListNodes.Count; b++)
                        {
                            Dictionary<string, object> newWord = new Dictionary<string, object>();
                            // Each word's numeric fields come from its "N" children, and only the
                            // n values "start", "end" and "italic" are used.
                            XmlNodeList wordPrepNodes = wordListNodes[b].SelectNodes("N");
                            for (int c = 0; c < wordPrepNodes.Count; c++)
                            {
                                if (wordPrepNodes[c].Attributes == null)
                                {
                                    continue;
                                }

                                if (wordPrepNodes[c].Attributes["n"].Value.EqualsIgnoreCase("start"))
                                {
                                    float start = 0;
                                    // Parsing uses the invariant culture with thousands separators
                                    // allowed, so "1,234.5" becomes 1234.5. Unparseable text
                                    // leaves 0, because TryParse sets its out value to the default
                                    // on failure.
                                    float.TryParse(wordPrepNodes[c].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out start);
                                    newWord.Add("start", start);
                                }
                                else if (wordPrepNodes[c].Attributes["n"].Value.EqualsIgnoreCase("end"))
                                {
                                    float end = 0;
                                    float.TryParse(wordPrepNodes[c].InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out end);
                                    newWord.Add("end", end);
                                }
                                else if (wordPrepNodes[c].Attributes["n"].Value.EqualsIgnoreCase("italic"))
                                {
                                    int italic = 0;
                                    // Unlike the times, italic is parsed as an int with the
                                    // current culture, and a failed parse writes 0.
                                    int.TryParse(wordPrepNodes[c].InnerText, out italic);
                                    newWord.Add("italic", italic);
                                }
                            }

                            List<Dictionary<string, object>> newChars = new List<Dictionary<string, object>>();
                            XmlNode charsNode = wordListNodes[b].SelectSingleNode("A");
                            // "chars" is added only when a matching "A" child exists. Every "O"
                            // inside it becomes an entry, even one with neither a char nor a
                            // colour, which stays an empty object.
                            if (charsNode != null && charsNode.Attributes != null && charsNode.Attributes["n"].Value.EqualsIgnoreCase("chars"))
                            {
                                XmlNodeList charsListNodes = charsNode.SelectNodes("O");
                                for (int c = 0; c < charsListNodes.Count; c++)
                                {
                                    Dictionary<string, object> newChar = new Dictionary<string, object>();
                                    XmlNode charNode = charsListNodes[c].SelectSingleNode("S");
                                    if (charNode != null && charNode.Attributes != null && charsListNodes[c].SelectSingleNode("S").Attributes["n"].Value.EqualsIgnoreCase("char"))
                                    {
                                        // The character is stored as the element's full inner
                                        // text, which is not limited to one character.
                                        newChar.Add("char", charNode.InnerText);
                                    }
                                    
                                    charNode = charsListNodes[c].SelectSingleNode("N");
                                    if (charNode != null && charNode.Attributes != null && charNode.Attributes["n"].Value.EqualsIgnoreCase("color"))
                                    {
                                        newChar.Add("color", charNode.InnerText);
                                    }
                                    newChars.Add(newChar);
                                }
                                newWord.Add("chars", newChars);
                            }
                            newWords.Add(newWord);
                        }
                        newLine.Add("words", newWords);
                    }
                    lines.Add(newLine);
                }
                // "lyrics" is added whenever the lines container exists, even when it holds no "O"
                // children and the list stays empty.
                newLyrics.Add("lyrics", lines);
            }

            string newContent = JsonConvert.SerializeObject(newLyrics);
            Debug.Log("Finished converting lyrics contents to new format, at " + DateTime.Now.ToString());
            return newContent;
        }
    }

    public static class LyricsExtensions
    {
        /// <summary>
        /// Uses an ordinal, culture-independent case-insensitive comparison. A null receiver throws
        /// NullReferenceException because Equals is an instance call, while a null stringB returns
        /// false.
        /// </summary>
        public static bool EqualsIgnoreCase(this string stringA, string stringB)
        {
            return stringA.Equals(stringB, StringComparison.OrdinalIgnoreCase);
        }
    }
}
