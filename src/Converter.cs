using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;

public class Converter : MonoBehaviour
{
    void Start()
    {
        Convert("xmlFile.xml", "jsonFile.json");
    }

    public void Convert(string fileNameInput, string fileNameOutput)
    {
        //(Read all text from the file that contains notes in xml.)
        string xmlFile = File.ReadAllText("/Users/devuser/Desktop/piano/" + fileNameInput);

        //(Create classes that will allow me to parse)
        JsonNoteList list = new JsonNoteList();
        list.notes = new List<JsonNote>();
        JsonNote note = null;

        //(Read it) Step through the XML stream.
        using (XmlReader reader = XmlReader.Create(new StringReader(xmlFile)))
        {
            int count = 0;
            while (reader.Read())
            {
                //(If this node has a value)
                if (reader.NodeType == XmlNodeType.Text)
                {
                    count++;

                    //(And it is the first time calling this)
                    if (count == 1)
                    {
                        //(Create a new note class instance and set id to this node value)
                        note = new JsonNote();
                        note.id = reader.Value;
                    }
                    //(If we already set Id)
                    else if (count == 2)
                    {
                        //(Assign begin)
                        note.begin = float.Parse(reader.Value, CultureInfo.InvariantCulture);
                    }
                    //(If we already set Id and Begin)
                    else if (count == 3)
                    {
                        //(Assign end)
                        note.end = float.Parse(reader.Value, CultureInfo.InvariantCulture);
                        
                        //(Add the note to the list)
                        list.notes.Add(note);
                        count = 0;
                    }
            
                }
            }

            //(Store the classes in a json file using newtonsoft dll)
            string json = JsonConvert.SerializeObject(list);
            File.WriteAllText("/Users/devuser/Desktop/piano/" + fileNameOutput, json);
        }
    }
    
    //Json model
    class JsonNoteList
    {
        public List<JsonNote> notes;
    }

    class JsonNote
    {
        public string id { get; set; }
        public float begin { get; set; }
        public float end { get; set; }
    }
}
