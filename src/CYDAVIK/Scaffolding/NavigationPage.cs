/*
 * Builds a page of link buttons at Start: the page title is set from pageName, and one prefab
 * button is made per Link. Each button sends a LoadSceneSC named after its link through the
 * Transmitter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;

namespace CYDAVIK.Scaffolding
{
    public class NavigationPage : MonoBehaviour
    {
        public const string BUTTON_PREFAB_NAME = "Link";

        public List<Link> links = new List<Link>();
        public string pageName = "Page Name";

        private void Start()
        {
            CreateLinkButtons();
        }

        public void CreateLinkButtons()
        {
            // Takes the first Text under the parent; the search runs before any link buttons
            // exist.
            Text titleText = transform.parent.GetComponentInChildren<Text>();
            titleText.text = pageName;

            foreach (var link in links)
            {
                // Each link gets its own instance of the "Link" prefab from Resources. The foreach
                // variable is fresh on each pass, so every click handler sends its own link.
                var buttonObject = (GameObject)Instantiate(Resources.Load(BUTTON_PREFAB_NAME));
                buttonObject.transform.SetParent(transform, false);

                var linkButton = buttonObject.GetComponent<Button>();
                linkButton.GetComponentInChildren<Text>().text = link.name;

                linkButton.onClick.AddListener(() =>
                {
                    OnLinkButtonPressed(link);
                });
            }
        }

        public void OnLinkButtonPressed(Link link)
        {
            print("Open scene " + link.name);

            if (link.isWebview)
            {
                Transmitter.instance.Send(new LoadSceneSC(link.name));
            }
            else
            {
                Transmitter.instance.Send(new LoadSceneSC(link.name));
            }
        }
    }
}
