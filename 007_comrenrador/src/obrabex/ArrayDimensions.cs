/*
 * Records the length of each dimension of an array to convert, together with the expected array
 * type, and creates the target array from them. ArgConverter.convertArray calls getDimensions,
 * then createArray, then start, to get an ArrayCoordinates that walks this shape.
 */
using System;

namespace com.renrador.obrabex
{
	/// <summary>
	/// Holds the lengths of each dimension of an array to be converted.
	/// </summary>
	internal class ArrayDimensions
	{
		private int[] dimensions;
		private Type signature;

		private ArrayDimensions(int[] dim, Type sig)
		{
			dimensions = dim;
			signature = sig;
		}

		public int getRank()
		{
			return dimensions.Length;
		}

		public int this[int index]
		{
			get
			{
				return dimensions[index];
			}
		}

		public static ArrayDimensions getDimensions(Array inputArray, Type expectedSignature)
		{
			int rank;
			// The rank comes from the expected type when that type is an array, so a nested input
			// can fill a multidimensional target. Example: an object[] of 3 arrays, each of length
			// 4, with int[,] expected gives rank 2 and lengths {3,4}.
			if (expectedSignature.IsArray)
				rank = expectedSignature.GetArrayRank();
			else
				rank = inputArray.Rank;

			int[] dims = new int[rank];
			for (int i = 0; i < dims.Length; i++)
			{
				dims[i] = getLength(inputArray, i);
			}
			return new ArrayDimensions(dims, expectedSignature);
		}

		public static ArrayDimensions getSliceDimensions(Array theArray, Type sliceType)
		{
			int rank = sliceType.GetArrayRank();
			int[] dims = new int[rank];
			for (int i = 0; i < dims.Length; i++)
			{
				dims[i] = getLength(theArray, i + 1);
			}
			return new ArrayDimensions(dims, sliceType);
		}

		private static int getLength(Array inputArray, int dim)
		{
			int rank = inputArray.Rank;
			if (dim < rank)
			{
				return inputArray.GetLength(dim);
			}

			// look into the first element for the deeper dimensions
			int[] firstIndex = new int[rank];
			// Lengths past the array's own rank are read from its first element only, so every
			// nested array is taken to be as long as the first one. An empty array here makes
			// GetValue throw.
			Array.Clear(firstIndex, 0, rank);
			object firstElement = inputArray.GetValue(firstIndex);
			Array subArray;
			if (firstElement is BELTATRAArrayWrapper)
			{
				subArray = (Array)((BELTATRAArrayWrapper)firstElement).Array;
			}
			else
				subArray = (Array)firstElement;
			return getLength(subArray, dim - rank);
		}

		public Array createArray()
		{
			Type elementType = signature.GetElementType();
			try
			{
				return Array.CreateInstance(elementType, dimensions);
			}
			catch (NotSupportedException)
			{
				// Turned into BELTATRAGenericException so convertArray can fall back to a computed
				// element type.
				throw new BELTATRAGenericException();
			}
		}

		public ArrayCoordinates start()
		{
			return ArrayCoordinates.startCoord(this);
		}
	}
}
