/*
 * Tests the matrix helpers: ArrayIO reads numbers from Console.In and prints to Console.Out,
 * CalculateArray does transposes, products, sums and eigenvalues, DivideArray cuts out parts of
 * rows and columns, and Norm computes vector and matrix norms. The console streams are swapped for
 * the input test and restored in finally.
 */
using System;
using System.IO;
using dranovex;
using Xunit;

public class MatrixTests
{
    [Fact]
    public void ConsoleInputAndOutput()
    {
        TextReader oldIn = Console.In;
        TextWriter oldOut = Console.Out;
        StringWriter output = new StringWriter();
        try
        {
            // The matrix takes two numbers per line and the vector one per line.
            Console.SetIn(new StringReader("1 2.5\n-3 4\n55\n-1.5\n"));
            Console.SetOut(output);
            double[,] m = ArrayIO.InPut(2, 2);
            double[] v = ArrayIO.InPut(2);
            Assert.Equal(new double[,] { { 1, 2.5 }, { -3, 4 } }, m);
            Assert.Equal(new double[] { 55, -1.5 }, v);

            // Drops whatever was written while reading, so only the printed results are compared.
            output.GetStringBuilder().Clear();
            ArrayIO.OutPut(m);
            ArrayIO.OutPut(v);
        }
        finally
        {
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
        }
        string nl = Environment.NewLine;
        // Each matrix row follows its own header line with its values run together in brackets,
        // and the vector prints a 1-based "[i]" label before each value.
        Assert.Equal("第1个行向量" + nl + "[12.5]" + nl + "第2个行向量" + nl + "[-34]" + nl + "[1]55[2]-1.5" + nl, output.ToString());
    }

    [Fact]
    public void Arithmetic()
    {
        double[,] a = { { 1, 2, 3 }, { 4, 5, 6 } };
        Assert.Equal(new double[,] { { 1, 4 }, { 2, 5 }, { 3, 6 } }, CalculateArray.Transpose(a));
        // A times its transpose: 1+4+9 = 14, 4+10+18 = 32 and 16+25+36 = 77.
        Assert.Equal(new double[,] { { 14, 32 }, { 32, 77 } }, CalculateArray.Multiply(a, CalculateArray.Transpose(a)));
        Assert.Equal(32, CalculateArray.Multiply(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 }));
        Assert.Equal(new double[] { -3, -3 }, CalculateArray.Minus(new double[] { 1, 2 }, new double[] { 4, 5 }));
        Assert.Equal(new double[,] { { 2, 4, 6 }, { 8, 10, 12 } }, CalculateArray.Add(a, (double[,])a.Clone()));
        // Eigenvalues come largest first, of triangular and full matrices alike.
        double[] eigen = CalculateArray.ArrayEigenvalue(new double[,] { { 2, 0 }, { 1, 3 } });
        Assert.Equal(3, eigen[0], 12);
        Assert.Equal(2, eigen[1], 12);
        // Trace 7 and determinant 10 give eigenvalues 5 and 2.
        eigen = CalculateArray.ArrayEigenvalue(new double[,] { { 4, 1 }, { 2, 3 } });
        Assert.Equal(5, eigen[0], 12);
        Assert.Equal(2, eigen[1], 12);

        double[,] b = { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 9 } };
        // Row 1 from column 1 to column 2 inclusive; without a range the whole row comes back.
        Assert.Equal(new double[] { 5, 6 }, DivideArray.FunctionRow(b, 1, 1, 2));
        Assert.Equal(new double[] { 7, 8, 9 }, DivideArray.FunctionRow(b, 2));
        // Column 1 from row 0 to row 1 inclusive.
        Assert.Equal(new double[] { 2, 5 }, DivideArray.FunctionCol(b, 1, 0, 1));
        Assert.Equal(new double[] { 3, 6, 9 }, DivideArray.FunctionCol(b, 2));
    }

    [Fact]
    public void SizeMismatchesThrow()
    {
        double[,] a = new double[2, 3];
        Assert.Equal("两矩阵行数不相等!", Assert.Throws<Exception>(() => CalculateArray.Add(a, new double[3, 3])).Message);
        Assert.Equal("两矩阵列数不相等!", Assert.Throws<Exception>(() => CalculateArray.Add(a, new double[2, 2])).Message);
        // A 2×3 times a 2×3 has inner sizes 3 and 2.
        Assert.Equal("矩阵相乘参数错误！", Assert.Throws<Exception>(() => CalculateArray.Multiply(a, a)).Message);
    }

    [Fact]
    public void Norms()
    {
        double[] v = { 3, -4 };
        Assert.Equal(7, Norm.Norm1(v));
        Assert.Equal(5, Norm.Norm2(v));
        Assert.Equal(4, Norm.NormInfinity(v));

        double[,] m = { { 1, -2 }, { 3, 4 } };
        // The largest column sum of absolute values: 1+3 = 4 and 2+4 = 6.
        Assert.Equal(6, Norm.Norm1(m));
        // The largest row sum: 1+2 = 3 and 3+4 = 7.
        Assert.Equal(7, Norm.NormInfinity(m));
        // For this diagonal matrix the 2-norm is the largest absolute entry.
        Assert.Equal(4, Norm.Norm2(new double[,] { { 3, 0 }, { 0, -4 } }));
        Assert.Equal(6, Norm.Norm1Colnum(m, 1));
        Assert.Equal(3, Norm.Norm1Row(m, 0));
        // sqrt(1+9) for column 0; row 1 gives sqrt(9+16) = 5.
        Assert.Equal(Math.Sqrt(10), Norm.Norm2Colnum(m, 0), 12);
        Assert.Equal(5, Norm.Norm2Row(m, 1));
        Assert.Equal(3, Norm.NormInfinityColnum(m, 0));
        Assert.Equal(2, Norm.NormInfinityRow(m, 0));
        // sqrt(1+4+9+16); NormF of a 2×3 matrix is expected to throw.
        Assert.Equal(Math.Sqrt(30), Norm.NormF(m), 12);
        Assert.Throws<Exception>(() => Norm.NormF(new double[2, 3]));
    }
}
