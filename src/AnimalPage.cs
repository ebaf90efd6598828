/// <summary>
/// Animal page that, during Awake and after base setup, registers button handlers under five child
/// paths: the footer, the button container, the arrow buttons and the fact player header; Start is
/// overridden with an empty body.
/// </summary>
public class AnimalPage : CYDAVIK.Pages.V1.BasePageWithParameters
{
	private const string BACKGROUND_MUSIC = "/artwork/snd/sitemap/zoo.mp3";

	protected override void Awake()
	{
		base.Awake();

		AddHandlerToAndRegisterButtons("Footer");
		AddHandlerToAndRegisterButtons("ButtonsContainer");
		AddHandlerToAndRegisterButtons("Footer/AnimalSelectorGroup/ArrowButtonsContainer");

		AddHandlerToAndRegisterButtons("FactPlayer/FactPlayerUI/Header");
		AddHandlerToAndRegisterButtons("FactPlayer/FactPlayerUI/Header/FactPlayerButtons");
	}

	protected override void Start() { }
}
