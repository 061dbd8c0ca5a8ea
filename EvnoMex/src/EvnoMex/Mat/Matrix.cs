namespace EvnoMex
{
    /// <summary>
    /// classe per a operar amb matrius
    /// </summary>
    public class Matrix
    {
        /// <summary>
        /// n1 is the row count and n2 the column count. Every method takes them as the size of M,
        /// so any code that replaces M from outside must update both.
        /// </summary>
        public double[,] M;
        public int n1, n2;
        /// <summary>
        /// Constructor de matriu qualsevol. Tots els valors queden inicialitzats a 0
        /// </summary>
        /// <param name="m1"></param>
        /// <param name="m2"></param>
        public Matrix(int m1, int m2)
        {
            M = new double[m1, m2];
            n1 = m1;n2 = m2;
        }
        /// <summary>
        ///  Constructor de matriu identitat
        /// </summary>
        /// <param name="n12"></param>
        public Matrix(int n12)
        {
            M = new double[n12, n12];
            n1 = n12;n2 = n12;
            // The off-diagonal entries stay 0 from the array allocation.
            for (int k = 0; k < n12; k++) M[k, k] = 1;
        }
        /// <summary>
        /// constructor que copia directament un array bidimensional
        /// </summary>
        /// <param name="M0"></param>
        public Matrix(double[,] M0)
        {
            n1 = M0.GetLength(0);
            n2 = M0.GetLength(1);
            // Copies element by element, so later writes to M0 do not reach this matrix.
            M = new double[n1, n2];
            for (int k1 = 0; k1 < n1; k1++)
                for (int k2 = 0; k2 < n2; k2++) 
                    M[k1, k2] = M0[k1, k2];        
        }
        /// <summary>
        /// constructor que utilitza directament les y com la columna de la matriu 
        /// </summary>
        /// <param name="V"></param>
        public Matrix(double[] V)
        {
            n1 = V.Length;n2 = 1;
            M = new double[n1, n2];
            for (int k = 0; k < n1; k++) M[k, 0] = V[k];
        }
        /// <summary>
        /// crea una matriu m1 x m2 amb valors aleatoris múltiples de dx entre xmin i xmax
        /// </summary>
        /// <param name="m1"></param>
        /// <param name="m2"></param>
        /// <param name="xmin"></param>
        /// <param name="xmax"></param>
        /// <param name="dx"></param>
        public Matrix(int m1,int m2, double xmin, double xmax,double dx)
        {
            M = new double[m1, m2];
            n1 = m1; n2 = m2;
            System.Random rn1 = new System.Random();
            // The (int) cast truncates toward zero, and Next excludes its upper bound, hence the
            // extra dx in kmax so that xmax itself can be drawn. Example: xmin 0, xmax 1 and dx
            // 0.25 give kmin 0 and kmax 5, so the values are 0, 0.25, 0.5, 0.75 and 1. Next throws
            // if kmin ends up above kmax.
            int kmin = (int)(xmin / dx);
            int kmax = (int)((xmax + dx) / dx);
            for (int k1 = 0; k1 < n1; k1++)
                for (int k2 = 0; k2 < n2; k2++)
                    M[k1, k2] = rn1.Next(kmin, kmax) * dx;
        }

        /// <summary>
        ///  copia in this la matriu entrant, sense fer-ne referència perquè els canvis en this no alteren la matriu original
        /// </summary>
        /// <param name="M0"></param>
        public void Copy(Matrix M0)
        {
            n1 = M0.n1;
            n2 = M0.n2;
            M = new double[n1, n2];
            for (int k1 = 0; k1 < n1; k1++)
                for (int k2 = 0; k2 < n2; k2++)
                    M[k1, k2] = M0.M[k1, k2];
        }
        /// <summary>
        ///  retorna la clon de la matriu instantia, no pas la seua transposada
        /// </summary>
        /// <returns></returns>
        public Matrix Clone()
        {
            Matrix M0 = new Matrix(n1, n2);
            for (int k1 = 0; k1 < n1; k1++)
            {
                for (int k2 = 0; k2 < n2; k2++)
                {
                    M0.M[k1, k2] = M[k1, k2];
                }
            }
            return M0;
        }
        /// <summary>
        ///  retorna la transposada de la matriu instantia, no pas la seua clon
        /// </summary>
        /// <returns></returns>
        public Matrix CloneTransposed()
        {
            // The result is n2 x n1; M0[k2,k1] takes M[k1,k2].
            Matrix M0 = new Matrix(n2,n1);
            for (int k1 = 0; k1 < n1; k1++)
            {
                for (int k2 = 0; k2 < n2; k2++)
                {
                    M0.M[k2,k1] = M[k1, k2];
                }
            }
            return M0;
        }
        /// <summary>
        ///  escriu la matriu en forma intel·ligent
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        public string Print(string sName)
        {
            string strout = "";
            // A null sName throws here; an empty one skips the header line.
            if (sName.Length>0) strout="Matrix " + sName + " with dimension "+ n1.ToString()+ " x " + n2.ToString()+" ="+System.Environment.NewLine;
            for (int kr = 0; kr < n1; kr++)
            {
                // Each row starts with column 0, so a matrix with rows but no columns throws.
                strout += M[kr, 0].ToString();
                for (int kc = 1; kc < n2; kc++)
                    strout += " , " + M[kr, kc].ToString();
                strout += System.Environment.NewLine;
            }
            return strout;
        }
        public double[] GetRow(int kr)
        {
            double[] row = new double[n2];
            // An index outside 0..n1-1 gives a zero-filled row instead of an exception.
            if (kr >= 0 && kr < n1)
            {
                for (int k2 = 0; k2 < n2; k2++)
                    row[k2] = M[kr, k2];
            }
            return row;
        }
        public double[] GetCol(int kc)
        {
            double[] col = new double[n1];
            // An index outside 0..n2-1 gives a zero-filled column instead of an exception.
            if (kc >= 0 && kc < n2)
            {
                for (int k1 = 0; k1 < n1; k1++)
                    col[k1] = M[k1, kc];
            }
            return col;
        }
        #region operacions

        /// <summary>
        /// multiplica this amb la matriu M0 i retorna el producte
        /// </summary>
        /// <param name="M0"></param>
        /// <returns></returns>
        public Matrix ProductWith(Matrix M0)
        {
            // The result is always n1 x M0.n2. When n2 differs from M0.n1 it comes back all zeros,
            // with no other sign of failure. Example: 2x3 times 3x4 gives 2x4.
            Matrix Mpr = new Matrix(n1, M0.n2);
            if (n2 == M0.n1)
            {
                for (int i = 0; i < n1; i++)
                {
                    for (int j = 0; j < M0.n2; j++)
                    {
                        for (int k = 0; k < n2; k++)
                        {
                            Mpr.M[i, j] += M[i, k] * M0.M[k, j];
                        }
                    }
                }
            }
            return Mpr;
        }
        /// <summary>
        /// suma element a element la matriu instància i M0
        /// </summary>
        /// <param name="M0"></param>
        /// <returns></returns>
        public Matrix SumWith(Matrix M0)
        {
            // On a size mismatch the zero matrix is returned. The += on a freshly zeroed entry
            // acts as a plain assignment.
            Matrix Mpr = new Matrix(n1, n2);
            if (n1 == M0.n1 && n2 == M0.n2)
            {
                for (int i = 0; i < n1; i++)
                {
                    for (int j = 0; j < M0.n2; j++)
                    {
                            Mpr.M[i, j] += M[i, j]+ M0.M[i, j];
                    }
                }
            }
            return Mpr;
        }
        /// <summary>
        /// resta element a element M0 de la matriu instància
        /// </summary>
        /// <param name="M0"></param>
        /// <returns></returns>
        public Matrix DiffWith(Matrix M0)
        {
            // On a size mismatch the zero matrix is returned, as in SumWith.
            Matrix Mpr = new Matrix(n1, n2);
            if (n1 == M0.n1 && n2 == M0.n2)
            {
                for (int i = 0; i < n1; i++)
                {
                    for (int j = 0; j < M0.n2; j++)
                    {
                        Mpr.M[i, j] += M[i, j] - M0.M[i, j];
                    }
                }
            }
            return Mpr;
        }
        /// <summary>
        ///  redondeja le valor de la matriu a un número de decimals determinat en la operació
        /// </summary>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public Matrix Round(int decimals)
        {
            Matrix Mpr = new Matrix(n1, n2);
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    // Math.Round rounds midpoints to even by default, so 2.5 with 0 decimals gives
                    // 2. It throws if decimals is outside 0..15.
                    Mpr.M[i, j] = System.Math.Round(M[i, j], decimals);
                }
            }
            return Mpr;
        }
        /// <summary>
        ///  devuelve el valor del determinante si existe. Nomes funciona per a matrius square
        /// </summary>
        /// <param name="Det"></param>
        /// <returns></returns>
        public int Determinant(out double Det)
        {
            int retValue;
            
            // Return code: -1 with Det 0 for a non-square matrix, 1 otherwise.
            if (n1 != n2)
            {
                Det = 0;
                retValue = -1;
            }
            else
            {
                double[,] B = new double[n1, n2];
                for (int k1 = 0; k1 < n1; k1++)
                {
                    for (int k2 = 0; k2 < n2; k2++)
                    {
                        B[k1, k2] = M[k1, k2];
                    }

                }
                Det = Determinant(B);
                retValue = 1;
            }
            
            return retValue;

        }
        /// <summary>
        ///  Calcula el determinant de una matriu quadrada donada com a array bidimensional
        ///  És un algoritme recursiu, per a rangs majors de 3 va picant per la fila 0
        /// </summary>
        /// <param name="M0"></param>
        /// <returns></returns>
        public double Determinant(double[,] M0)
        {
            double det = 0;
            // Only the first dimension is read, so M0 must be square. A 0 x 0 array skips the loop
            // and gives 0.
            int rango = M0.GetLength(0);
            if (rango == 1) return M0[0, 0];
            if (rango == 2) return Determinant(M0[0, 0], M0[0, 1], M0[1, 0], M0[1, 1]);

            // Cofactor expansion along row 0, so the work grows with the factorial of the size.
            // Example: [[1,2,3],[4,5,6],[7,8,10]] gives 1·2 − 2·(−2) + 3·(−3) = −3.
            for (int i = 0; i < rango; i++)
            {
                // The cofactor sign is (−1)^i because the expansion row is 0.
                double a = i % 2 == 0 ? 1 : -1;
                if (rango == 3)//aquest no admet recursió
                {// M[0,i] quan M[0,0]=a; M[0,1]=b; M[0,2]=c
                    switch (i)
                    {
                        case 0:
                            det += a * M0[0, i] * Determinant(M0[1, 1], M0[1, 2], M0[2, 1], M0[2, 2]);
                            break;
                        case 1:
                            det += a * M0[0, i] * Determinant(M0[1, 0], M0[1, 2], M0[2, 0], M0[2, 2]);
                            break;
                        case 2:
                            det += a * M0[0, i] * Determinant(M0[1, 0], M0[1, 1], M0[2, 0], M0[2, 1]);
                            break;

                    }
                }
                else //pica iterativament per la fila 0
                {
                    // Minor of M0[0,i]: rows 1 onward and every column except i, packed into mTemp
                    // through ii and jj.
                    double[,] mTemp = new double[rango - 1, rango - 1];
                    int ii = 0;
                    int jj = 0;
                    for (int j = 1; j < rango; j++)
                    {
                        jj = 0;
                        for (int k = 0; k < rango; k++)
                        {
                            if (k != i)
                            {
                                mTemp[ii, jj] = M0[j, k];
                                jj++;
                            }
                        }
                        ii++;
                    }
                    det += a * M0[0, i] * this.Determinant(mTemp);
                }
            }
            return det;
        }
        /// <summary>
        /// calcula el valor del determinant directe de un quadrat: a * d - b * c;
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public double Determinant(double a, double b, double c, double d)
        {           
            // Example: a 1, b 2, c 3, d 4 gives 4 − 6 = −2.
            return (a * d) - (b * c);
        }
        /// <summary>
        ///  comprova si la matriu és invertible; si ho és retorna 1 i inv amb la matriu inversa, si no (o si no la pot calcular) -1
        /// </summary>
        /// <param name="inv"></param>
        /// <returns></returns>
        public int Inverse(out Matrix inv)
        {// compute det to verify if inveertible
            int retValue;
            inv = null;
            double det=0;
            if (n1 != n2)
            {
                retValue = -1;
            }
            else
            {
                this.Determinant(out det);
                // This is an exact comparison, so a determinant that is tiny but nonzero goes on
                // to the solve.
                if (det == 0)
                {
                    retValue = -1;
                }
                else
                {
                    // inv starts as the identity, and column k is read through GetCol before it is
                    // overwritten. Columns to the right are still identity columns when their turn
                    // comes.
                    inv = new Matrix(n1);
                    retValue = 1;
                    for (int k = 0; k < n1; k++) // column k of the inverse solves This·x = column k of the identity
                    {
                        double[] X;
                        if (!SolveSE(inv.GetCol(k), out X)) retValue = -1; // no LU factorization, even with the row permutation
                        // On failure X is a zero array of length n1, so this copy still runs, and
                        // inv is dropped afterwards.
                        for (int j = 0; j < n1; j++) inv.M[j, k] = X[j];
                    }
                    if (retValue < 0) inv = null;
                }
            }

            return retValue;
        }
        /// <summary>
        ///  Divideix una fila de la matriu entre el divisor
        /// </summary>
        /// <param name="r"></param>
        /// <param name="divisor"></param>
        public void RowDivision(int r, double divisor)
        {
            int i = 0;
            while (i < this.n2)
            {
                // Division by 0 gives infinities or NaN rather than an exception.
                this.M[r, i] = this.M[r, i] / divisor;
                i++;
            }
        }
        /// <summary>
        ///  resta de la fila r1 la fila r2
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        public void RowSubtraction(int r1, int r2)
        {
            for (int i = 0; i < n2; i++)
            {
                // With r1 equal to r2 the row becomes all zeros.
                M[r1, i] -= M[r2, i];
            }
        }
        /// <summary>
        /// descomposición LU de una matriz This = LU, retorna cierto si ha sido posible la descomposición
        /// </summary>
        /// <param name="L"></param>
        /// <param name="U"></param>
        /// <returns></returns>
        public bool LUfactorization(out Matrix L, out Matrix U)
        { // prepara el solucionador à partir de la matriu This inicial on This =L·U
            // L and U are allocated before any check, so the out parameters are never null, even
            // on false. A 0 x 0 matrix passes the size test and throws at M[0,0].
            L = new Matrix(n1, n2);
            U = new Matrix(n1, n2);
            if (n1 != n2)
                return false;// matrix must be squared
            else
              if (M[0, 0] == 0) //l'element [0, 0] must be diferent from 0, si no not ho podem resoldre ací
                return false;
            else
                {
                // compute the first row of U and the first column of L = this.M[i, 0] / U[0, 0]
                int ik = 0;
                while (ik<n1)
                {
                    U.M[0, ik] = M[0, ik];
                    // L gets a unit diagonal (L[0,0] = M[0,0]/U[0,0] = 1), and U takes the first
                    // row of M as is.
                    L.M[ik, 0] = M[ik, 0] / U.M[0, 0];
                    ik++;
                }
                // compute the remaining rows of U and columns of L
                for (int j1 = 1; j1 < n1; j1++)
                {
                    // Any zero on the diagonal of this matrix ends with false. The overload with P
                    // exists to move such zeros off the diagonal first.
                    if (M[j1, j1] == 0) return false;
                    // k starts at j1, so U[j1,j1] is complete before the L entries below it are
                    // divided by it. At k = j1 both updates subtract the same terms, which makes
                    // L[j1,j1] equal to 1.
                    for (int k = j1; k < n2; k++)
                    {
                        U.M[j1, k] = M[j1, k];
                        L.M[k, j1] = M[k, j1];// this equality is temporary, will be modified to add the U element, need complete the L column to be able to operate
                        for (int j = 0; j < j1; j++)
                        {   // resta les contribucions de les files i columnes ja calculades
                            U.M[j1, k] -= L.M[j1, j] * U.M[j, k];
                            L.M[k, j1] -= L.M[k, j] * U.M[j, j1];
                        }
                        if (U.M[j1, j1] == 0) return false;
                        L.M[k, j1] = L.M[k, j1] / U.M[j1, j1];// Con esto calculamos el componente de la columna j1 de la matriz L
                    }
                }
                // Example: [[4,3],[6,3]] gives L = [[1,0],[1.5,1]] and U = [[4,3],[0,−1.5]].
                return true;
            } 
        }
        /// <summary>
        /// Calcula la descomposición LU including una matriu de permutació que evita en principi l'existència d'un zero a la diagonal de This
        /// </summary>
        /// <param name="L"></param>
        /// <param name="U"></param>
        /// <param name="P"></param>
        /// <returns></returns>
        public bool LUfactorization(out Matrix L, out Matrix U, out Matrix P)
        {
            GetPermutationForNonZeroDiagonal(out P);
            // L and U factor P·this, not this, so a right-hand side must be multiplied by P before
            // it is used with them.
            return (P.ProductWith(this).LUfactorization(out L, out U));
        }
        /// <summary>
        /// Calcula una matriu de permutació P de files tal que P·This tinga, si és possible, tots els elements de la diagonal diferents de zero.
        /// retorna el nombre de zeros que queden en la diagonal, idealment es de 0
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public int GetPermutationForNonZeroDiagonal(out Matrix P)
        {
            // For a non-square matrix P stays all zeros and the count returned is n1.
            P = new Matrix(n1, n2);
            if (n1 != n2) return n1;

            // preparació de l'array que guardarà la permutació i de les files ja assignades
            int[] IR = new int[n1];
            // IR[k] is the row of this matrix placed at position k. The last step turns IR into P,
            // so row k of P·this is row IR[k].
            for (int k = 0; k < n1; k++)IR[k] = k;
            bool[] finished = new bool[n1];
            // repeteix mentre s'assignen files noves
            int colsAssignedIndex = -1; int colsAssigned = 0;
            // First pass: a row or column with a single remaining nonzero fixes where that row
            // goes. This repeats until all but one row are fixed or a pass fixes nothing new.
            // colsAssignedIndex starts at −1 so that the first pass always runs when n1 > 1.
            while (colsAssigned < n1 - 1 && colsAssigned != colsAssignedIndex)
            { 
                // comprovació de files úniques de la matriu i permutació amb la que li toque
                for (int kr = 0; kr < n1; kr++) if (!finished[IR[kr]])
                {
                    int rows_col_nonZeros = 0; int colZeroIndex = -1;
                    for (int k = 0; k < n2; k++) if (!finished[IR[k]] && M[IR[kr], IR[k]] != 0)
                        { rows_col_nonZeros++; colZeroIndex = k; }
                    if (rows_col_nonZeros == 1)
                    {
                        finished[IR[colZeroIndex]] = true;
                        if (IR[kr] != IR[colZeroIndex]) Math1D.Swapping(IR, kr, colZeroIndex);
                    }
                }
                // comprovació de columnes úniques de la matriu i permutació amb la que li toque
                for (int k = 0; k < n2; k++) if (!finished[IR[k]])
                {
                    int cols_row_nonZeros = 0; int rowZeroIndex = -1;
                    for (int kr = 0; kr < n1; kr++) if (!finished[IR[kr]] && M[IR[kr],IR[ k]] != 0)
                        { cols_row_nonZeros++; rowZeroIndex = kr; }
                    if (cols_row_nonZeros == 1)
                    {
                        finished[IR[rowZeroIndex]] = true;
                        if (IR[k] != IR[rowZeroIndex]) Math1D.Swapping(IR, k, rowZeroIndex);
                    }
                }
                // recompte de les assignades
                colsAssignedIndex = colsAssigned; colsAssigned = 0;
                for (int k = 0; k < n1; k++) if (finished[IR[k]]) colsAssigned++;
            }
            int preRun = 0; int currentRun = 0;
            // M[IR[k], k] is diagonal entry k of P·this, and currentRun counts its zeros.
            for (int k = 0; k < n1; k++) if (M[IR[k],  k] == 0) currentRun++;
            // Second pass: repeats while zeros remain and the last pass changed their count.
            while (currentRun > 0 && currentRun!=preRun)
            {
                for (int k = 0; k < n1; k++)
                {
                    if (M[IR[k],  k] == 0)
                        for (int kt = 0; kt < n1; kt++)
                            if (kt != k && M[IR[kt], k] != 0 && (M[IR[k], kt] != 0 || M[IR[kt], kt] == 0))
                            { 
                                Math1D.Swapping(IR, k, kt);
                                // Stops at the first exchange for this k.
                                kt = n1;
                            }
                }
                preRun = currentRun; 
                currentRun = 0;
                for (int k = 0; k < n1; k++) if (M[IR[k], k] == 0) currentRun++;
            }
            for (int k = 0; k < n1; k++) P.M[k, IR[k]] = 1;
            // This is the number of zeros left on the diagonal. 0 means the LU overload with P can
            // get past its diagonal check.
            return currentRun;
        }
        /// <summary>
        ///  porta la fila kr2 a la posició kr1 desplaçant les intermèdies, actualitzant el vector de permutacions IR
        /// </summary>
        /// <param name="kr1"></param>
        /// <param name="kr2"></param>
        /// <param name="IR"></param>
        public void MoveRows(int kr1,int kr2,int[]IR)
        {
            // Works on adjacent pairs, from (kr2−1, kr2) down to (kr1, kr1+1). Nothing happens
            // when kr1 ≥ kr2. Example: kr1 1 and kr2 3 exchange rows 2 and 3, then rows 1 and 2.
            for (int k = kr2 - 1; k >= kr1; k--) this.PermuteRows(k, k + 1, IR);
        }
        /// <summary>
        ///  Permuta les files kr1 i kr2 i els index corresponents de IR
        /// </summary>
        /// <param name="kr1"></param>
        /// <param name="kr2"></param>
        /// <param name="IR"></param>
        public void PermuteRows(int kr1, int kr2, int[] IR)
        {
            // Keeps IR in step with the rows of M.
            PermuteRows(kr1, kr2);
            Math1D.Swapping(IR,kr1,kr2);
        }

        public void PermuteRows(int kr1, int kr2)
        {
            for (int k = 0; k < this.n2; k++) Math0D.Swapping(ref this.M[kr1, k], ref this.M[kr2, k]);

        }

        /// <summary>
        /// resol um sistema de equacions lineals on This = L*U i LU*X=B
        /// retorna true si ho ha aconseguit, false si la matriu no es resoldrible
        /// retorna en forma d'array l'X (que és tan llarga com columnes en la matriu instància this)
        /// </summary>
        /// <param name="B"></param>
        /// <param name="X"></param>
        /// <returns></returns>
        public bool SolveSE(double[] B, out double[] X)
        {
            // B needs one entry per row. Otherwise X is a zero array of length n2 and the result
            // is false.
            if (n1 != B.Length)
            {
                X = new double[n2];
                return false;
            }
            else
            {
                Matrix V = new Matrix(B);
                Matrix L, U;
                Matrix P = null;
                bool Ok;
                // The plain factorization is tried first. V is permuted only when the P fallback
                // succeeds, because only then do L and U factor P·this.
                if (n1 == n2)
                {
                    Ok = LUfactorization(out L, out U);
                    if (!Ok)
                    {
                        Ok = LUfactorization(out L, out U, out P);
                        if (Ok) V = P.ProductWith(V);
                    }
                }
                else
                {
                    // A non-square system is solved through the normal equations thisᵀ·this·X =
                    // thisᵀ·B, the least-squares solution when the columns are independent. M2 is
                    // n2 x n2 and V becomes n2 x 1, so X always has n2 entries.
                    Matrix Mt = this.CloneTransposed();
                    var M2 = Mt.ProductWith(this);
                    Ok = M2.LUfactorization(out L, out U); 
                    // V is multiplied by thisᵀ before the fallback, so P applies to thisᵀ·B, the
                    // same system M2 was permuted for.
                    V = Mt.ProductWith(V);
                    if (!Ok)
                    {
                        Ok = M2.LUfactorization(out L, out U, out P);
                        if (Ok) V = P.ProductWith(V);
                    }
                }
                if (Ok)
                {
                    X = SolveSE(L, U, V);
                }
                else
                {
                    X = new double[n2];
                }
                return Ok;
            }
        }
        /// <summary>
        /// método directo, a condición de que L y U ya estén descompuestas
        /// </summary>
        /// <param name="L"></param>
        /// <param name="U"></param>
        /// <param name="B"></param>
        /// <returns></returns>
        public static double[] SolveSE(Matrix L, Matrix U, Matrix B)
        { 
            // compute Y of Ly = b; forward substitution from the top
            double[] Y = new double[B.n1];
            // Only column 0 of B is read, and its length sets the size. Example: with the L and U
            // above and B = [10,12], Y = [10,−3] and X = [1,2].
            for (int ik = 0; ik < B.n1; ik++)
            { 
                Y[ik] = B.M[ik, 0];
                for (int ik2 = 0; ik2 < ik; ik2++)
                {
                    // There is no division by L[ik,ik]; this relies on the unit diagonal that
                    // LUfactorization gives L.
                    Y[ik] -= L.M[ik, ik2] * Y[ik2];
                }
            }
            // compute x of U x= y back substitution fom bottom
            double[] X = new double[B.n1];
            for (int ik = B.n1 - 1; ik >= 0; ik--)
            {
                X[ik] = Y[ik];
                    for (int ik2 = ik + 1; ik2 < B.n1; ik2++)
                    {
                        X[ik] -= U.M[ik, ik2] * X[ik2];
                    }
                // A zero U[ik,ik] would give infinities or NaN. LUfactorization returns false
                // before producing one.
                X[ik] /=U.M[ik, ik];
            }
            return X;
        }

        /// <summary>
        ///  resol directament a partir de l'array amb tots els coeficients de la matriu
        /// </summary>
        /// <param name="M"></param>
        /// <param name="B"></param>
        /// <param name="X"></param>
        /// <returns></returns>
        public static bool SolveSE(double[,] M,double[] B,out double[] X)
        {
            Matrix MX = new Matrix(M);
            return MX.SolveSE(B, out X);
        }
        #endregion
    }
}
