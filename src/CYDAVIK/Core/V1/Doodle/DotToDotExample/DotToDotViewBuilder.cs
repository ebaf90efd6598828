/*
 * Creates the dot views and a helper circle from a DotToDotDocument, and moves the circle between
 * dots on request. BuildNewDocument destroys and rebuilds all dots on each call and places the
 * circle on the current dot. When a difficulty panel exists, it also passes the level's click
 * setting to the drawing controller as its auto-drawing state. HandleOC receives circle updates
 * and forwards them to SetCirclePosition and SetActiveCircleAroundDot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;


namespace CYDAVIK.Core.V1.Doodle.DotToDotExample
{
	public class DotToDotViewBuilder : DrawingViewBuilder, IMonoListener<UpdateCurrentCircleAroundDotPositionOC>
	{
		[SerializeField]
		GameObject m_dotViewContainer;
		[SerializeField]
		GameObject m_dotPrefab;
		[SerializeField]
		GameObject m_dotCirclePrefab;

		GameObject m_circle;

		private List<DotView> m_dots = new List<DotView> ();

		private float circleSpeed = 6;

		private Coroutine m_moveCircleRoutine;

		public override void BuildNewDocument(Document doc)
		{
			// The circle is created once and kept across documents, so the level's helper
			// visibility applies only at creation; later changes go through
			// SetActiveCircleAroundDot.
			if(m_circle == null)
			{
				m_circle = GameObject.Instantiate(m_dotCirclePrefab);
				m_circle.transform.SetParent(m_dotViewContainer.transform);
				m_circle.SetActive((doc as DotToDotDocument).levels.GetById(doc.currentLevelDifficulty).isVisibleDotHelper);
			}

			base.BuildNewDocument(doc);

			ClearAllDots();
			BuildDots((doc as DotToDotDocument).dots);
			SetCirclePosition((doc as DotToDotDocument).currentDotIndex);


			if(ChangeLevelDifficultyPanel.instance != null)
			{
				ChangeLevelDifficultyPanel.instance.currentLevelDifficulty = doc.currentLevelDifficulty;
				ChangeLevelDifficultyPanel.instance.maxLevelDifficulty = (doc as DotToDotDocument).levels.count;

				DotToDotDrawingController controller = DrawingController.instance as DotToDotDrawingController;
				controller.ChangeAutoDrawingState((doc as DotToDotDocument).levels.GetById(doc.currentLevelDifficulty).isClickNeeded);
			}
		}
			
		void ClearAllDots()
		{
			foreach(DotView c in m_dots)
			{
                GameObject.DestroyObject(c.gameObject);
			}
			m_dots.Clear();
		}

		void BuildDots(DotInfoContainer dots)
		{
			DotToDotDrawingController controller = transform.GetComponentInChildren<DotToDotDrawingController>();

			// Dots are appended in the dictionary's value order, and SetCirclePosition indexes
			// m_dots by dot index, so that order must match the ids.
			foreach( DotInfo c in dots.children.Values)
			{
				GameObject go  = GameObject.Instantiate(m_dotPrefab);
				DotView dotView = go.AddComponent<DotView>();
				m_dots.Add(dotView);
				dotView.index = c.id;
				dotView.dotToDotDrawingController = controller;
				// Ids start at 0 while names and labels start at 1, so id 0 appears as "1".
				go.name = "dot_" + (c.id + 1);
				go.transform.SetParent(m_dotViewContainer.transform);
				go.transform.localPosition = c.position;
				go.GetComponent<Image>().color = Color.blue;

                Text text = go.GetComponentInChildren<Text>();
				text.text = (c.id+1).ToString();
			}

		}

		public void SetCirclePosition(int dotIndex)
		{
			// A running move is stopped first so two coroutines never drive the circle at once.
			if(m_moveCircleRoutine != null)
			{
				StopCoroutine(m_moveCircleRoutine);
				m_moveCircleRoutine = null;
			}
			// The first dot is snapped to directly, and any other dot is approached by animation.
			if(dotIndex == 0)
			{
				m_circle.transform.position = m_dots[dotIndex].transform.position;
			}
			else
                m_moveCircleRoutine = StartCoroutine(MoveCircle(m_dots[dotIndex].transform.position));
		}

		public float HandleOC(UpdateCurrentCircleAroundDotPositionOC command)
		{
			SetCirclePosition(command.dotIndex);
			if(command.isStateUpdateNeeded)
			{
				SetActiveCircleAroundDot(command.isActive);
			}
			return 0;
		}

		public void SetActiveCircleAroundDot(bool state)
		{
			m_circle.SetActive(state);
		}

		private IEnumerator MoveCircle(Vector3 targetPos)
		{
			Vector3 deltaPosition = (targetPos - m_circle.transform.position).normalized;

			// Steps circleSpeed units per frame along a fixed direction until within 5 units, then
			// snaps; a 100-unit gap takes 16 frames to reach 4 units before the snap.
			while(Vector3.Distance(targetPos, m_circle.transform.position)>5)
			{
				m_circle.transform.Translate(deltaPosition* circleSpeed);
				yield return null;
			}
			m_circle.transform.position = targetPos;
			yield return null;
		}
	}
}
