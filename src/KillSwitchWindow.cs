/*
 * Popup window for kill switch prompts that, after the base Window setup, refreshes the
 * translation of its title, message and button label children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYDAVIK.Core.V1.Localization;

public class KillSwitchWindow : Window
{
    protected override void InitWindow(string title, string message, string windowsStyle, System.Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = false)
    {
        base.InitWindow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);

        if (title != null)
            TranslateTextInChild("title", windowsStyle);
        if(message != null)
            TranslateTextInChild("message", windowsStyle);

        // Label children are found by position, so the second label uses the child named label_1;
        // empty labels are skipped and lables must not be null.
        for (int idx = 0; idx < lables.Count; idx++)
        {
            string label = lables[idx];
            if (!string.IsNullOrEmpty(label))
                TranslateTextInChild("label_" + idx, windowsStyle);
        }
    }

    private void TranslateTextInChild(string childName, string windowsStyle)
    {
        // The search includes inactive children and takes the first Transform with the exact name;
        // a missing child or missing TextToTranslate_Popups component logs an error and leaves
        // that text untranslated.
        Transform title = transform.GetComponentsInChildren<Transform>(true).Where(t => t.name == childName).FirstOrDefault();
        if (title == null)
        {
            Debug.LogError("Child with name " + childName + " not found in style windowsStyle = " + windowsStyle);
            return;
        }

        TextToTranslate_Popups component = title.GetComponent<TextToTranslate_Popups>();
        if(component == null)
        {
            Debug.LogError("no TextToTranslate_Popups component found in child with name " + childName + " not found in style windowsStyle = " + windowsStyle, gameObject);
            return;
        }

        component.RefreshDumpKeyAndTranslate();
    }
}
