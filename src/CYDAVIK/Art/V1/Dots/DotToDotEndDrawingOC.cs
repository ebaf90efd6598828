/*
 * Carries the two dot indexes and the correctness flag to the view. On a wrong connection it only
 * logs a message, and it always returns 0.
 */
using System;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
	public class DotToDotEndDrawingOC : OutputCommand
	{
		public int dotIndexFirst { get; set; }
		public int dotIndexSecond { get; set; }

		public bool isConnectedCorrect { get; set; }
		#region ICommand implementation

		/// <summary>
		/// The parameterless constructor leaves both indexes at 0 and the flag false.
		/// </summary>
		public DotToDotEndDrawingOC ()
		{
		}

		public DotToDotEndDrawingOC (int dotIndexFirst, int dotIndexSecond, bool isConnectedCorrect)
		{
			this.isConnectedCorrect = isConnectedCorrect;
			this.dotIndexSecond = dotIndexSecond;
			this.dotIndexFirst = dotIndexFirst;
		}

		public override string ToString ()
		{
			return String.Format ("{0}:{1},{2},{3}", GetType ().Name, dotIndexFirst, dotIndexSecond, isConnectedCorrect);
		}

		protected override float Execute (View view)
		{
			if (isConnectedCorrect) {
				
			} else {
				Debug.Log ("Play connect Fail Effect");
			}
			return 0;
		}
		#endregion
	}
}
