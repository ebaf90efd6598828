/*
 * Reads a ticket count from a UI text field, packs it with fixed menu values into ticket machine
 * data, and sends that data through the shared Transmitter instance at the end of the current
 * frame. A separate handler switches the translation language between English and French on each
 * call.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;

public class TestTicketMachine : MonoBehaviour
{
    [SerializeField]
    private Text m_numberOfTickets;

    private bool m_languageFlag;

	IEnumerator Start ()
    {
        //Wait for one inject on start
        yield return new WaitForSeconds(1f);
	}

    public void InvokeTM()
    {
        int tmp = 0;
        // If the text is not a valid integer, TryParse sets tmp to 0, so zero tickets are sent.
        int.TryParse(m_numberOfTickets.text, out tmp);
        CYDAVIK.Core.V1.TicketMachine.TicketMachineData tmData = new CYDAVIK.Core.V1.TicketMachine.TicketMachineData()
        {            
            numberOfTickets = tmp,
            continueImg = string.Empty,
            continueSound = string.Empty,
            continueUrl = string.Empty,
            currentCid = 5251,
            moreImage = string.Empty,
            moreSound = string.Empty,
            moreText = "More Songs",
            moreUrl = string.Empty
        };

        StartCoroutine(CallTicketMachine(tmData));
    }

    private IEnumerator CallTicketMachine(CYDAVIK.Core.V1.TicketMachine.TicketMachineData ticketMachineData)
    {
        yield return new WaitForEndOfFrame();

        TicketMachineDataSC machineInit = new TicketMachineDataSC(ticketMachineData);
        Transmitter.instance.Send(machineInit);
        yield return null;

    }

    public void ChangeLanguage()
    {
        // The flag starts false, so the first call selects fr_FR and sets the flag, and the second
        // selects en_US, alternating from then on.
        Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.SelectLanguage(m_languageFlag ? Core.Localization.LinguaFranca.Runtime.Language.en_US : Core.Localization.LinguaFranca.Runtime.Language.fr_FR, true);
        m_languageFlag = !m_languageFlag;
    }

}
