/*
 * A button that carries a text label in its children; the modals wire their accept, cancel and
 * other buttons through its onClick.
 */
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
	public class TextButton : Button
	{
	}
}
