/*
 * Reads matrices and vectors typed at the console, prints them, and does dense double arithmetic
 * on them: transpose, sum, product, dot product, difference, QR eigenvalues, row and column
 * slices, and vector and matrix norms. All members are static and keep no state between calls. The
 * norm methods build on the slicing and arithmetic: column and row norms slice with DivideArray
 * and then apply a vector norm, and the matrix 2-norm chains Transpose, Multiply and
 * ArrayEigenvalue. Sizes come from GetUpperBound, so arrays are taken as zero-based.
 */
using System;
namespace dranovex
{
	/// <summary>
	/// 矩阵输入输出函数
	/// </summary>
	public class ArrayIO
	{
		//写入矩阵
		public static double[,] InPut(int m, int n)
		{
			double[,] Array = new double[m, n];
			for (int i = 0; i <= Array.GetUpperBound(0); i++)
			{
				Console.WriteLine("输入第" + (i + 1) + "个行向量：");
				char b = ' ';
				string intsr = Console.ReadLine();
				// Two spaces in a row give an empty token, which fails to convert.
				string[] temparray = intsr.Split(b);
				for (int j = 0; j <= Array.GetUpperBound(1); j++)
				{
					Array[i, j] = Convert.ToDouble(temparray[j]);
				}
			}
			return Array;
		}
		//输出矩阵
		public static void OutPut(double[,] array)
		{
			for (int i = array.GetLowerBound(0); i <= array.GetUpperBound(0); i++)
			{
				// Rows are numbered from 1, as InPut and the vector output number them.
				Console.WriteLine("第" + (i + 1) + "个行向量");
				for (int j = array.GetLowerBound(1); j <= array.GetUpperBound(1); j++)
				{
					// The last entry of a row ends the console line; earlier entries stay on the
					// same line.
					if (j == array.GetUpperBound(1))
					{
						Console.WriteLine("" + array[i, j] + "]");
					}
					else
					{
						Console.Write("[" + array[i, j]);
					}
				}
			}
		}
		//输出向量
		public static void OutPut(double[] X)
		{
			for (int i = 0; i < X.Length; i++)
			{
				// Entries are tagged with their 1-based position, e.g. {5, 7} prints "[1]5[2]7"
				// and then a newline.
				if (i == (X.Length - 1))
				{
					Console.WriteLine("[" + (i + 1) + "]" + X[i]);
				}
				else
				{
					Console.Write("[" + (i + 1) + "]" + X[i]);
				}
			}
		}
		//输入向量
		public static double[] InPut(int k)
		{
			double[] X = new double[k];
			for (int i = 0; i <= X.GetUpperBound(0); i++)
			{
				// Each number is typed on its own line.
				X[i] = Convert.ToDouble(Console.ReadLine());
			}
			return X;
		}
	}

	/// <summary>
	/// 矩阵计算函数
	/// </summary>
	public class CalculateArray
	{
		public CalculateArray()
		{
		}
		//计算矩阵的转置
		public static double[,] Transpose(double[,] array)
		{
			// Result dimensions are swapped, e.g. a 2×3 input gives a 3×2 output with arrayT[j,i]
			// = array[i,j].
			double[,] arrayT = new double[array.GetUpperBound(1) + 1, array.GetUpperBound(0) + 1];
			for (int i = 0; i <= array.GetUpperBound(0); i++)
			{
				for (int j = 0; j <= array.GetUpperBound(1); j++)
				{
					arrayT[j, i] = array[i, j];
				}
			}
			return arrayT;
		}
		//计算矩阵的加
		public static double[,] Add(double[,] array1, double[,] array2)
		{
			int RowUpper1 = array1.GetUpperBound(0) + 1;
			int RowUpper2 = array2.GetUpperBound(0) + 1;
			int ColUpper1 = array1.GetUpperBound(1) + 1;
			int ColUpper2 = array2.GetUpperBound(1) + 1;
			if (RowUpper1 != RowUpper2)
			{
				throw new Exception("两矩阵行数不相等!");
			}

			if (ColUpper1 != ColUpper2)
			{
				throw new Exception("两矩阵列数不相等!");
			}
			// The sum is written into array1 in place and that same array is returned, so the
			// caller's first argument is changed.
			for (int i = 0; i < RowUpper1; i++)
			{
				for (int j = 0; j < ColUpper1; j++)
				{
					array1[i, j] += array2[i, j];
				}
			}
			return array1;
		}

		//计算矩阵的乘(模仿MATLAB而来）
		/// <summary>
		/// 矩阵的乘
		/// </summary>
		public static double[,] Multiply(double[,] array1, double[,] array2)
		{
			int RowUpper1 = array1.GetUpperBound(0) + 1;
			int RowUpper2 = array2.GetUpperBound(0) + 1;
			int ColUpper1 = array1.GetUpperBound(1) + 1;
			int ColUpper2 = array2.GetUpperBound(1) + 1;
			// Shape check: an m×p matrix times a p×q matrix gives m×q, e.g. 2×3 times 3×4 gives
			// 2×4; the result array is allocated before the check.
			double[,] array3 = new double[RowUpper1, ColUpper2];
			if (ColUpper1 != RowUpper2)
			{
				throw new Exception("矩阵相乘参数错误！");
			}
			// Each array3 cell starts at zero and collects the dot product of row j of array1 with
			// column i of array2.
			for (int i = 0; i < ColUpper2; i++)
			{
				for (int j = 0; j < RowUpper1; j++)
				{
					for (int k = 0; k < ColUpper1; k++)
					{
						array3[j, i] += array1[j, k] * array2[k, i];
					}
				}
			}
			return array3;
		}
		//计算向量X，Y的观积
		public static double Multiply(double[] X, double[] Y)
		{
			double sum = 0;
			// The length of X sets how many terms are summed.
			for (int i = 0; i < X.Length; i++)
			{
				sum += X[i] * Y[i];
			}
			return sum;
		}
		//计算向量X，Y的差
		public static double[] Minus(double[] X, double[] Y)
		{
			// The result has X's length; each entry is X[i] − Y[i].
			double[] XminusY = new double[X.Length];
			for (int i = 0; i < X.Length; i++)
			{
				XminusY[i] = X[i] - Y[i];
			}
			return XminusY;
		}
		//计算矩阵的特征值，并返回特征值所组成的向量
		public static double[] ArrayEigenvalue(double[,] A)
		{
			// QR iteration: Gram-Schmidt on the columns splits A into Q and an upper triangular R,
			// and R·Q, which has the same eigenvalues as Q·R, takes the place of A. With real
			// eigenvalues of distinct size A turns upper triangular, and its diagonal holds the
			// eigenvalues, the largest first. The caller's array is not changed.
			int n = A.GetUpperBound(0) + 1;
			double[] eigenvalue = new double[n];
			// At most 1000 steps are run; if the test below never passes, the diagonal after the
			// last step is returned.
			for (int step = 0; step < 1000; step++)
			{
				double[,] Q = new double[n, n];
				double[,] R = new double[n, n];
				for (int j = 0; j < n; j++)
				{
					for (int r = 0; r < n; r++)
					{
						// Column j of A is copied, and the loop below makes it orthogonal to
						// columns 0..j−1 of Q.
						Q[r, j] = A[r, j];
					}
					// The parts along the earlier columns of Q are taken out.
					for (int i = 0; i < j; i++)
					{
						for (int r = 0; r < n; r++)
						{
							R[i, j] += Q[r, i] * Q[r, j];
						}
						for (int r = 0; r < n; r++)
						{
							Q[r, j] -= R[i, j] * Q[r, i];
						}
					}
					for (int r = 0; r < n; r++)
					{
						R[j, j] += Q[r, j] * Q[r, j];
					}
					// R[j,j] becomes the length of what remains of column j, and dividing by it
					// makes the Q column unit length.
					R[j, j] = Math.Sqrt(R[j, j]);
					for (int r = 0; r < n; r++)
					{
						// A column that is all zero leaves a zero column of Q and a zero row of R.
						Q[r, j] = R[j, j] == 0 ? 0 : Q[r, j] / R[j, j];
					}
				}
				A = Multiply(R, Q);
				// Stops once every entry below the diagonal is negligible beside the largest entry.
				double below = 0, largest = 0;
				for (int i = 0; i < n; i++)
				{
					for (int j = 0; j < n; j++)
					{
						largest = Math.Max(largest, Math.Abs(A[i, j]));
						if (i > j)
						{
							below = Math.Max(below, Math.Abs(A[i, j]));
						}
					}
				}
				// Example: with largest entry 10, the loop stops once every below-diagonal entry
				// is at most 1e-14; an all-zero matrix stops after the first step.
				if (below <= largest * 1e-15)
				{
					break;
				}
			}
			for (int i = 0; i < eigenvalue.Length; i++)
			{
				eigenvalue[i] = A[i, i];
			}
			return eigenvalue;
		}
	}
	/// <summary>
	/// 矩阵分割函数
	/// </summary>
	public class DivideArray
	{
		public DivideArray()
		{

		}
		//输出矩阵的行
		public static double[] FunctionRow(double[,] A, int i, int j, int k)
		{
			// Returns row i from column j to column k inclusive, so j = 1, k = 3 gives three
			// entries.
			int m = k - j;
			double[] A_row = new double[k - j + 1];
			for (int p = 0; p <= m; p++)
			{
				A_row[p] = A[i, j];
				j += 1;
			}
			return A_row;
		}

		//输出矩阵的行
		public static double[] FunctionRow(double[,] A, int i)
		{
			int rownum = A.GetUpperBound(1) + 1;
			double[] Rowi = new double[rownum];
			for (int j = 0; j < rownum; j++)
			{
				Rowi[j] = A[i, j];
			}
			return Rowi;
		}

		//输出矩阵的列
		public static double[] FunctionCol(double[,] A, int i, int j, int k)
		{
			// Returns column i from row j to row k inclusive; here j indexes rows.
			int m = k - j;
			double[] A_col = new double[k - j + 1];
			for (int p = 0; p <= m; p++)
			{
				A_col[p] = A[j, i];
				j += 1;
			}
			return A_col;
		}

		//输出矩阵的列
		public static double[] FunctionCol(double[,] A, int j)
		{
			double[] Colj = new double[A.GetUpperBound(0) + 1];
			// Length equals the row count of A.
			for (int i = 0; i < A.GetUpperBound(0) + 1; i++)
			{
				Colj[i] = A[i, j];
			}
			return Colj;
		}
	}

	/// <summary>
	/// 范数函数 
	/// </summary>
	public class Norm
	{
		public Norm()
		{
		}

		#region//向量的范数运算

		public static double Norm1(double[] vector)
		{
			double n1 = 0;
			for (int i = 0; i < vector.Length; i++)
			{
				// Sum of absolute values, e.g. {3, −4} gives 7.
				n1 += Math.Abs(vector[i]);
			}
			return (n1);
		}

		public static double Norm2(double[] vector)
		{
			double n2 = 0;
			for (int i = 0; i < vector.Length; i++)
			{
				// Square root of the sum of squares, e.g. {3, −4} gives 5.
				n2 += Math.Pow(vector[i], 2);
			}
			return (Math.Sqrt(n2));
		}

		public static double NormInfinity(double[] vector)
		{
			// Starts at 0, so an empty vector gives 0; otherwise the largest absolute entry.
			double nInfinity = 0;
			for (int i = 0; i < vector.Length; i++)
			{
				if (Math.Abs(vector[i]) > nInfinity)
				{
					nInfinity = Math.Abs(vector[i]);
				}
			}
			return (nInfinity);
		}
		#endregion

		#region//矩阵的1范数、2范数、∞范数（上面的Norm1、Norm2、NormInfinity这3个方法依然有用
		/// <summary>
		/// These six methods apply a vector norm to one column or one row, selected by zero-based
		/// index.
		/// </summary>
		public static double Norm1Colnum(double[,] array,int Colnum)
		{
			double[] temparray = DivideArray.FunctionCol(array, Colnum);
			return (Norm1(temparray));
		}

		public static double Norm1Row(double[,] array, int Row)
		{
			double[] temparray = DivideArray.FunctionRow(array, Row);
			return (Norm1(temparray));
		}

		public static double Norm2Colnum(double[,] array, int Colnum)
		{
			double[] temparray = DivideArray.FunctionCol(array, Colnum);
			return (Norm2(temparray));
		}

		public static double Norm2Row(double[,] array, int Row)
		{
			double[] temparray = DivideArray.FunctionRow(array, Row);
			return (Norm2(temparray));
		}

		public static double NormInfinityColnum(double[,] array, int Colnum)
		{
			double[] temparray = DivideArray.FunctionCol(array, Colnum);
			return (NormInfinity (temparray));
		}

		public static double NormInfinityRow(double[,] array, int Row)
		{
			double[] temparray = DivideArray.FunctionRow(array, Row);
			return (NormInfinity(temparray));
		}

		public static double Norm1(double[,] array)
		{
			int cols = array.GetUpperBound(1) + 1;
			double nowmax = 0;
			double[] temparray;
			// Largest absolute column sum: for [[1,−2],[3,4]] the column sums are 4 and 6, giving
			// 6.
			for (int i = 0; i < cols; i++)
			{
				temparray = DivideArray.FunctionCol(array, i);
				if (Norm1(temparray) > nowmax)
				{
					nowmax = Norm1(temparray);
				}
			}
			return (nowmax);
		}

		public static double NormInfinity(double[,] array)
		{
			int rows = array.GetUpperBound(0) + 1;
			double nowmax = 0;
			double[] temparray;
			for (int i = 0; i < rows; i++)
			{
				// Largest absolute row sum: Norm1 of each row, so [[1,−2],[3,4]] gives 3 and 7,
				// hence 7.
				temparray = DivideArray.FunctionRow(array, i);
				if (Norm1(temparray) > nowmax)
				{
					nowmax = Norm1(temparray);
				}
			}
			return (nowmax);
		}

		public static double Norm2(double[,] array)
		{
			double nowmax = 0;
			double[,] trianarray = CalculateArray.Transpose(array); //计算array的转置
			// AᵀA is square with the column count of the input, so the eigenvalues below can be
			// found whatever shape the input has.
			double[,] temparray = CalculateArray.Multiply(trianarray, array); //上面已定义了，当Array1参数错误时也会抛出异常
			double[] eigenvalue = CalculateArray.ArrayEigenvalue(temparray);//如果停在这里时，可通过监视temparray和eigenvalue看得效果
			// Starting from 0 means negative diagonal values from rounding are passed over, so
			// Math.Sqrt always gets a non-negative value.
			for (int i = 0; i < eigenvalue.Length; i++)
			{
				if (nowmax < eigenvalue[i])
				{
					nowmax = eigenvalue[i];//求得temparray最大的特征值
				}
			}
			// The 2-norm is the square root of the largest eigenvalue of AᵀA.
			return (Math.Sqrt(nowmax));
		}

		/// <summary>
		/// 矩阵的弗罗贝尼乌斯范数
		/// </summary>
		public static double NormF(double[,] array)
		{
			int rows = array.GetUpperBound(0)+1;
			int cols = array.GetUpperBound(1)+1;
			double sum = 0;
			// Only square matrices are accepted; otherwise the result is the square root of the
			// sum of all squared entries.
			if (rows != cols)
			{
				throw new Exception("矩阵不是方阵，不能调用本函数！");
			}
			for (int i = 0; i < rows; i++)
			{
				for (int j = 0; j < cols; j++)
				{
					sum += array[i,j] * array[i,j];
				}
			}
			return (Math.Sqrt(sum));
		}
		#endregion

	}
}
