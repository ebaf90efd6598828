/*
 * A serializable container of PaintByLevelInfo entries with no members of its own.
 */
using UnityEngine;

using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByLevelsContainer : SerializableContainer<PaintByLevelInfo>
    {
    }
}
