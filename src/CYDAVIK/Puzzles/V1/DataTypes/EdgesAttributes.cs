/*
 * One value per side of a jigsaw piece (Top, Left, Bottom, Right).
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Puzzles.V1.Jigsaw;

namespace CYDAVIK.Puzzles.V1.DataTypes
{
	public class EdgesAttributes<T>
	{
		private static readonly EdgeEnum[] m_allEdges = (EdgeEnum[])Enum.GetValues(typeof(EdgeEnum));

		private T[] m_values = new T[m_allEdges.Length];

		public T this[EdgeEnum edge]
		{
			get { return m_values[(int)edge]; }
			set { m_values[(int)edge] = value; }
		}

		public IEnumerable<EdgeEnum> AllEdges
		{
			get { return m_allEdges; }
		}
	}
}
