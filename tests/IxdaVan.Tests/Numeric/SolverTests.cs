using System;
using Bravania.Matrices;
using Bravania.Matrices.Solvers;
using Bravania.Util;
using PelneLio;
using Xunit;

namespace IxdaVan.Tests.Numeric
{
    public class SolverTests
    {
        static DenseMatrix Matrix(double a, double b, double c, double d)
        {
            var m = new DenseMatrix(2, 2);
            m[0, 0] = a; m[0, 1] = b; m[1, 0] = c; m[1, 1] = d;
            return m;
        }

        [Fact]
        public void SolversSolveALinearSystem()
        {
            // 2x + y = 3, x + 3y = 5 gives x = 0.8, y = 1.4; the matrix is symmetric positive definite.
            foreach (RealDenseSolver solver in new RealDenseSolver[] {
                new CrautSolver(Matrix(2, 1, 1, 3)), new CholeskySolver(Matrix(2, 1, 1, 3)),
                new SymSolver(Matrix(2, 1, 1, 3)), new ReflectionSolver { Matrix = Matrix(2, 1, 1, 3) } })
            {
                var x = new RealVector(2);
                solver.Factorize().Solve(new RealVector(new double[] { 3, 5 }), x);
                Assert.Equal(0.8, x[0], 10);
                Assert.Equal(1.4, x[1], 10);
            }
        }

        [Fact]
        public void SingularMatrixIsRefused()
        {
            Assert.Throws<CalculationException>(() => new CrautSolver(Matrix(1, 2, 2, 4)).Factorize());
            Assert.Throws<NonFactorizedException>(() => new CrautSolver(Matrix(1, 0, 0, 1)).Solve(new RealVector(2), new RealVector(2)));
        }

        [Fact]
        public void MismatchedSizesAreRefused()
        {
            var a = new DenseMatrix(2, 3);
            Assert.Throws<ArgumentException>(() => RealMatrix.MultiplyNN(a, new DenseMatrix(2, 3), null));
            Assert.Throws<ArgumentException>(() => new DenseMatrix(-1, 2));
        }
    }
}
