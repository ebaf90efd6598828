/*
 * Scene entry point: Awake calls Init, then Start creates a drawing model and loads document
 * "doc_1" from streaming assets through the Facade. With isNew fixed to false, the blank 640x480
 * branch does not run.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Doodle
{
	public class DrawingSceneController : SceneController
	{
		protected Texture2D m_backImageFromPayload;

		void Awake()
		{
			Init();
		}

		private void Start()
		{
			bool isNew = false;
			if (isNew) {
				Facade.instance.Run(new CreateNewDrawingModelIC());
				Facade.instance.Run(new CreateNewDrawingDocumentIC(640, 480));
			}else {
				Facade.instance.Run(new CreateNewDrawingModelIC());
				Facade.instance.Run(new LoadDocumentIC(DocumentFolderType.STREAMING_ASSETS, "doc_1", typeof(DrawingDocument)));
			}
		}
	}
}
