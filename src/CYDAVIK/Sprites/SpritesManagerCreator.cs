/*
 * Empty MonoBehaviour with no members; attaching it adds no behaviour.
 */
using UnityEngine;

namespace CYDAVIK.Sprites
{
	public class SpritesManagerCreator : MonoBehaviour
	{
	}
}
