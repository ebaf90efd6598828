/*
 * Input command that toggles the landing page's background song and is kept out of history. When
 * the model is a LandingPageModel, it returns one output command carrying the sound id and the
 * resulting paused state. For any other model it returns an empty list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

public class SubpageSongIC : InputCommand
{
    string m_soundID;

    public SubpageSongIC(string p_soundID)
    {
        m_soundID = p_soundID;
    }

    public override bool IsCommandForHistory()
    {
        return false;
    }

    protected override List<OutputCommand> Execute(CYDAVIK.Core.V1.Frameworks.MonoMVC.Model model)
    {
        if (model is LandingPageModel)
        {
            List<CYDAVIK.Core.V1.Frameworks.MonoMVC.OutputCommand> returnValue = new List<OutputCommand>();
            
            try
            {
                bool isPaused = (model as LandingPageModel).PlayPauseBackSoung();
                returnValue.Add(new SubpageSongOC(m_soundID, isPaused));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                // If the toggle throws, no output command is added, so the returned list is empty
                // and no audio command runs.
                Debug.Log("ERROR - " + m_soundID + " song doesn't exists");
            }
            return returnValue;
        }

        return new List<OutputCommand>();
    }
}
