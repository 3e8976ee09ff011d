/*
 * Walks every position of an array shape held by an ArrayDimensions as one flat list of indices,
 * spanning the dimensions of a multidimensional array and going down into nested arrays.
 * ArgConverter.convertArray gets a walker from ArrayDimensions.start and calls next before each
 * step. It then reads the source with getValue and writes the same position of the target with
 * setValue.
 */
using System;

namespace com.renrador.obrabex
{
	/// <summary>
	/// Walks the coordinates of a (possibly multidimensional and jagged) array.
	/// </summary>
	internal class ArrayCoordinates
	{
		private ArrayDimensions dimensions;
		private int[] coords;
		/// <summary>
		/// Only walkers made by startCoord can be advanced; a walker made by injectIntoSlice throws
		/// in next.
		/// </summary>
		private bool canBeIncremented;

		private ArrayCoordinates(ArrayDimensions dim)
		{
			dimensions = dim;
			coords = new int[dimensions.getRank()];
			Array.Clear(coords, 0, coords.Length);
			canBeIncremented = true;
		}

		private ArrayCoordinates(ArrayCoordinates ac, int index)
		{
			canBeIncremented = false;
			dimensions = ac.dimensions;
			coords = new int[ac.coords.Length + 1];
			coords[0] = index;
			for (int i = 0; i < ac.coords.Length; i++)
			{
				coords[i + 1] = ac.coords[i];
			}
		}

		public static ArrayCoordinates startCoord(ArrayDimensions dimension)
		{
			ArrayCoordinates start = new ArrayCoordinates(dimension);
			// The last index starts at -1 so the first next lands on all zeros. Example with
			// lengths {2,3}: {0,-1} becomes {0,0}, then {0,2} carries to {1,0}, and {1,2} becomes
			// {2,0}, which ends the walk.
			int length = start.coords.Length;
			// position just before the first element
			start.coords[length - 1] = -1;
			return start;
		}

		public ArrayCoordinates injectIntoSlice(int index)
		{
			return new ArrayCoordinates(this, index);
		}

		/// <summary>
		/// Moves to the next coordinate.
		/// </summary>
		/// <returns>False if there are no more elements.</returns>
		public bool next()
		{
			if (!canBeIncremented)
			{
				throw new InvalidOperationException(Messages.getMessage("ARRAYCOORDINATES_1"));
			}
			int lastDim = coords.Length - 1;
			increment(lastDim);
			if (coords[0] >= dimensions[0])
			{
				return false;
			}
			return true;
		}

		private void increment(int dim)
		{
			coords[dim]++;
			if (dim == 0)
			{
				return;
			}
			if (coords[dim] >= dimensions[dim])
			{
				coords[dim] = 0;
				increment(dim - 1);
			}
		}

		public object getValue(Array theArray)
		{
			return getValue(theArray, 0);
		}

		private object getValue(object theObject, int dim)
		{
			if (dim >= coords.Length)
			{
				return theObject;
			}

			Array theArray;
			if (theObject is BELTATRAArrayWrapper)
			{
				theArray = (Array)((BELTATRAArrayWrapper)theObject).Array;
			}
			else
				theArray = (Array)theObject;

			// Each level uses as many indices as its own rank, so an int[,] takes two at once
			// while an int[][] takes one per nesting level.
			int rank = theArray.Rank;
			int[] indices = new int[rank];
			for (int i = 0; i < rank; i++)
			{
				indices[i] = coords[dim + i];
			}
			object element = theArray.GetValue(indices);
			return getValue(element, dim + rank);
		}

		public void setValue(Array theArray, object theValue)
		{
			setValue(theArray, theValue, 0);
		}

		private void setValue(Array theArray, object theValue, int dim)
		{
			int rank = theArray.Rank;
			int[] indices = new int[rank];
			for (int i = 0; i < rank; i++)
			{
				indices[i] = coords[dim + i];
			}
			// Only the innermost level is written; outer levels are only read, to reach the
			// sub-array that owns the slot.
			if (rank + dim == coords.Length)
			{
				theArray.SetValue(theValue, indices);
			}
			else
			{
				Array subArray = (Array)theArray.GetValue(indices);
				setValue(subArray, theValue, dim + rank);
			}
		}
	}
}
